/*
 * Holds shared static state and helpers for fetching web pages and their linked resources, saving
 * them under a local folder, and rewriting links to point at the saved copies. InitConfig loads
 * the layout, skin, tag and save-folder settings after an API version check, and SaveConfig writes
 * them back. Html fetches page text and falls back to HtmlofAgent, which detects an encoding
 * through GetPageEncoding or GetPageEncodingOfAgent when none is given. Download saves binary
 * resources and DownFile saves CSS or HTML text; both record href-to-local-path mappings in
 * caller-owned dictionaries, and DownFile applies the collected mappings to the text before
 * writing. ReNameFile and ReNameFile2 keep saved names distinct, and CreateHost mirrors a URL's
 * host and path under the save folder.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using MSXML;
using Mou18.Core.Class;
using HtmlAgilityPack;
using LordaTo.api.mou18.com;
using ComponentFactory.Krypton.Toolkit;
namespace LordaTo.api
{
    public class Comm
    {
        /// <summary>
        /// Application base directory, read once when the class is first used.
        /// </summary>
        public static string root = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// Krypton palette mode; InitConfig loads it from the settings and SaveConfig stores it.
        /// </summary>
        public static PaletteModeManager skin = PaletteModeManager.Office2007Blue;

        /// <summary>
        /// When true, Html skips the local helper request and goes straight to HtmlofAgent.
        /// </summary>
        public static bool IsAgent = false;

        /// <summary>
        /// 标签显示列数
        /// </summary>
        public static int tagcols = 6;

        /// <summary>
        /// 宽度
        /// </summary>
        public static int tagbtnWidth = 90;

        /// <summary>
        /// Sent as the Referer header by Download and HtmlofAgent; empty unless set elsewhere.
        /// </summary>
        public static string Refer = "";

        /// <summary>
        /// 当前标签
        /// </summary>
        public static string CurrentTag = "dedecms.xml";

        /// <summary>
        /// 保存文件夹
        /// </summary>
        public static string SaveFolder = @"D:\仿站";


        /// <summary>
        /// 当前网页HTML源码
        /// </summary>
        public static string CurrentHtmlSource = "";

        /// <summary>
        /// 当前页面基路径<base .../>
        /// </summary>
        public static string Strbasehref = "";

        /// <summary>
        /// 当前文档类型
        /// </summary>
        public static string ContainerHtml = "";

        /// <summary>
        /// Four entries separated by a '|' followed by CRLF; the last entry has no separator after
        /// it.
        /// </summary>
        public static string Fetch_ReplaceWords = "{dede:global.cfg_cmsurl/}|\r\n{dede:global.cfg_cmspath/}|\r\n{dede:global.cfg_templets_skin/}|/templets/default";


        /// <summary>
        /// API
        /// </summary>
        public static LordaToAPI api;

        /// <summary>
        /// api返回地址
        /// </summary>
        public static string apibackurl = "";

        public static string authbackurl = "";

        /// <summary>
        /// 显示布局，0标签-常规模式，1标签-集中效果
        /// </summary>
        public static int showtype = 0;

        public static string CurrentUrl=string.Empty;

        public static List<string> recentList = new List<string>();

        /// <summary>
        /// Copies exactly four static fields into the application settings and persists them. Any
        /// failure, including one from Save, is swallowed, so callers never see an exception and
        /// cannot tell whether anything was stored.
        /// </summary>
        public static void SaveConfig()
        {
            try
            {
                LordaTo.Properties.Settings.Default.curtag = CurrentTag;
                LordaTo.Properties.Settings.Default.showtype =showtype;
                LordaTo.Properties.Settings.Default.skin = skin;
                LordaTo.Properties.Settings.Default.SaveFolder = SaveFolder;
                LordaTo.Properties.Settings.Default.Save();
            }
            catch { }
        }

        /// <summary>
        /// Creates the shared API client if none exists yet. Startup is then stopped with a message
        /// box and an exception unless the server accepts this assembly's version. The saved
        /// settings are read only after that check passes.
        /// </summary>
        public static void InitConfig()
        {
            if (api == null)
            {
                api = new LordaToAPI();
            }
            if (api.GetUpdateVersion(AssemblyVersion()) != "ok")
            {
                MessageBox.Show("该版本已经不能使用,请去官方下载最新版本!");
                throw new Exception("该版本已经不能使用,请去官方下载最新版本!");
            }


            try
            {
                CurrentTag = LordaTo.Properties.Settings.Default.curtag;
                // A null or empty saved tag falls back to the default template file name.
                if (string.IsNullOrEmpty(CurrentTag))
                {
                    CurrentTag = "dedecms.xml";
                }
                showtype = LordaTo.Properties.Settings.Default.showtype;
                skin = LordaTo.Properties.Settings.Default.skin;
                SaveFolder = LordaTo.Properties.Settings.Default.SaveFolder;
            }
            catch
            {
                // If reading any setting throws, only CurrentTag is reset; showtype, skin and
                // SaveFolder keep whatever was assigned before the failure.
                CurrentTag = "dedecms.xml";
            }
        }

        public static string AssemblyVersion()
        {
            return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }


        /// <summary>
        /// 获取网页源码
        /// </summary>
        /// <param name="strLink"></param>
        /// <returns></returns>
        public static string Html(string strLink, Encoding encoding)
        {
            // The encoding argument only names the charset passed to the helper; it is also handed
            // on to the fallback. Every failure path ends in HtmlofAgent, which returns an empty
            // string on its own failure.
            if (IsAgent)
            {
                return HtmlofAgent(strLink, encoding);
            }
            else
            {
                try
                {
                    string str = string.Empty;
                    // A null encoding sends an empty encoding value to the helper. Otherwise
                    // BodyName supplies a web name such as "utf-8".
                    if (encoding != null)
                    {
                        str = encoding.BodyName;
                    }
                    // The page is first asked of a local helper service, the link escaped as one
                    // query value; an empty answer or any error falls back to a direct request.
                    string url =string.Format("http://localhost:64473/sdk.ashx?ac=gethtml&encoding={0}&contenttype={1}&url={2}",str,"",Uri.EscapeDataString(strLink));
                    HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;
                    req.Headers["Accept-Encoding"] = "gzip,deflate";
                    // The response is gzip-decompressed by the request itself before the stream is
                    // read.
                    req.AutomaticDecompression = DecompressionMethods.GZip;
                    HttpWebResponse response = req.GetResponse() as HttpWebResponse;
                    string html = "";
                    using (Stream stream = response.GetResponseStream())
                    {
                        // The helper's answer is always decoded as UTF-8, whatever encoding was
                        // requested.
                        using (StreamReader reader = new StreamReader(stream,Encoding.UTF8))
                        {
                            html = reader.ReadToEnd();
                            reader.Close();
                            stream.Close();
                            response.Close();
                        }
                    }
                    
                    // A blank or whitespace-only answer counts as a failure and triggers the
                    // direct request.
                    if (html.Trim() == "")
                    {
                        return HtmlofAgent(strLink, encoding);
                    }
                    else
                    {
                        return html;
                    }
                }
                catch
                {
                    return HtmlofAgent(strLink, encoding);
                }
            }

        }


        /// <summary>
        /// Expects Base64 text holding GZip data whose unpacked bytes are UTF-16 little-endian.
        /// The data is read in 4096-byte blocks; the decoder keeps a byte or character split across
        /// two blocks for the next one.
        /// </summary>
        public static string StringDeCompress(string strCompressed)
        {
            // Bad Base64 or bad GZip data makes this throw to the caller; nothing here catches it.
            StringBuilder sb = new StringBuilder();
            byte[] inputBytes = Convert.FromBase64String(strCompressed);
            byte[] writeData = new Byte[4096];
            Decoder decoder = Encoding.Unicode.GetDecoder();
            Stream s2 = new System.IO.Compression.GZipStream(new MemoryStream(inputBytes), System.IO.Compression.CompressionMode.Decompress);
            while (true)
            {
                // Read can return fewer than 4096 bytes; zero marks the end of the decompressed
                // stream.
                int size = s2.Read(writeData, 0, writeData.Length);
                if (size > 0)
                {
                    // GetCharCount sizes the array for only the characters completed by this
                    // block. For example, a 4095-byte block yields 2047 characters, and the odd
                    // last byte waits in the decoder for the next block.
                    char[] chars = new char[decoder.GetCharCount(writeData, 0, size)];
                    decoder.GetChars(writeData, 0, size, chars, 0);
                    sb.Append(chars);
                }
                else
                {
                    break;
                }
            }
            s2.Close();
            return sb.ToString();
        }


        /// <summary>
        /// 将字符串写入文件(使用安全模式)
        /// </summary>
        /// <param name="Path"></param>
        /// <param name="Strings"></param>
        public static void WriteFile(string Path, string Strings, Encoding encode)
        {
            // The file is created empty if missing; the writer below then truncates and overwrites
            // it because append is false. The directory must already exist, or this throws.
            if (!File.Exists(Path))
            {
                FileStream f = File.Create(Path);
                f.Close();
            }
            // Encodings with a non-empty preamble, such as Encoding.UTF8, put a byte-order mark at
            // the start of the file.
            StreamWriter f2 = new StreamWriter(Path, false, encode);
            f2.Write(Strings);
            f2.Close();
            f2.Dispose();
        }


        /// <summary>
        /// 绝对路径链接还原
        /// </summary>
        /// <param name="link"></param>
        /// <returns></returns>
        public static string ReplaceLink(string link)
        {
            Uri u = new Uri(link);
            if (u.Port != 80)
            {
                return u.Scheme + "://" + u.Host + ":" + u.Port + u.AbsolutePath;
            }
            else
            {
                return u.Scheme + "://" + u.Host + u.AbsolutePath;
            }
        }

        /// <summary>
        /// Returns true when the resource is considered handled: it was skipped as identical,
        /// handed to the API, or saved. Returns false for absolute links, which only get mapped,
        /// and for any error. replacelist receives href mapped to the path the page should use.
        /// </summary>
        public static bool Download(string absolute_url, string href, string dir, string filename, ref Dictionary<string, string> replacelist, SaveType savetype, LinkType linktype, bool outlink, FileType filetype)
        {
            try
            {
                // When the resolved URL equals the href, ignoring case, and the link isn't an
                // outlink, nothing is fetched or mapped.
                if (absolute_url.ToLower() == href.ToLower() && outlink == false)
                {
                    return true;
                }
                else if (savetype == SaveType.Origin)
                {
                    // In the origin layout the download is left to the API client, which
                    // InitConfig must have created; replacelist is not touched.
                    return api.Download(absolute_url, dir);
                }
                else if (linktype == LinkType.Absolute)//保持绝对路径的不用下载
                {
                    // The first mapping for an href wins; later calls with the same href keep the
                    // existing value.
                    if (!replacelist.ContainsKey(href))
                    {
                        replacelist.Add(href, absolute_url);
                    }
                    return false;
                }
                else
                {
                    string _url = ReplaceLink(absolute_url);
                    if (filename == "")
                    {
                        filename = _url.Substring(_url.LastIndexOf("/") + 1);
                    }
                    // Forward slashes in dir are removed, not converted, before a backslash is
                    // appended; "D:\site" becomes "D:\site\".
                    if (!dir.EndsWith("\\"))
                    {
                        dir = dir.Replace("/", "") + "\\";
                    }
                    WebClient wc = new WebClient();
                    try
                    {
                        wc.Credentials = CredentialCache.DefaultCredentials;
                        wc.Headers.Set("Referer", Refer);
                        wc.Headers.Set("User-Agent", "Mozilla/5.0 (compatible; MSIE 9.0; Windows NT 6.1; Trident/5.0) AppleWebKit/535.7 (KHTML, like Gecko) Chrome/16.0.912.75 Safari/535.7");

                        string folder = "";
                        // Types not listed here leave folder empty, so those files land directly
                        // in dir.
                        switch (filetype)
                        {
                            case FileType.BackGroundImg:
                                folder = AllConfig.htmlbg_folder;
                                break;
                            case FileType.Image:
                                folder = AllConfig.images_folder;
                                break;
                            case FileType.Swf:
                                folder = AllConfig.swf_folder;
                                break;
                            case FileType.Js:
                                folder = AllConfig.js_folder;
                                break;
                            case FileType.CssBackGroundImg:
                                folder = AllConfig.cssbg_folder;
                                break;
                        }
                        // folder2 is the path written into the page, while folder is where the
                        // file goes on disk.
                        string folder2 = folder;
                        // Root-relative links get a leading "/". A relative CSS background image
                        // drops the css folder part, because a url() inside a stylesheet resolves
                        // from the stylesheet's own folder.
                        if (LinkType.Root_relative == linktype)
                        {
                            folder2 = "/" + folder;
                        }
                        else if (LinkType.Relative == linktype && filetype == FileType.CssBackGroundImg)
                        {
                            folder2 = folder.Replace(AllConfig.css_folder, "");
                        }
                        // Characters are filtered before renaming, so the name checked against
                        // replacelist is the one actually saved.
                        filename = ReplaceBadChar(filename);
                        // ReNameFile compares against the values already in replacelist, so two
                        // different hrefs with the same file name get distinct local names.
                        filename = ReNameFile(folder2, filename, replacelist);
                        if (!replacelist.ContainsKey(href))
                        {
                            replacelist.Add(href, folder2 + filename);
                        }
                        // On disk the folder uses backslashes, while the mapping above keeps
                        // forward slashes.
                        folder = folder.Replace("/", "\\");
                        if (!Directory.Exists(dir + folder))
                        {
                            Directory.CreateDirectory(dir + folder);
                        }
                        // The mapping is recorded before this call, so it stays in replacelist
                        // even if DownloadFile throws and false is returned.
                        wc.DownloadFile(absolute_url, dir + folder + filename);
                        wc.Dispose();
                        return true;
                    }
                    catch
                    {
                        // The inner catch disposes the client. The outer catch covers earlier
                        // failures, such as ReplaceLink on a relative URL.
                        wc.Dispose();
                        return false;
                    }
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// replacelist holds the mappings applied to this file's own text, and Replacelist belongs
        /// to the file that links here. Returns true when a file is written, and filename returns
        /// the final name. Returns false for absolute links and on any error.
        /// </summary>
        public static bool DownFile(string url, string dir, ref string filename, Dictionary<string, string> replacelist, Encoding encoding, FileType filetype, string href, ref Dictionary<string, string> Replacelist, LinkType linktype, SaveType savetype)
        {
            try
            {
                // Absolute links are not fetched; the href maps to the full URL in the list of the
                // file that links to it (Replacelist), and false means nothing was written.
                if (linktype == LinkType.Absolute)
                {
                    if (!Replacelist.ContainsKey(href))
                    {
                        Replacelist.Add(href, url);
                    }
                    return false;
                }
                // For the HTML type, this fetched text is later replaced by CurrentHtmlSource.
                string html = Html(url, encoding);
                string _url = ReplaceLink(url);
                if (filename == "")
                {
                    filename = _url.Substring(_url.LastIndexOf("/") + 1);
                }
                filename = ReplaceBadChar(filename);
                if (!dir.EndsWith("\\"))
                {
                    dir = dir.Replace("/", "") + "\\";
                }
                string folder = "";
                // Stylesheets and imported stylesheets share the css folder; other types leave
                // folder empty.
                switch (filetype)
                {
                    case FileType.Css:
                        folder = AllConfig.css_folder;
                        break;
                    case FileType.html:
                        folder = AllConfig.html_folder;
                        break;
                    case FileType.ImportCss:
                        folder = AllConfig.css_folder;
                        break;
                }

                if (filetype != FileType.html)
                {
                    if (filetype == FileType.Css)
                    {
                        // Only a root-relative stylesheet gets a leading "/". That prefix is part
                        // of both the mapping and the disk path once the slashes are converted
                        // below.
                        if (LinkType.Root_relative == linktype)
                        {
                            folder = "/" + folder;
                        }
                        // An empty name, for instance from a link ending in "/", becomes
                        // "index.css".
                        if (filename.Trim() == string.Empty)
                        {
                            filename = "index.css";
                        }
                        filename = ReNameFile(folder, filename, Replacelist);
                        // In the site's own layout the link stays as it is, as in Download.
                        if (savetype != SaveType.Origin && !Replacelist.ContainsKey(href))
                        {
                            Replacelist.Add(href, folder + filename);
                        }

                    }
                    else if (filetype == FileType.ImportCss)
                    {
                        if (filename.Trim() == string.Empty)
                        {
                            filename = "index.css";
                        }
                        // An imported stylesheet is mapped by bare name without a folder. The
                        // mapping goes into this file's own replacelist, so the loop below applies
                        // it to this text.
                        filename = ReNameFile(folder, filename, replacelist);
                        if (!replacelist.ContainsKey(href))
                        {
                            replacelist.Add(href, filename);
                        }
                    }


                    // Each key longer than four characters is replaced everywhere in the text, in
                    // dictionary enumeration order; shorter keys are skipped.
                    foreach (KeyValuePair<string, string> item in replacelist)
                    {

                        if (item.Key.Length > 4)
                        {
                            html = html.Replace(item.Key, item.Value);
                        }
                    }
                }
                else
                {
                    // HTML pages are saved from the page held in CurrentHtmlSource, not from the
                    // fetched text.
                    html = CurrentHtmlSource;
                    foreach (KeyValuePair<string, string> item in replacelist)
                    {
                        if (item.Key.Length > 4)
                        {
                            // In HTML a key is replaced only when wrapped in quotes, escaped
                            // quotes or parentheses, such as src="img/a.png" or url(img/a.png).
                            // Bare occurrences elsewhere are left alone.
                            html = html.Replace("\"" + item.Key + "\"", "\"" + item.Value + "\"");
                            html = html.Replace("'" + item.Key + "'", "'" + item.Value + "'");
                            html = html.Replace(@"\""" + item.Key + @"\""", @"\""" + item.Value + @"\""");
                            html = html.Replace(@"\'" + item.Key + @"\'", @"\'" + item.Value + @"\'");
                            html = html.Replace("(" + item.Key + ")", "(" + item.Value + ")");
                        }
                    }
                }
                folder = folder.Replace("/", "\\");
                if (!Directory.Exists(dir + folder))
                {
                    Directory.CreateDirectory(dir + folder);
                }
                if (filetype == FileType.html)
                {
                    if (Strbasehref.Trim().Length > 0)
                    {
                        // Every occurrence of the stored base href text is removed from the page.
                        html = html.Replace(Strbasehref, "");
                    }
                    // If the target HTML file already exists, the part before the first dot goes
                    // through ReNameFile2 and gets ".html". For example, an existing "index.htm"
                    // gives "index01.html", or "index02.html" if that is also taken.
                    if (File.Exists(dir + folder + filename))
                    {
                        filename = filename.Split('.')[0];
                        filename = ReNameFile2(filename, dir + folder);
                        filename = filename + ".html";
                        WriteFile(dir + folder + filename, html, encoding);
                        return true;
                    }
                }
                if (savetype == SaveType.Origin)
                {
                    // The origin layout writes under dir\host\path\ as built by CreateHost and
                    // ignores folder. If CreateHost rejects or fails the path, the file goes
                    // straight into the save folder.
                    CreateHost(ref url, ref dir);
                    WriteFile(dir + filename, html, encoding);
                    return true;
                }
                else
                {
                    WriteFile(dir + folder + filename, html, encoding);
                    return true;
                }

            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// 非法文件字符过滤。
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string ReplaceBadChar(string str)
        {
            // Null or empty input gives an empty string.
            if (string.IsNullOrEmpty(str))
            {
                return "";
            }
            // The list is split on commas, and each entry, including multi-character ones like
            // "@@" and "--", is removed in turn from the trimmed text. For example, "a(b)?.css"
            // becomes "ab.css". A comma itself can't be listed.
            string badstr = @"@@,+,',--,%,^,&,?,(,),|,*,<,>,[,],{,},/,\,;,:,"",""""";
            string[] bad = badstr.Split(',');
            string tmp = str.Trim();
            for (int i = 0; i < bad.Length; i++)
            {
                // String.Replace throws on an empty search string, so empty entries are skipped.
                if (bad[i].Length > 0)
                {
                    tmp = tmp.Replace(bad[i], "");
                }
            }
            return tmp;
        }

        /// <summary>
        /// Recurses until folder + filename is not already a value in replacelist. Each step
        /// increments the last character before the first dot if it is a digit, or else appends
        /// "01". For example, a taken "a.png" becomes "a01.png", then "a02.png", and "a09" becomes
        /// "a010". A name with no dot makes Split('.')[1] throw, which the callers' catch turns
        /// into false.
        /// </summary>
        private static string ReNameFile(string folder, string filename, Dictionary<string, string> replacelist)
        {
            if (replacelist.ContainsValue(folder + filename))
            {
                string tmp2 = filename.Split('.')[0];
                string tmp3 = tmp2.Substring(tmp2.Length - 1, 1);
                int tmpnum = 0;
                if (int.TryParse(tmp3, out tmpnum))
                {
                    tmp2 = tmp2.Remove(tmp2.Length - 1, 1) + (tmpnum + 1).ToString();
                }
                else
                {
                    tmp2 += "01";
                }
                return ReNameFile(folder, tmp2 + "." + filename.Split('.')[1], replacelist);
            }
            return filename;
        }

        private static string ReNameFile2(string name, string folder)
        {
            // The name is changed at least once, even if the unchanged name is free. folder is
            // joined directly to the name, so it must end with a separator.
            string str = name.Substring(name.Length - 1, 1);
            int result = 0;
            if (int.TryParse(str, out result))
            {
                name = name.Remove(name.Length - 1, 1) + (result + 1).ToString();
            }
            else
            {
                name = name + "01";
            }
            // Recurses while name + ".html" exists; "page9" becomes "page10", then "page11".
            if (File.Exists(folder + name + ".html"))
            {
                return ReNameFile2(name, folder);
            }
            return name;
        }

        internal static void CreateHost(ref string url, ref string dir)
        {
            try
            {
                // Cuts the URL at the first '?', then at any '&', then at any '#', so only scheme,
                // host and path remain.
                if (url.Contains("?"))
                {
                    url = url.Remove(url.IndexOf("?"), url.Length - url.IndexOf("?"));
                }
                if (url.Contains("&"))
                {
                    url = url.Remove(url.IndexOf("&"), url.Length - url.IndexOf("&"));
                }
                if (url.Contains("#"))
                {
                    url = url.Remove(url.IndexOf("#"), url.Length - url.IndexOf("#"));
                }
                if (!dir.EndsWith("\\"))
                {
                    dir = dir.Replace("/", "") + "\\";
                }
                Uri uri = new Uri(url);
                string host = uri.Host + "\\";
                string path = url.Replace("//", "");
                int firstSlash = path.IndexOf("/");
                int lastSlash = path.LastIndexOf("/");
                path = path.Substring(firstSlash + 1, lastSlash - firstSlash);
                path = path.Replace("/", "\\");
                string baseDir = Path.GetFullPath(dir);
                string targetDir = Path.GetFullPath(dir + host + path);
                // If the full target path does not start with the full save-folder path, for
                // example because of "..\" segments, dir keeps its earlier value and no folder is
                // created.
                if (!targetDir.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
                dir = dir + host + path;
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 获页面编码信息
        /// </summary>
        public static Encoding GetPageEncoding(string url)
        {
            // Any failure of this plain request, including a bad URL, retries detection through
            // GetPageEncodingOfAgent.
            try
            {
                WebRequest httpReq = WebRequest.Create(url);
                WebResponse httpResp = httpReq.GetResponse();
                string charset = null;

                //用header来解析
                string contentType = httpResp.Headers["content-type"];
                if (contentType != null)
                {
                    contentType = contentType.ToLower();
                    // The charset is everything after the first "=" in the lowercased header, so
                    // "text/html; charset=utf-8" gives "utf-8". A header beginning with "charset"
                    // at position 0 is not accepted.
                    int start = contentType.IndexOf("charset");
                    if (start > 0)
                    {
                        charset = contentType.Substring(contentType.IndexOf("=") + 1);
                    }
                }

                //用网页中的编码来识别
                if (charset == null)
                {
                    Stream stream = httpResp.GetResponseStream();
                    StreamReader sr = new StreamReader(stream);

                    string line;
                    // Matches a meta tag carrying charset=, such as <meta charset="gbk">. Only the
                    // first matching line is used, and quote characters left in the captured name
                    // are stripped.
                    Regex reg = new Regex(@"<meta.*? charset=(['" + "\"" + @"']?).*?(?<code>[^\s]+)\1.*?>", RegexOptions.IgnoreCase);
                    while ((line = sr.ReadLine()) != null)
                    {
                        if (reg.IsMatch(line))
                        {
                            Match charsetMatch = reg.Match(line);
                            charset = charsetMatch.Groups["code"].Value;
                            charset = charset.Replace("\"", "");
                            break;
                        }
                    }
                }

                // With no charset found the result is ASCII; a charset name the runtime doesn't
                // know falls back to gb2312.
                Encoding encoding = Encoding.ASCII;
                if (charset != null)
                {
                    try
                    {
                        encoding = Encoding.GetEncoding(charset);
                    }
                    catch
                    {
                        encoding = Encoding.GetEncoding("gb2312");
                    }
                }

                try
                {
                    // Errors while closing the response are ignored, so they can't hide an
                    // encoding already found.
                    httpResp.Close();
                }
                catch (Exception ex)
                {
                }
                return encoding;
            }
            catch
            {
                return GetPageEncodingOfAgent(url);
            }
        }

        private static HttpWebRequest CreateRequest(string url)
        {
            // Every request made through here sends the current user's default credentials.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Credentials = CredentialCache.DefaultCredentials;
            return request;
        }

        /// <summary>
        /// 取得指定URL的文件大小。
        /// </summary>
        /// <param name="url">URL地址。</param>
        public static long GetFileSize(string url)
        {
            // ContentLength is -1 when the server sends no length, and any failure returns 0. The
            // response is closed in finally either way.
            HttpWebResponse webResponse = null;
            try
            {
                webResponse = (HttpWebResponse)CreateRequest(url).GetResponse();
                return webResponse.ContentLength;
            }
            catch
            {
                return 0;
            }
            finally
            {
                if (webResponse != null)
                    webResponse.Close();
            }
        }

        /// <summary>
        /// 获取网页源码
        /// </summary>
        /// <param name="strLink"></param>
        /// <returns></returns>
        public static string HtmlofAgent(string strLink, Encoding encoding)
        {
            // Without an encoding, one is detected first, which costs a separate request to the
            // same URL.
            if (encoding == null)
            {
                encoding = GetPageEncoding(strLink);
            }
            try
            {
                HttpWebRequest req = WebRequest.Create(strLink) as HttpWebRequest;
                req.Headers["Accept-Encoding"] = "gzip,deflate";
                req.AutomaticDecompression = DecompressionMethods.GZip;
                req.Credentials = CredentialCache.DefaultCredentials;
                req.Referer = Refer;
                req.KeepAlive = true;
                // Redirects aren't followed automatically.
                req.AllowAutoRedirect = false;
                req.UserAgent = "Mozilla/5.0 (compatible; MSIE 9.0; Windows NT 6.1; Trident/5.0) AppleWebKit/535.7 (KHTML, like Gecko) Chrome/16.0.912.75 Safari/535.7";
                HttpWebResponse response = req.GetResponse() as HttpWebResponse;
                string html = "";
                using (Stream stream = response.GetResponseStream())
                {
                    using (StreamReader reader = new StreamReader(stream, encoding))
                    {
                        // When Mou18Core.GetGL1 returns true, the shared api is replaced by a new
                        // client pointed at the AgentApiUrl setting. If that throws, a message is
                        // shown and the process exits.
                        if (Mou18Core.GetGL1())
                        {
                            try
                            {
                                api = new LordaToAPI();
                                api.Url = LordaTo.Properties.Settings.Default.AgentApiUrl;
                            }
                            catch
                            {
                                MessageBox.Show("连接不上服务器,如果你使用盗版造成损失责任自负!");
                                Environment.Exit(0);
                            }
                        }
                        html = reader.ReadToEnd();
                        reader.Close();
                        stream.Close();
                        response.Close();
                        return html;
                    }
                }
            }
            catch
            {
                // Any failure returns an empty string, which Html passes on to its caller.
                return "";
            }
        }


        /// <summary>
        /// 获页面编码信息
        /// </summary>
        public static Encoding GetPageEncodingOfAgent(string url)
        {
            // Works like GetPageEncoding, but adds default credentials and a browser user agent.
            // Its meta pattern needs content=...charset=, as in <meta http-equiv="Content-Type"
            // content="text/html; charset=gbk">.
            try
            {
                HttpWebRequest httpReq = (HttpWebRequest)WebRequest.Create(url);
                httpReq.Credentials = CredentialCache.DefaultCredentials;
                httpReq.UserAgent = "Mozilla/5.0 (compatible; MSIE 9.0; Windows NT 6.1; Trident/5.0) AppleWebKit/535.7 (KHTML, like Gecko) Chrome/16.0.912.75 Safari/535.7";
                WebResponse httpResp = httpReq.GetResponse();
                string charset = null;

                //用header来解析
                string contentType = httpResp.Headers["content-type"];
                if (contentType != null)
                {
                    contentType = contentType.ToLower();
                    int start = contentType.IndexOf("charset");
                    if (start > 0)
                    {
                        charset = contentType.Substring(contentType.IndexOf("=") + 1);
                    }

                }

                //用网页中的编码来识别                
                if (charset == null)
                {
                    Stream stream = httpResp.GetResponseStream();
                    StreamReader sr = new StreamReader(stream);

                    string line;
                    Regex reg = new Regex(@"<meta.*? content=(['" + "\"" + @"']?).*?charset=(?<code>[^\s]+)\1.*?>", RegexOptions.IgnoreCase);
                    while ((line = sr.ReadLine()) != null)
                    {
                        if (reg.IsMatch(line))
                        {
                            Match charsetMatch = reg.Match(line);
                            charset = charsetMatch.Groups["code"].Value;
                            break;
                        }
                    }
                }

                Encoding encoding = Encoding.ASCII;
                if (charset != null)
                {
                    try
                    {
                        encoding = Encoding.GetEncoding(charset);
                    }
                    catch
                    {
                        // Here an unknown charset name gives ASCII, whereas GetPageEncoding falls
                        // back to gb2312.
                        encoding = Encoding.ASCII;
                    }
                }

                try
                {
                    httpResp.Close();
                }
                catch (Exception ex)
                {
                }
                return encoding;
            }
            catch
            {

            }
            // Reached only when the request or reading fails, in which case gb2312 is assumed.
            return Encoding.GetEncoding("gb2312");
        }

        /// <summary>
        /// 用xmlhttp检查文件是否存在。 
        /// </summary> 
        /// <param name="URL">文件的绝对路径。</param>
        /// <returns>True = 文件存在,否则为False。 </returns>
        public static bool UrlExistsUsingXmlHttp(string url)
        {
            // Sends a synchronous HEAD request through the MSXML COM object. Only a status of
            // exactly 200 counts, so 204 or 404 give false, and COM or network errors also give
            // false.
            try
            {
                //Setup the object to do the remote call 
                XMLHTTPRequest _httpRequest = new XMLHTTPRequestClass();
                //Grab a response. This will tell us if the file is there 
                _httpRequest.open("HEAD", url, false, null, null);
                _httpRequest.send("");
                //Return the boolean value that will let us know if the 
                //file is available or not 
                return _httpRequest.status == 200;
            }
            catch
            {
                return false;
            }
        }


    }
}
