/*
 * Fetches a web page, lists the links it contains, and saves the page with the stylesheets,
 * scripts, .swf files and images it references under a chosen folder. Analysis runs on
 * fetchThread: FetchChildLinks pulls anchor links out of the page, resolves them against the
 * page's base URL and shows them in listHtmlFile, keeping the full set in linkList so filters can
 * be undone. Downloading runs on downloadThread: DownloadAll calls DownloadPage for the entered
 * URL and, when the box is checked, for every URL left in the list. DownloadPage passes each
 * resource to Download, Comm.api.Download or DownloadCssImages, then writes the page text itself.
 * Download and DownloadPage derive target folders with CreateHost and check them with IsInFolder
 * against the chosen root before writing. Pause, continue and stop drive the worker with Suspend,
 * Resume and Abort, and the buttons' Enabled states track which of these is allowed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Text.RegularExpressions;
using System.Text;
using System.Net;
using System.Threading;
using LordaTo.api;
using System.ComponentModel;

namespace LordaTo
{
    public class BatDownLoadFrm : Form
    {

        //分析网页
        private void btnFetchPage_Click(object sender, EventArgs e)
        {
            // A new thread is made on each click so the form stays responsive while the page is
            // fetched. FetchChildLinks disables the button once it starts and clears fetchThread
            // when it ends.
            this.fetchThread = new Thread(new ThreadStart(this.FetchChildLinks));
            this.fetchThread.Start();
        }

        //分析网页子链接
        private void FetchChildLinks()
        {
            // This runs on the worker thread before the lock is taken. It works only because the
            // constructor has already turned off cross-thread call checks.
            this.lblTip.Text = "正在分析网页子链接...";
            // lock(this) keeps two analysis runs from clearing and refilling linkList and the
            // list view at the same time.
            lock (this)
            {
                try
                {
                    Control.CheckForIllegalCrossThreadCalls = false;
                    this.btnFetchPage.Enabled = false;
                    // Both collections are emptied first, so a new analysis replaces the previous
                    // list rather than extending it, and a failed fetch leaves the view empty.
                    this.linkList.Clear();
                    this.listHtmlFile.Items.Clear();

                    
                    //发起HTTP连接读取页面内容
                    string htmlstr = LordaTo.api.Comm.Html(this.txtUrl.Text.Trim(), this.GetEncoding(this.txtUrl.Text.Trim()));

                    //匹配所有a标记
                    string hrefpattern = "<\\s*a\\shref=*[^>]*>([^<]|<(?!/a))*<\\s*/a\\s*>";
                    string pageurl = this.txtUrl.Text.Trim();
                    int doubleSlash = pageurl.LastIndexOf("//");
                    int lastSlash = pageurl.LastIndexOf("/");
                    string baseUrl = pageurl.Remove(lastSlash, pageurl.Length - lastSlash) + "/";
                    if (lastSlash == doubleSlash + 1)
                    {
                        baseUrl = pageurl + "/";
                    }
                    Uri baseUri = new Uri(baseUrl);
                    // Matches a whole <a ...>...</a> element whose first attribute is href, with
                    // one whitespace character between a and href. The body may contain other tags
                    // but not </a>, and anchors with another attribute before href are not listed.
                    Regex regex = new Regex(hrefpattern, RegexOptions.IgnoreCase);
                    //获取所有符合要求的子链接
                    MatchCollection matchs = regex.Matches(htmlstr);

                    //遍历所有子链接
                    for (var i = 0; i < matchs.Count; i++)
                    {
                        Match match = matchs[i];
                        string t = match.Value;
                        // The value must be quoted with " or '. An unquoted href gives an empty
                        // value, which passes the filter below and resolves to the base URL
                        // itself.
                        Regex regexhref = new Regex("href=[\"'](.*?)[\"']");
                        Match matchhref = regexhref.Match(t);
                        string t2 = matchhref.Value.ToLower();
                        // Links to stylesheets, scripts, images, javascript: and mailto: are left
                        // out, whatever their case. Only candidate sub-pages stay in the list.
                        if (!t2.Contains(".css") && !t2.Contains(".js") && !t2.Contains(".gif") && !t2.Contains(".jpg") && !t2.Contains(".png") && !t2.Contains(".jpeg") && !t2.Contains(".ico") && !t2.Contains("javascript:") && !t2.Contains("mailto:"))
                        {
                            // The link itself keeps its case: paths on the server may depend on it.
                            t2 = matchhref.Groups[1].Value;
                            t2 = t2.Replace("href=", "");
                            t2 = t2.Replace("\"", "");
                            t2 = t2.Replace("'", "");
                            t2.Remove(0, t2.LastIndexOf("/") + 1);
                            if (!t2.Contains("http://") && !t2.Contains("https://"))
                            {
                                Uri uri2 = new Uri(baseUri, t2);
                                t2 = uri2.ToString();
                            }

                            // linkList holds each link once, as written, in page order. It is the
                            // full set that btnReBack restores after filtering.
                            if (!linkList.Contains(t2))
                            {
                                linkList.Add(t2);
                            }
                        }
                    }

                    //显示分析过的子链接
                    for (var i = 0; i < linkList.Count; i++)
                    {
                        // Rows are numbered from 1 in linkList order. Column 1 holds the URL,
                        // which every other handler reads as SubItems[1].
                        ListViewItem lvi = new ListViewItem((i + 1).ToString());
                        lvi.SubItems.Add(linkList[i]);
                        this.listHtmlFile.Items.Add(lvi);
                    }


                    //设置提示文本
                    this.lblTip.Text = "网页分析完成!";
                }
                catch (Exception e)
                {
                    // Any failure, from the fetch, a Uri constructor or the regex, ends the run
                    // with its message in the tip label. Links found before the failure stay in
                    // linkList but are not shown until the list is restored.
                    lblTip.Text = e.Message;
                }
            }

            // This runs after the lock is released on both the normal and the failure path, so the
            // button always comes back.
            this.btnFetchPage.Enabled = true;
            this.fetchThread = null;
        }

        private void contextMenuStrip1_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // With no row selected, the whole strip is disabled, so none of its items can run a
            // handler that reads SelectedItems[0].
            if (this.listHtmlFile.SelectedItems.Count == 0)
            {
                this.contextMenuStrip1.Enabled = false;
            }
            else
            {
                // Open, copy and analyse act only on SelectedItems[0], so open and copy are
                // disabled when several rows are selected, and enabled again for one.
                if (this.listHtmlFile.SelectedItems.Count > 1)
                {
                    this.在浏览器打开ToolStripMenuItem.Enabled = false;
                    this.复制网址ToolStripMenuItem.Enabled = false;
                }
                else
                {
                    this.在浏览器打开ToolStripMenuItem.Enabled = true;
                    this.复制网址ToolStripMenuItem.Enabled = true;
                }
                this.contextMenuStrip1.Enabled = true;
            }
        }

        //在浏览器打开
        private void 在浏览器打开ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string url = this.listHtmlFile.SelectedItems[0].SubItems[1].Text;
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                System.Diagnostics.Process.Start(url);
            }
        }
        //复制网址
        private void 复制网址ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string url = this.listHtmlFile.SelectedItems[0].SubItems[1].Text;
            Clipboard.SetText(url);
        } 
        //移除项
        private void 从列表中移除ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Rows leave only the list view, not linkList, so btnReBack can bring them back.
            foreach (ListViewItem list in this.listHtmlFile.SelectedItems)
            {
                list.Remove();
            }
        }
        //浏览下载文件夹
        private void btnBrowser_Click(object sender, EventArgs e)
        {
            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                // Cancelling the dialog leaves the folder text unchanged.
                txtFolder.Text = folderBrowserDialog1.SelectedPath;
            }
        }
        //分析该网页
        private void 分析该网页ToolStripMenuItem_Click(object sender, EventArgs e)
        {

            string url = this.listHtmlFile.SelectedItems[0].SubItems[1].Text;
            // Only the URL box is filled. The list is rebuilt from this page when the analyse
            // button is clicked.
            txtUrl.Text = url;
        }
        //移除选定的记录
        private void btnRemoveSelectFiles_Click(object sender, EventArgs e)
        {
            // Does the same as the context-menu removal: rows go from the view but stay in
            // linkList.
            foreach (ListViewItem list in this.listHtmlFile.SelectedItems)
            {
                list.Remove();
            }
        }


        /// <summary>
        /// 自动生成下载文件目录
        /// </summary>
        private static void CreateHost(ref string url, ref string dir)
        {
            // Turns a URL into a host\path folder under dir and creates it. Both arguments are
            // ref: the caller gets back the URL without its query, and dir replaced by the new
            // folder ending in a backslash. Any exception is swallowed, so the caller keeps
            // whatever the two held at that point, for instance a root with a backslash added but
            // no host folder.
            try
            {
                if (url.Contains("?"))
                {
                    // Everything from the first ? on is cut, so a.css?v=2 and a.css?v=3 map to the
                    // same folder and file name.
                    url = url.Remove(url.IndexOf("?"), url.Length - url.IndexOf("?"));
                }
                if (!dir.EndsWith("\\"))
                {
                    // A root without a trailing backslash gets one, and only in that case are
                    // forward slashes removed from it. A root already ending in a backslash is
                    // used as it is.
                    dir = dir.Replace("/", "") + "\\";
                }
                Uri uri = new Uri(url);

                string host = uri.Host + "\\";
                string path = url.Replace("//", "");
                int firstSlash = path.IndexOf("/");
                int lastSlash = path.LastIndexOf("/");
                path = path.Substring(firstSlash + 1, lastSlash - firstSlash);
                path = path.Replace("/", "\\");
                // The folder is only created and adopted when it resolves inside the chosen root.
                // Otherwise dir is left as the root.
                if (!BatDownLoadFrm.IsInFolder(dir, dir + host + path))
                {
                    return;
                }
                dir = dir + host + path;
                // CreateDirectory also creates any missing parent folders, so the whole host\path
                // chain appears in one call.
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
        /// 判断路径是否位于指定目录之内
        /// </summary>
        private static bool IsInFolder(string folder, string path)
        {
            // GetFullPath resolves . and .. segments and relative paths first, so a path such as
            // root\host\..\..\x resolves outside the root and fails the check.
            string root = Path.GetFullPath(folder);
            // The separator is appended so that a root of D:\site does not accept D:\site2\x as
            // lying inside it.
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            // The comparison ignores case, matching how Windows treats file names.
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        private void DownloadPage(string url)
        {
            //分析url中的标记
            this.lblTip.Text = "正在分析网页" + url;
            // cssList records the stylesheets DownloadCssImages has already scanned. Clearing it
            // here makes that check per page, so a stylesheet shared by several pages is scanned
            // again for each one.
            this.cssList.Clear();
            try
            {
                // This one encoding is used to read the page, to read every stylesheet it leads
                // to, and to write the saved page.
                Encoding encoding = GetEncoding(url);
                string htmlstr = Comm.Html(url, encoding);
                lblTip.Text = "发现" + url;
                // Matches an opening link, script or embed tag that has an href or src attribute,
                // up to the next >. It is used after the @import step.
                string hrefpattern = "<(link|script|embed).+?(href|src)=.+?>";
                // Same base-URI rule as in FetchChildLinks. doubleSlash and lastSlash are reused
                // further down to decide the saved file name, so keep them unchanged until the page
                // is saved.
                int doubleSlash = url.LastIndexOf("//");
                int lastSlash = url.LastIndexOf("/");
                string baseUrl = url.Remove(lastSlash, url.Length - lastSlash) + "/";
                if (lastSlash == doubleSlash + 1)
                {
                    baseUrl = url + "/";
                }
                Uri baseUri = new Uri(baseUrl);
                string folder = this.txtFolder.Text.Trim().StartsWith("\\") ? this.txtFolder.Text.Trim() : (this.txtFolder.Text.Trim() + "\\");
                // Captures the text between url( and the next ), for example url(img/bg.png) gives
                // img/bg.png. The i and s options ignore case and let a match run across lines.
                string cssurlpattern = "(?is)(?<=[\\s\\S]*url\\()[^)]+(?=\\))";
                // Quotes are stripped so that url("a.png") and url('a.png') yield the bare path
                // that the url\( lookbehind pattern captures. The links keep their case, as the
                // patterns below ignore it.
                string input = htmlstr;
                input = input.Replace("\"", "");
                input = input.Replace("'", "");
                IList<string> urls = this.GetDistinctMatches(input, cssurlpattern);
                for (var i = 0; i < urls.Count; i++)
                {
                    // These references appear in the page itself, so they resolve against the
                    // page's base. References inside stylesheets resolve against the stylesheet's
                    // own folder in DownloadCssImages.
                    Uri uri2 = new Uri(baseUri, urls[i]);
                    this.lblTip.Text = "下载网页中的背景图片:" + uri2.ToString();
                    // Background files go to Comm.api.Download with the root folder. This form's
                    // Download is used only for stylesheets.
                    Comm.api.Download(uri2.ToString(), folder);
                }



                //下载所有@import引用的css文件
                string @importpattern = "import\\s+[^(\\']*[(\\']+([^)\\']+)";
                // For @import url(css/b.css); group 1 is css/b.css: after import and the spaces,
                // [^(']* skips url, [(']+ takes the (, and the group runs to the ). For @import
                // 'x.css' the quote is taken instead. The Replace calls below strip leftover
                // words, brackets, spaces and double quotes.
                Regex regexStart = new Regex(@importpattern, RegexOptions.IgnoreCase);
                MatchCollection matchsStart = regexStart.Matches(htmlstr);
                //遍历所有符合要求的样式
                for (var i = 0; i < matchsStart.Count; i++)
                {
                    Match matchs = matchsStart[i];
                    string t_ = matchs.Groups[1].Value;
                    t_ = t_.Replace("import", "");
                    t_ = t_.Replace("url", "");
                    t_ = t_.Replace("(", "");
                    t_ = t_.Replace(")", "");
                    t_ = t_.Replace(" ", "");
                    t_ = t_.Replace("\"", "");
                    t_.Remove(0, t_.LastIndexOf("/") + 1);
                    if (!t_.Contains("http://") && !t_.Contains("https://"))
                    {
                        Uri uri4 = new Uri(baseUri, t_);
                        t_ = uri4.ToString();
                    }
                    this.lblTip.Text = "正在下载@import中的css文件:" + t_;
                    // Download stores the stylesheet in its host\path folder and can resume it.
                    // DownloadCssImages then fetches the same URL again as text to find its url()
                    // references.
                    this.Download(t_, folder);
                    this.DownloadCssImages(t_, encoding, folder);
                }


                //获取所有有links或scripts标记的部分
                Regex regexMatch = new Regex(hrefpattern, RegexOptions.IgnoreCase);
                MatchCollection matchsMath = regexMatch.Matches(htmlstr);
                //遍历所有符合要求的样式
                for (var i = 0; i < matchsMath.Count; i++)
                {
                    Match matchs = matchsMath[i];
                    string t_ = matchs.Value;

                    //提取HREF页面链接
                    Regex regexHref = new Regex("href=[\"'](.*?)[\"']", RegexOptions.IgnoreCase);
                    Match matchHref = regexHref.Match(t_);
                    // The lowercased attribute text decides whether the tag is a stylesheet, so
                    // .CSS counts too, while the URL itself comes from the group with its case
                    // kept. A link whose href lacks .css, such as an icon link, is passed over.
                    string t_href = matchHref.Value.ToLower();
                    if (t_href.Contains(".css"))
                    {
                        t_href = matchHref.Groups[1].Value;
                        t_href = t_href.Replace("href=", "");
                        t_href = t_href.Replace("\"", "");
                        t_href = t_href.Replace("'", "");
                        t_href.Remove(0, t_href.LastIndexOf("/") + 1);
                        if (!t_href.Contains("http://") && !t_href.Contains("https://"))
                        {
                            Uri uri4 = new Uri(baseUri, t_href);
                            t_href = uri4.ToString();
                        }
                        this.lblTip.Text = "正在下载css文件:" + t_href;


                        this.Download(t_href, folder);
                        this.DownloadCssImages(t_href, encoding, folder);
                    }

                    //提取SRC页面链接
                    Regex regexSrc = new Regex("src=[\"'](.*?)[\"']", RegexOptions.IgnoreCase);
                    Match matchSrc = regexSrc.Match(t_);
                    // The href and src checks are independent, so one tag can take both branches.
                    // The src test finds .js or .swf anywhere in the attribute text, including a
                    // query string.
                    string t_src = matchSrc.Value.ToLower();
                    if (t_src.Contains(".js") || t_src.Contains(".swf"))
                    {
                        t_src = matchSrc.Groups[1].Value;
                        t_src = t_src.Replace("src=", "");
                        t_src = t_src.Replace("\"", "");
                        t_src = t_src.Replace("'", "");
                        t_src.Remove(0, t_src.LastIndexOf("/") + 1);
                        if (!t_src.Contains("http://") && !t_src.Contains("https://"))
                        {
                            Uri uri4 = new Uri(baseUri, t_src);
                            t_src = uri4.ToString();
                        }

                        // Scripts and .swf files go to Comm.api.Download with the root folder. No
                        // stylesheet scan follows for them.
                        Comm.api.Download(t_src, folder);
                    }
                }
                //↑↑分析网页中相应的元素


                //分析网页中的图片
                this.lblTip.Text = "正在分析网页中的图片...";
                // Matches from each src= to the end of its tag, in any tag rather than only img,
                // so script sources handled above are matched again. The extension test below
                // decides which are fetched. An identical tag text repeated in the page is handled
                // only once.
                string match2pattern = "src=(.*?)[^>]*?>";
                IList<string> list = this.GetDistinctMatches(htmlstr, match2pattern);
                foreach (string t in list)
                {
                    Uri uri3;
                    Regex regex = new Regex("src=[\"'](.*?)[\"']", RegexOptions.IgnoreCase);
                    // An unquoted src leaves this match empty, so that tag is skipped.
                    Match match = regex.Match(t);

                    string t2 = match.Value.ToLower();
                    // Only sources whose attribute text contains .jpg, .gif or .png are fetched
                    // here. url() references earlier were fetched whatever their extension.
                    if (t2.Contains(".jpg") || t2.Contains(".gif") || t2.Contains(".png"))
                    {
                        t2 = match.Groups[1].Value;
                        t2 = t2.Replace("src=", "");
                        t2 = t2.Replace("\"", "");
                        t2 = t2.Replace("'", "");
                        t2.Remove(0, t2.LastIndexOf("/") + 1);
                        if (!t2.Contains("http://") && !t2.Contains("https://"))
                        {
                            uri3 = new Uri(baseUri, t2);
                            t2 = uri3.ToString();
                        } ;
                        this.lblTip.Text = "正在下载网页中的图片:" + t2;
                        Comm.api.Download(t2, folder);
                    }
                }
                //↑↑分析网页中的图片


                //保存网页
                this.lblTip.Text = "正在保存网页源文件...";
                string pageUrl = url;
                {
                    string t2 = pageUrl;
                    //获取文件名
                    t2 = t2.Remove(0, t2.LastIndexOf("/") + 1);
                    // The name comes from the last URL segment. news gives news.html, page.aspx
                    // gives page.html, and a.b.php gives a.html, since everything from the first
                    // dot is replaced. A host-only URL, one ending in a slash, or a segment
                    // containing ? or starting with & is saved as index plus the current
                    // hundredths of a second (00 to 99) plus .html.
                    if (lastSlash != doubleSlash + 1 && !(t2 == "") && !t2.Contains("?") && !t2.StartsWith("&"))
                    {
                        if (t2.IndexOf('.') < 0)
                        {
                            t2 = t2 + ".html";
                        }
                        else
                        {
                            t2 = t2.Substring(0, t2.IndexOf('.')) + ".html";
                        }
                    }
                    else
                    {
                        t2 = "index" + System.DateTime.Now.ToString("ff") + ".html";
                    }
                    string baseFolder = folder;
                    // The page goes into the same host/path folder as its resources. folder is
                    // replaced by that host/path folder, so baseFolder holds the root for the
                    // containment check.
                    BatDownLoadFrm.CreateHost(ref pageUrl, ref folder);
                    if (BatDownLoadFrm.IsInFolder(baseFolder, folder + t2))
                    {
                        // The page text is written exactly as fetched, with its links unchanged,
                        // in the same encoding used to read it.
                        Comm.WriteFile(folder + t2, htmlstr, encoding);
                    }
                    // The tip reports completion even when the containment check skipped the
                    // write.
                    this.lblTip.Text = "任务完成!";
                }
                //↑↑保存网页
            }
            catch (Exception e)
            {
                this.lblTip.Text = e.Message;
            }
        }

        /// <summary>
        /// Fetches a stylesheet and downloads every url() it references, relative to the
        /// stylesheet's own folder, not the page's. A reference containing ".css" is followed
        /// recursively as a nested import and is also downloaded. A stylesheet already read for
        /// this page is not read again, so stylesheets that import each other end.
        /// </summary>
        private void DownloadCssImages(string cssUrl, Encoding encoding, string folder)
        {
            if (this.cssList.Contains(cssUrl))
            {
                return;
            }
            // The URL is recorded before fetching. A stylesheet that fails to load is not tried
            // again for this page, and one that imports itself returns at once.
            this.cssList.Add(cssUrl);
            this.lblTip.Text = "正在提取css中背景图片...";
            try
            {
                // The base is the stylesheet URL cut after its last slash. For .../css/site.css,
                // references resolve against .../css/, so url(../img/a.png) points into .../img/.
                int lastSlash = cssUrl.LastIndexOf("/");
                string baseUrl = cssUrl.Remove(lastSlash, cssUrl.Length - lastSlash) + "/";
                Uri baseUri = new Uri(baseUrl);
                string htmlstr = Comm.Html(cssUrl, encoding);
                string cssurlpattern = "(?is)(?<=[\\s\\S]*url\\()[^)]+(?=\\))";
                htmlstr = htmlstr.Replace("\"", "");
                htmlstr = htmlstr.Replace("'", "");
                IList<string> urls = this.GetDistinctMatches(htmlstr, cssurlpattern);
                for (int i = 0; i < urls.Count; i++)
                {
                    Uri uri2 = new Uri(baseUri, urls[i]);
                    // This Contains check is case-sensitive, so a reference written with .CSS is
                    // downloaded but not scanned for further references.
                    if (urls[i].Contains(".css"))
                    {
                        this.lblTip.Text = "发现@import css" + urls[i];
                        this.DownloadCssImages(uri2.ToString(), encoding, folder);
                    }
                    this.lblTip.Text = "正在下载背景图片:" + uri2.ToString();
                    Comm.api.Download(uri2.ToString(), folder);
                }
                this.lblTip.Text = "提取背景图片成功,正在分析下一步...";
            }
            catch (Exception ex)
            {
                // A failure ends this stylesheet's scan, including its remaining references, but
                // the caller carries on. A nested call's failure is caught in that call, so the
                // outer scan continues.
                this.lblTip.Text = ex.Message;
            }
        }
        /// <summary>
        /// Worker body for downloadThread. The main page is saved first, then every URL still in
        /// the list when the box is checked. Links the user removed are therefore skipped.
        /// downloadThread is cleared at the end so the next click on the download button builds a
        /// new thread.
        /// </summary>
        private void DownloadAll()
        {
            // While the worker runs, pause and stop are enabled and start and continue are
            // disabled. The pause, continue and stop handlers change these states again.
            this.btnALLDownload.Enabled = false;
            this.btnContinue.Enabled = false;
            this.btnPause.Enabled = true;
            this.btnStop.Enabled = true;
            this.DownloadPage(this.txtUrl.Text.Trim());
            if (this.chkIsFetchChildPage.Checked)
            {
                // Each row's URL from column 1 is passed to DownloadPage in list order, after the
                // entered page. Rows are read when the loop reaches them.
                foreach (ListViewItem item in this.listHtmlFile.Items)
                {
                    string url = item.SubItems[1].Text;
                    this.DownloadPage(url);
                }
            }
            // These resets run only when the run ends normally. After an Abort, the stop or
            // closing handler sets the buttons and the field instead.
            this.btnALLDownload.Enabled = true;
            this.btnContinue.Enabled = false;
            this.btnPause.Enabled = false;
            this.btnStop.Enabled = false;
            this.downloadThread = null;
        }
        /// <summary>
        /// 获取不重复的匹配结果
        /// </summary>
        private IList<string> GetDistinctMatches(string input, string pattern)
        {
            // Collects the text of each match in first-seen order. Repeats are dropped by an
            // exact, case-sensitive comparison even though matching itself ignores case, so
            // url(A.png) and url(a.png) are both kept.
            IList<string> list = new List<string>();
            Regex regex = new Regex(pattern, RegexOptions.IgnoreCase);
            MatchCollection matchCollection = regex.Matches(input);
            if (matchCollection != null && matchCollection.Count > 0)
            {
                foreach (Match match in matchCollection)
                {
                    if (!list.Contains(match.Value))
                    {
                        list.Add(match.Value);
                    }
                }
            }
            return list;
        }
        //下载文件
        public void Download(string url, string dir)
        {
            //生成目录
            string baseDir = dir;
            // The folder and the file name come from the address without its query; the requests
            // below keep it.
            string path = url;
            // After this call, dir is the host\path folder ending in a backslash, or still the
            // root if CreateHost failed or the folder fell outside it.
            BatDownLoadFrm.CreateHost(ref path, ref dir);

            // AllBytes holds the value from Comm.GetFileSize. It is compared with an existing
            // file's length below to decide whether to skip the download.
            this.AllBytes = Comm.GetFileSize(url); //计算返回数据长度   
            // fileName is the last segment of the query-free address, for example c.css for
            // .../a/b/c.css?v=2.
            var fileName = path.Substring(path.LastIndexOf("/") + 1);
            // baseDir keeps the root from before CreateHost rewrote dir. The containment check has
            // to compare against that root, not the derived folder.
            if (!BatDownLoadFrm.IsInFolder(baseDir, dir + fileName))
            {
                return;
            }
            this.lblTip.Text = "正在下载:" + dir + fileName;

            // Data goes to the .tmp! file first and is renamed only after the whole response has
            // been read. An interrupted download therefore leaves only the temp file, which the
            // next call resumes.
            var tempFile = dir + fileName + ".tmp!";

            //已下载完成的文件不再下载
            if (File.Exists(dir + fileName))
            {
                FileInfo fileInfo = new FileInfo(dir + fileName);
                // A finished file of exactly the reported size is not fetched again. Any other
                // size falls through, is downloaded anew and then replaces it.
                if (fileInfo.Length == this.AllBytes)
                {
                    return;
                }
            }
            long startPos = 0L;
            FileStream fileStream = null;

            //当前下载的文件是否存在
            if (File.Exists(tempFile))
            {
                try
                {
                    // OpenWrite places the stream at position 0, so seeking forward by the file's
                    // length moves writes past the bytes already saved. Downbytes starts from that
                    // count.
                    fileStream = File.OpenWrite(tempFile); //打开本地文件 
                    startPos = fileStream.Length; //当前文件长度
                    this.Downbytes = startPos;
                    fileStream.Seek(startPos, SeekOrigin.Current);
                }
                catch
                {
                    // If the temp file cannot be opened, it is deleted and the download restarts
                    // from zero by calling this method again with the root folder.
                    File.Delete(tempFile);
                    this.Download(url, baseDir);
                    return;
                }
            }
            else
            {
                // FileMode.Create starts an empty temp file and overwrites any file left under
                // that name.
                fileStream = new FileStream(tempFile, FileMode.Create);
                startPos = 0L;
            }
            Stream stream = null;
            try
            {
                var httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
                // With a partial temp file, the request asks for the bytes from startPos on
                // through a Range header. For a 1000-byte temp file that is bytes=1000-, and the
                // reply is appended after those bytes.
                if (startPos > 0L)
                    httpWebRequest.AddRange((int)startPos);

                stream = httpWebRequest.GetResponse().GetResponseStream();

                // For a ranged request the response's ContentLength counts only the remaining
                // bytes, not the whole file.
                this.Restbytes = httpWebRequest.GetResponse().ContentLength;

                // Data is copied in 512-byte reads until Read returns 0, and each count is added
                // to Downbytes.
                byte[] buffer = new byte[512];
                int count = 0;

                count = stream.Read(buffer, 0, buffer.Length);
                this.Downbytes += count;

                while (count > 0)
                {
                    fileStream.Write(buffer, 0, count);
                    count = stream.Read(buffer, 0, buffer.Length);
                    this.Downbytes += count;
                }

                // Both streams are closed before the rename, since the temp file can't be moved
                // while it is still open.
                fileStream.Close();
                stream.Close();


                //改名: an older file of another size gives way to the new one
                FileInfo fileInfo = new FileInfo(tempFile);
                // File.Delete does not fail when the file is missing, so a first download goes
                // straight to the rename. MoveTo would fail if the target still existed.
                File.Delete(dir + fileName);
                fileInfo.MoveTo(tempFile.Replace(".tmp!", ""));

                Console.WriteLine("下载完成");


            }
            catch (Exception)
            {
                // On any failure the temp file stays on disk, so a later call resumes from its
                // length instead of starting over.
                fileStream.Close();
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }


        /// <summary>
        /// Click starts an unstarted worker or resumes a suspended one. A finished worker has set
        /// downloadThread to null, so a new one is created here.
        /// </summary>
        private void btnALLDownload_Click(object sender, EventArgs e)
        {
            if (this.downloadThread == null)
            {
                this.downloadThread = new Thread(new ThreadStart(this.DownloadAll));
            }
            if (this.downloadThread.ThreadState == System.Threading.ThreadState.Unstarted)
            {
                this.downloadThread.Start();
                this.btnALLDownload.Enabled = false;
            }
            // The two checks run in order, so a thread started just above is not also resumed. A
            // click while the worker is already running does nothing.
            if (this.downloadThread.ThreadState == System.Threading.ThreadState.Suspended)
            {
                this.downloadThread.Resume();
                this.btnALLDownload.Enabled = false;
            }
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The folder is opened only if it already exists. Process.Start with a folder path
            // opens it in the system file manager.
            if (Directory.Exists(this.txtFolder.Text.Trim()))
            {
                System.Diagnostics.Process.Start(this.txtFolder.Text.Trim());
            }
        }
        private void btnStop_Click(object sender, EventArgs e)
        {
            // The label is set even when no worker is alive, and the field is cleared on every
            // click, so the next download click builds a new thread.
            this.lblTip.Text = "操作中止!";
            if (this.downloadThread != null && this.downloadThread.IsAlive)
            {
                // A paused worker is resumed first: a suspended thread can't be aborted. Paused
                // while it waits for a response, its state also holds WaitSleepJoin.
                if ((this.downloadThread.ThreadState & (System.Threading.ThreadState.Suspended | System.Threading.ThreadState.SuspendRequested)) != 0)
                {
                    this.downloadThread.Resume();
                }
                if (this.downloadThread.ThreadState == System.Threading.ThreadState.Running || this.downloadThread.ThreadState == System.Threading.ThreadState.WaitSleepJoin)
                {
                    // Interrupt wakes a thread blocked in a wait. Abort then raises
                    // ThreadAbortException, which the catch blocks in DownloadPage and Download
                    // cannot stop from ending the thread. Download's catch still closes its open
                    // streams, leaving the .tmp! file for a later resume.
                    this.downloadThread.Interrupt();       //中断线程
                    this.downloadThread.Abort();           //中止线程
                }
                this.lblTip.Text = "操作中止!";
                this.btnContinue.Enabled = false;
                this.btnALLDownload.Enabled = true;
                this.btnPause.Enabled = false;
                this.btnStop.Enabled = false;
            }
            this.downloadThread = null;
        }
        private void btnContinue_Click(object sender, EventArgs e)
        {
            // Only a worker that is suspended or has a suspend pending is resumed, and the buttons
            // then return to the running layout.
            if (this.downloadThread != null && this.downloadThread.IsAlive && (this.downloadThread.ThreadState == System.Threading.ThreadState.SuspendRequested || this.downloadThread.ThreadState == System.Threading.ThreadState.Suspended || this.downloadThread.ThreadState == System.Threading.ThreadState.SuspendRequested | this.downloadThread.ThreadState == System.Threading.ThreadState.WaitSleepJoin))
            {
                this.downloadThread.Resume();
                this.btnContinue.Enabled = false;
                this.btnALLDownload.Enabled = false;
                this.btnPause.Enabled = true;
                this.btnStop.Enabled = true;
                this.lblTip.Text = "操作继续!";
            }
        }
        private void btnPause_Click(object sender, EventArgs e)
        {
            if (this.downloadThread != null && this.downloadThread.IsAlive)
            {
                // Only a running or waiting worker is suspended, but the buttons switch to the
                // paused layout either way. A suspended worker keeps its temp file and response
                // stream open until it is resumed or stopped.
                if (this.downloadThread.ThreadState == System.Threading.ThreadState.Running || this.downloadThread.ThreadState == System.Threading.ThreadState.WaitSleepJoin)
                {
                    this.downloadThread.Suspend();
                }
                this.lblTip.Text = "操作暂停!";
                this.btnContinue.Enabled = true;
                this.btnALLDownload.Enabled = false;
                this.btnPause.Enabled = false;
                this.btnStop.Enabled = true;
            }
        }
        private void BatDownLoadFrm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.downloadThread != null && this.downloadThread.IsAlive)
            {
                // A paused worker is resumed first: a suspended thread can't be aborted. Paused
                // while it waits for a response, its state also holds WaitSleepJoin.
                if ((this.downloadThread.ThreadState & (System.Threading.ThreadState.Suspended | System.Threading.ThreadState.SuspendRequested)) != 0)
                {
                    this.downloadThread.Resume();
                }
                // Any live worker is aborted so it does not keep downloading once the form is
                // gone. fetchThread is only forgotten here, not stopped.
                this.downloadThread.Abort(); //中止线程
                this.downloadThread = null;
            }
            this.fetchThread = null;
        }
        //按指定的条件移除项目
        private void btnSpecialKeys_Click(object sender, EventArgs e)
        {

            // An empty or blank box does nothing.
            if (string.IsNullOrEmpty(txtSpecialKeys.Text.Trim())) return;
            string keys = txtSpecialKeys.Text.Trim();
            //多个关键字分开
            string[] arrK = keys.Split('|');
            foreach (string s in arrK)
            {
                foreach (ListViewItem list in this.listHtmlFile.Items)
                {
                    if (list.SubItems[1].Text.ToLower().Contains(s.ToLower()))
                    {
                        list.Remove();
                    }

                }
            }
        }
        //过滤相似链接
        private void btnSame_Click(object sender, EventArgs e)
        {
            // Keeps the first row whose URL contains the text, ignoring case, and removes every
            // later one. With three rows containing list_, the first stays and two go. No row is
            // renumbered.
            if (txtSame.Text.Trim() == "") return;
            int count = 0;
            foreach (ListViewItem list in this.listHtmlFile.Items)
            {
                if (list.SubItems[1].Text.ToLower().Contains(txtSame.Text.Trim().ToLower()))
                {
                    if (count > 0)
                    {
                        list.Remove();
                    }
                    count++;
                }

            }
        }
        //还原列表
        private void btnReBack_Click(object sender, EventArgs e)
        {
            // The view is rebuilt from linkList, so rows taken out by any filter or removal come
            // back, and numbering restarts at 1.
            this.listHtmlFile.Items.Clear();

            //显示分析过的子链接
            for (var i = 0; i < linkList.Count; i++)
            {
                ListViewItem lvi = new ListViewItem((i + 1).ToString());
                lvi.SubItems.Add(linkList[i]);
                this.listHtmlFile.Items.Add(lvi);
            }

        }


        /// <summary>
        /// Maps the encoding box's index to an Encoding. Index 0 asks Comm.GetPageEncoding for the
        /// URL, and 1 to 4 follow the box's list of utf-8, gb2312, GBK and Big5. Any other index,
        /// including -1 when nothing is selected, gives UTF-8.
        /// </summary>
        private Encoding GetEncoding(string url)
        {
            Encoding encoding = Encoding.UTF8;
            switch (this.cbbianma.SelectedIndex)
            {
                case 0:
                    //获取前自动编码
                    encoding = Comm.GetPageEncoding(url);
                    break;
                case 1:
                    encoding = Encoding.UTF8;
                    break;

                case 2:
                    encoding = Encoding.GetEncoding("gb2312");
                    break;
                case 3:
                    encoding = Encoding.GetEncoding("gbk");
                    break;
                case 4:
                    encoding = Encoding.GetEncoding("big5");
                    break;
                default:
                    encoding = Encoding.UTF8;
                    break;
            }
            return encoding;
        }

        /// <summary>
        /// components owns the context menu and tooltip created with it in InitializeComponent.
        /// Disposing it frees them, and base.Dispose frees the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region 自动生成代码
        /// <summary>
        /// Builds every control, hooks each handler in this class to its control, and sets
        /// defaults. The constructor replaces the designer's URL and folder texts. The sub-page box
        /// starts checked, so DownloadAll follows the list unless the user unchecks it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BatDownLoadFrm));
            this.listHtmlFile = new System.Windows.Forms.ListView();
            this.colNumber = new System.Windows.Forms.ColumnHeader();
            this.colFileName = new System.Windows.Forms.ColumnHeader();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.在浏览器打开ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.复制网址ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.分析该网页ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.从列表中移除ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.btnFetchPage = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.txtUrl = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.lblTip = new System.Windows.Forms.Label();
            this.btnRemoveSelectFiles = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnSame = new System.Windows.Forms.Button();
            this.txtSame = new System.Windows.Forms.TextBox();
            this.btnSpecialKeys = new System.Windows.Forms.Button();
            this.label7 = new System.Windows.Forms.Label();
            this.txtSpecialKeys = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.btnBrowser = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.txtFolder = new System.Windows.Forms.TextBox();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.chkIsFetchChildPage = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.cbbianma = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.btnALLDownload = new System.Windows.Forms.Button();
            this.btnStop = new System.Windows.Forms.Button();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.btnContinue = new System.Windows.Forms.Button();
            this.btnPause = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.btnReBack = new System.Windows.Forms.Button();
            this.contextMenuStrip1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // listHtmlFile
            // 
            this.listHtmlFile.AllowColumnReorder = true;
            this.listHtmlFile.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colNumber,
            this.colFileName});
            this.listHtmlFile.ContextMenuStrip = this.contextMenuStrip1;
            this.listHtmlFile.FullRowSelect = true;
            this.listHtmlFile.Location = new System.Drawing.Point(12, 194);
            this.listHtmlFile.Name = "listHtmlFile";
            this.listHtmlFile.Size = new System.Drawing.Size(760, 358);
            this.listHtmlFile.TabIndex = 1;
            this.listHtmlFile.UseCompatibleStateImageBehavior = false;
            this.listHtmlFile.View = System.Windows.Forms.View.Details;
            // 
            // colNumber
            // 
            this.colNumber.Text = "序号";
            // 
            // colFileName
            // 
            this.colFileName.Text = "文件名";
            this.colFileName.Width = 500;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.在浏览器打开ToolStripMenuItem,
            this.复制网址ToolStripMenuItem,
            this.分析该网页ToolStripMenuItem,
            this.从列表中移除ToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(149, 92);
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // 在浏览器打开ToolStripMenuItem
            // 
            this.在浏览器打开ToolStripMenuItem.Name = "在浏览器打开ToolStripMenuItem";
            this.在浏览器打开ToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.在浏览器打开ToolStripMenuItem.Text = "在浏览器打开";
            this.在浏览器打开ToolStripMenuItem.Click += new System.EventHandler(this.在浏览器打开ToolStripMenuItem_Click);
            // 
            // 复制网址ToolStripMenuItem
            // 
            this.复制网址ToolStripMenuItem.Name = "复制网址ToolStripMenuItem";
            this.复制网址ToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.复制网址ToolStripMenuItem.Text = "复制网址";
            this.复制网址ToolStripMenuItem.Click += new System.EventHandler(this.复制网址ToolStripMenuItem_Click);
            // 
            // 分析该网页ToolStripMenuItem
            // 
            this.分析该网页ToolStripMenuItem.Name = "分析该网页ToolStripMenuItem";
            this.分析该网页ToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.分析该网页ToolStripMenuItem.Text = "分析该网页";
            this.分析该网页ToolStripMenuItem.Click += new System.EventHandler(this.分析该网页ToolStripMenuItem_Click);
            // 
            // 从列表中移除ToolStripMenuItem
            // 
            this.从列表中移除ToolStripMenuItem.Name = "从列表中移除ToolStripMenuItem";
            this.从列表中移除ToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.从列表中移除ToolStripMenuItem.Text = "从列表中移除";
            this.从列表中移除ToolStripMenuItem.Click += new System.EventHandler(this.从列表中移除ToolStripMenuItem_Click);
            // 
            // btnFetchPage
            // 
            this.btnFetchPage.Location = new System.Drawing.Point(441, 10);
            this.btnFetchPage.Name = "btnFetchPage";
            this.btnFetchPage.Size = new System.Drawing.Size(75, 23);
            this.btnFetchPage.TabIndex = 5;
            this.btnFetchPage.Text = "分析网页";
            this.btnFetchPage.UseVisualStyleBackColor = true;
            this.btnFetchPage.Click += new System.EventHandler(this.btnFetchPage_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(11, 15);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(59, 12);
            this.label3.TabIndex = 4;
            this.label3.Text = "当前网页:";
            // 
            // txtUrl
            // 
            this.txtUrl.Location = new System.Drawing.Point(76, 12);
            this.txtUrl.Name = "txtUrl";
            this.txtUrl.Size = new System.Drawing.Size(359, 21);
            this.txtUrl.TabIndex = 3;
            this.txtUrl.Text = "http://";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 174);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(95, 12);
            this.label1.TabIndex = 4;
            this.label1.Text = "该网页的子页面:";
            // 
            // lblTip
            // 
            this.lblTip.AutoSize = true;
            this.lblTip.ForeColor = System.Drawing.Color.Red;
            this.lblTip.Location = new System.Drawing.Point(74, 76);
            this.lblTip.Name = "lblTip";
            this.lblTip.Size = new System.Drawing.Size(143, 12);
            this.lblTip.TabIndex = 6;
            this.lblTip.Text = "欢迎你使用示例网页助手!";
            // 
            // btnRemoveSelectFiles
            // 
            this.btnRemoveSelectFiles.Location = new System.Drawing.Point(632, 169);
            this.btnRemoveSelectFiles.Name = "btnRemoveSelectFiles";
            this.btnRemoveSelectFiles.Size = new System.Drawing.Size(140, 23);
            this.btnRemoveSelectFiles.TabIndex = 7;
            this.btnRemoveSelectFiles.Text = "移除选中的文件";
            this.btnRemoveSelectFiles.UseVisualStyleBackColor = true;
            this.btnRemoveSelectFiles.Click += new System.EventHandler(this.btnRemoveSelectFiles_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnSame);
            this.groupBox1.Controls.Add(this.txtSame);
            this.groupBox1.Controls.Add(this.btnSpecialKeys);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.txtSpecialKeys);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Location = new System.Drawing.Point(12, 99);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(760, 67);
            this.groupBox1.TabIndex = 10;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "网页选项";
            // 
            // btnSame
            // 
            this.btnSame.Location = new System.Drawing.Point(558, 38);
            this.btnSame.Name = "btnSame";
            this.btnSame.Size = new System.Drawing.Size(152, 23);
            this.btnSame.TabIndex = 5;
            this.btnSame.Text = "合并相似链接";
            this.btnSame.UseVisualStyleBackColor = true;
            this.btnSame.Click += new System.EventHandler(this.btnSame_Click);
            // 
            // txtSame
            // 
            this.txtSame.Location = new System.Drawing.Point(77, 40);
            this.txtSame.Name = "txtSame";
            this.txtSame.Size = new System.Drawing.Size(475, 21);
            this.txtSame.TabIndex = 0;
            // 
            // btnSpecialKeys
            // 
            this.btnSpecialKeys.Location = new System.Drawing.Point(558, 11);
            this.btnSpecialKeys.Name = "btnSpecialKeys";
            this.btnSpecialKeys.Size = new System.Drawing.Size(152, 23);
            this.btnSpecialKeys.TabIndex = 5;
            this.btnSpecialKeys.Text = "过滤包含特定字符";
            this.btnSpecialKeys.UseVisualStyleBackColor = true;
            this.btnSpecialKeys.Click += new System.EventHandler(this.btnSpecialKeys_Click);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(17, 44);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(59, 12);
            this.label7.TabIndex = 4;
            this.label7.Text = "相似网址:";
            // 
            // txtSpecialKeys
            // 
            this.txtSpecialKeys.Location = new System.Drawing.Point(77, 13);
            this.txtSpecialKeys.Name = "txtSpecialKeys";
            this.txtSpecialKeys.Size = new System.Drawing.Size(475, 21);
            this.txtSpecialKeys.TabIndex = 0;
            this.toolTip1.SetToolTip(this.txtSpecialKeys, "多个关键字用\"|\"分隔,示例:abc|bcd|fdsd|fds");
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(17, 17);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(59, 12);
            this.label4.TabIndex = 4;
            this.label4.Text = "特定字符:";
            // 
            // btnBrowser
            // 
            this.btnBrowser.Location = new System.Drawing.Point(313, 40);
            this.btnBrowser.Name = "btnBrowser";
            this.btnBrowser.Size = new System.Drawing.Size(75, 23);
            this.btnBrowser.TabIndex = 14;
            this.btnBrowser.Text = "浏览文件夹";
            this.btnBrowser.UseVisualStyleBackColor = true;
            this.btnBrowser.Click += new System.EventHandler(this.btnBrowser_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(23, 45);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(47, 12);
            this.label5.TabIndex = 13;
            this.label5.Text = "保存到:";
            // 
            // txtFolder
            // 
            this.txtFolder.Location = new System.Drawing.Point(76, 42);
            this.txtFolder.Name = "txtFolder";
            this.txtFolder.Size = new System.Drawing.Size(235, 21);
            this.txtFolder.TabIndex = 12;
            this.txtFolder.Text = "D:\\仿站";
            // 
            // chkIsFetchChildPage
            // 
            this.chkIsFetchChildPage.AutoSize = true;
            this.chkIsFetchChildPage.Checked = true;
            this.chkIsFetchChildPage.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkIsFetchChildPage.Location = new System.Drawing.Point(16, 20);
            this.chkIsFetchChildPage.Name = "chkIsFetchChildPage";
            this.chkIsFetchChildPage.Size = new System.Drawing.Size(84, 16);
            this.chkIsFetchChildPage.TabIndex = 16;
            this.chkIsFetchChildPage.Text = "分析子页面";
            this.chkIsFetchChildPage.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.cbbianma);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.chkIsFetchChildPage);
            this.groupBox2.Location = new System.Drawing.Point(566, 5);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(206, 65);
            this.groupBox2.TabIndex = 17;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "分析设置";
            // 
            // cbbianma
            // 
            this.cbbianma.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbbianma.FormattingEnabled = true;
            this.cbbianma.Items.AddRange(new object[] {
            "自动检测",
            "utf-8",
            "gb2312",
            "GBK",
            "Big5"});
            this.cbbianma.Location = new System.Drawing.Point(79, 39);
            this.cbbianma.Name = "cbbianma";
            this.cbbianma.Size = new System.Drawing.Size(108, 20);
            this.cbbianma.TabIndex = 18;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(16, 42);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(59, 12);
            this.label2.TabIndex = 17;
            this.label2.Text = "网页编码:";
            // 
            // btnALLDownload
            // 
            this.btnALLDownload.Location = new System.Drawing.Point(336, 169);
            this.btnALLDownload.Name = "btnALLDownload";
            this.btnALLDownload.Size = new System.Drawing.Size(75, 23);
            this.btnALLDownload.TabIndex = 18;
            this.btnALLDownload.Text = "一键下载";
            this.btnALLDownload.UseVisualStyleBackColor = true;
            this.btnALLDownload.Click += new System.EventHandler(this.btnALLDownload_Click);
            // 
            // btnStop
            // 
            this.btnStop.Enabled = false;
            this.btnStop.Location = new System.Drawing.Point(539, 169);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(54, 23);
            this.btnStop.TabIndex = 19;
            this.btnStop.Text = "停止";
            this.btnStop.UseVisualStyleBackColor = true;
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // linkLabel1
            // 
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Location = new System.Drawing.Point(394, 48);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(53, 12);
            this.linkLabel1.TabIndex = 20;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "打开目录";
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // btnContinue
            // 
            this.btnContinue.Enabled = false;
            this.btnContinue.Location = new System.Drawing.Point(421, 169);
            this.btnContinue.Name = "btnContinue";
            this.btnContinue.Size = new System.Drawing.Size(48, 23);
            this.btnContinue.TabIndex = 21;
            this.btnContinue.Text = "继续";
            this.btnContinue.UseVisualStyleBackColor = true;
            this.btnContinue.Click += new System.EventHandler(this.btnContinue_Click);
            // 
            // btnPause
            // 
            this.btnPause.Enabled = false;
            this.btnPause.Location = new System.Drawing.Point(481, 169);
            this.btnPause.Name = "btnPause";
            this.btnPause.Size = new System.Drawing.Size(48, 23);
            this.btnPause.TabIndex = 22;
            this.btnPause.Text = "暂停";
            this.btnPause.UseVisualStyleBackColor = true;
            this.btnPause.Click += new System.EventHandler(this.btnPause_Click);
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 50000;
            this.toolTip1.ForeColor = System.Drawing.SystemColors.Highlight;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 100;
            // 
            // btnReBack
            // 
            this.btnReBack.Location = new System.Drawing.Point(128, 169);
            this.btnReBack.Name = "btnReBack";
            this.btnReBack.Size = new System.Drawing.Size(75, 23);
            this.btnReBack.TabIndex = 23;
            this.btnReBack.Text = "还原列表";
            this.btnReBack.UseVisualStyleBackColor = true;
            this.btnReBack.Click += new System.EventHandler(this.btnReBack_Click);
            // 
            // BatDownLoadFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 562);
            this.Controls.Add(this.btnReBack);
            this.Controls.Add(this.btnPause);
            this.Controls.Add(this.btnContinue);
            this.Controls.Add(this.btnStop);
            this.Controls.Add(this.linkLabel1);
            this.Controls.Add(this.btnBrowser);
            this.Controls.Add(this.btnALLDownload);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.btnRemoveSelectFiles);
            this.Controls.Add(this.txtFolder);
            this.Controls.Add(this.lblTip);
            this.Controls.Add(this.btnFetchPage);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtUrl);
            this.Controls.Add(this.listHtmlFile);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox2);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "BatDownLoadFrm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "批量下载";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.BatDownLoadFrm_FormClosing);
            this.contextMenuStrip1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// linkList exists before any handler can run. Turning off cross-thread checks here, before
        /// any worker starts, lets fetchThread and downloadThread set labels, buttons and rows
        /// directly. Index 0 selects automatic encoding detection.
        /// </summary>
        public BatDownLoadFrm(string curUrl, string folder)
        {
            this.linkList = new List<string>();
            this.Restbytes = 1;
            this.InitializeComponent();
            this.txtUrl.Text = curUrl;
            this.txtFolder.Text = folder;
            Control.CheckForIllegalCrossThreadCalls = false;
            this.cbbianma.SelectedIndex = 0;
        }

        /// <summary>
        /// The current analysis worker. It is set on each analyse click and cleared when the run
        /// ends or the form closes.
        /// </summary>
        private Thread fetchThread;
        /// <summary>
        /// Each distinct link from the last analysis, in page order. Only FetchChildLinks changes
        /// it, and btnReBack redraws the list from it.
        /// </summary>
        private List<string> linkList;
        /// <summary>
        /// null when no download has been started or after one ends or is stopped. The button
        /// handlers test its ThreadState to choose between start, resume, pause and stop.
        /// </summary>
        private Thread downloadThread;
        /// <summary>
        /// Stylesheets already scanned for the page now being saved. It is cleared at the start of
        /// each DownloadPage.
        /// </summary>
        private List<string> cssList = new List<string>();
        /// <summary>
        /// Restbytes, Downbytes and AllBytes are written by Download: the response length, the
        /// bytes saved so far including a resumed part, and the size used for the skip check.
        /// </summary>
        public long Restbytes;
        public long lastlength;
        public long Downbytes;
        public long AllBytes;
        private IContainer components;
        private ListView listHtmlFile;
        private ColumnHeader colNumber;
        private ColumnHeader colFileName;
        private Button btnFetchPage;
        private Label label3;
        private TextBox txtUrl;
        private Label label1;
        private Label lblTip;
        private Button btnRemoveSelectFiles;
        private GroupBox groupBox1;
        private TextBox txtSpecialKeys;
        private Label label4;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem 在浏览器打开ToolStripMenuItem;
        private ToolStripMenuItem 复制网址ToolStripMenuItem;
        private ToolStripMenuItem 从列表中移除ToolStripMenuItem;
        private Button btnBrowser;
        private Label label5;
        private TextBox txtFolder;
        private FolderBrowserDialog folderBrowserDialog1;
        private ToolStripMenuItem 分析该网页ToolStripMenuItem;
        private CheckBox chkIsFetchChildPage;
        private GroupBox groupBox2;
        private Button btnSpecialKeys;
        private Button btnALLDownload;
        private Button btnStop;
        private LinkLabel linkLabel1;
        private Button btnContinue;
        private Button btnPause;
        private Button btnSame;
        private TextBox txtSame;
        private Label label7;
        private ToolTip toolTip1;
        private Button btnReBack;
        private ComboBox cbbianma;
        private Label label2;
    }
}
