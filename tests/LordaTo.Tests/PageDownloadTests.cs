/*
 * Checks the page download end to end from the main window's download button, and the static Comm
 * helpers under it, against pages served by a local TestSite. Shop builds the main fixture: a page
 * whose base href points at shop/theme/, so its relative links resolve there while /top.png
 * resolves to the site root, with a stylesheet that imports another and uses url(). Download fills
 * the main window's address, folder, save type and link type and returns the folder, and each test
 * compares the files under it and the rewritten HTML. The other tests call Comm directly, setting
 * its static Strbasehref and CurrentHtmlSource before DownFile, since for a page DownFile writes
 * CurrentHtmlSource rather than what it fetches.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using LordaTo.api;
using LordaTo.UI;
using Xunit;

namespace LordaTo.Tests
{
    /// <summary>The page download from FrameMain through DownOption, and Comm's rules beneath it.</summary>
    public class PageDownloadTests
    {
        private static TestSite Shop()
        {
            var site = new TestSite();
            // The base href points into shop/theme/, so main.css, app.js and logo.png resolve
            // there, while the root-relative /top.png resolves to the site root.
            return site.Add("/shop/", "text/html; charset=utf-8", "<html><head><base href=\"" + site.Url + "shop/theme/\" />"
                    + "<link rel=\"stylesheet\" href=\"main.css\"><script src=\"app.js\"></script></head>"
                    + "<body><img src=\"logo.png\"><img src=\"/top.png\"></body></html>")
                .Add("/shop/theme/main.css", "text/css", "@import url(\"print.css\");\nbody{background:url(img/bg.png)}")
                .Add("/shop/theme/print.css", "text/css", "p{}")
                .Add("/shop/theme/img/bg.png", "image/png", "BG")
                .Add("/shop/theme/app.js", "text/javascript", "var a;")
                .Add("/shop/theme/logo.png", "image/png", "LOGO")
                .Add("/top.png", "image/png", "TOP");
        }

        /// <summary>Downloads the shop's page from FrameMain with the bar's choices; returns the folder.</summary>
        private static string Download(TestSite site, int saveType, int linkType)
        {
            string folder = Ui.TempFolder();
            using (var main = new FrameMain())
            {
                main.Show();
                Ui.Field<TextBox>(main, "txtUrl").Text = site.Url + "shop/";
                Ui.Field<TextBox>(main, "txtSaveFolder").Text = folder;
                // As the tests below show, save type 1 puts files into the style/ folders and 0
                // keeps host and path; link type 0 makes links relative and 2 makes them absolute.
                Ui.Field<ComboBox>(main, "cbSaveType").SelectedIndex = saveType;
                Ui.Field<ComboBox>(main, "cbLinkType").SelectedIndex = linkType;
                Ui.WhenShown(f => f is DownOption, option => Ui.Click(option, "btnOK"));

                Ui.Click(main, "btnDownload");

                // A finished download sets a status starting with 网页已保存, and the save folder
                // becomes the first root of the file tree, labelled with its folder name.
                Assert.StartsWith("网页已保存", Ui.Field<ToolStripStatusLabel>(main, "lblStatus").Text);
                TreeView tree = Ui.Field<TreeView>(Ui.Field<ucFileExploer>(main, "ucFileExploer1"), "treeFileList");
                Assert.Equal(Path.GetFileName(folder), tree.Nodes[0].Text);
            }
            return folder;
        }

        private static string[] Files(string folder)
        {
            // Paths relative to the folder, sorted, so the tests compare whole sets in a fixed
            // order.
            return Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Select(f => f.Substring(folder.Length + 1)).OrderBy(f => f).ToArray();
        }

        [Fact]
        public void The_page_and_its_files_go_to_the_option_folders_and_the_links_point_at_them()
        {
            using (TestSite site = Shop())
            {
                string folder = Download(site, 1, 0);

                // Each kind of file gets its own folder under style/: bg.png stays under css/img
                // because main.css refers to it as img/bg.png, and print.css is saved because
                // main.css imports it.
                Assert.Equal(new[] { "index.html", "style/css/img/bg.png", "style/css/main.css", "style/css/print.css", "style/images/logo.png", "style/images/top.png", "style/js/app.js" }, Files(folder));
                // The base tag is dropped and every link, /top.png too, points at its saved copy.
                Assert.Equal("<html><head><link rel=\"stylesheet\" href=\"style/css/main.css\"><script src=\"style/js/app.js\"></script></head>"
                    + "<body><img src=\"style/images/logo.png\"><img src=\"style/images/top.png\"></body></html>", File.ReadAllText(Path.Combine(folder, "index.html")));
                // The stylesheet's text is kept as served; its relative paths still hold in the
                // new folder.
                Assert.Equal("@import url(\"print.css\");\nbody{background:url(img/bg.png)}", File.ReadAllText(Path.Combine(folder, "style/css/main.css")));
                Assert.Equal("BG", File.ReadAllText(Path.Combine(folder, "style/css/img/bg.png")));
            }
        }

        [Fact]
        public void With_absolute_links_nothing_is_downloaded_and_the_links_point_at_the_site()
        {
            using (TestSite site = Shop())
            {
                string folder = Download(site, 1, 2);

                // With absolute links only the page itself is saved.
                Assert.Equal(new[] { "index.html" }, Files(folder));
                string theme = site.Url + "shop/theme/";
                // Links are made absolute against the base href, and /top.png against the site
                // root.
                Assert.Equal("<html><head><link rel=\"stylesheet\" href=\"" + theme + "main.css\"><script src=\"" + theme + "app.js\"></script></head>"
                    + "<body><img src=\"" + theme + "logo.png\"><img src=\"" + site.Url + "top.png\"></body></html>", File.ReadAllText(Path.Combine(folder, "index.html")));
            }
        }

        [Fact]
        public void With_the_site_layout_the_files_keep_their_host_and_path()
        {
            using (TestSite site = Shop())
            {
                string folder = Download(site, 0, 0);

                // Each file keeps its host and path; the folder address /shop/ is saved as
                // index.html.
                Assert.Equal(new[] { "127.0.0.1/shop/index.html", "127.0.0.1/shop/theme/app.js", "127.0.0.1/shop/theme/img/bg.png", "127.0.0.1/shop/theme/logo.png",
                    "127.0.0.1/shop/theme/main.css", "127.0.0.1/shop/theme/print.css", "127.0.0.1/top.png" }, Files(folder));
                // In this layout the link to main.css is left as written.
                Assert.Contains("<link rel=\"stylesheet\" href=\"main.css\">", File.ReadAllText(Path.Combine(folder, "127.0.0.1/shop/index.html")));
            }
        }

        [Fact]
        public void Names_that_clash_are_numbered()
        {
            using (var site = new TestSite())
            {
                string dir = Ui.TempFolder() + "\\";
                var list = new Dictionary<string, string>();
                // Two names appear twice each from different folders, so the second of each must
                // be renamed.
                foreach (string href in new[] { "a/logo.png", "b/logo.png", "a/pic9.png", "b/pic9.png" })
                {
                    site.Add("/" + href, "image/png", href);
                    // false is the outlink choice; these hrefs are relative, so it does not stop
                    // them from being saved.
                    Assert.True(Comm.Download(site.Url + href, href, dir, "", ref list, SaveType.Custom, LinkType.Relative, false, FileType.Image));
                }
                // A clash adds 01 to a plain name, logo.png to logo01.png, while a name that
                // already ends in a number has it raised, pic9.png to pic10.png.
                Assert.Equal(new[] { "style/images/logo.png", "style/images/logo01.png", "style/images/pic9.png", "style/images/pic10.png" }, list.Values);
                Assert.Equal("b/pic9.png", File.ReadAllText(dir + "style/images/pic10.png"));

                site.Add("/page.html", "text/html; charset=utf-8", "<p>site</p>");
                // Strbasehref is static; it is emptied so nothing set earlier reaches these calls.
                Comm.Strbasehref = "";
                foreach (string text in new[] { "<p>one</p>", "<p>two</p>" })
                {
                    // DownFile writes this source, not the fetched <p>site</p>, as the file checks
                    // below show.
                    Comm.CurrentHtmlSource = text;
                    // name is passed by ref and reset to index.html on each pass; the second save,
                    // finding index.html taken, becomes index01.html.
                    string name = "index.html";
                    Assert.True(Comm.DownFile(site.Url + "page.html", dir, ref name, list, Encoding.UTF8, FileType.html, site.Url + "page.html", ref list, LinkType.Relative, SaveType.Custom));
                }
                Assert.Equal("<p>one</p>", File.ReadAllText(dir + "index.html"));
                Assert.Equal("<p>two</p>", File.ReadAllText(dir + "index01.html"));
            }
        }

        [Fact]
        public void A_link_written_as_an_absolute_address_is_downloaded_only_with_outlink()
        {
            using (var site = new TestSite().Add("/far.png", "image/png", "FAR"))
            {
                string dir = Ui.TempFolder() + "\\";
                string url = site.Url + "far.png";
                var list = new Dictionary<string, string>();

                // With outlink false an absolute address is skipped, yet the call returns true,
                // list stays empty and no style folder is made.
                Assert.True(Comm.Download(url, url, dir, "", ref list, SaveType.Custom, LinkType.Relative, false, FileType.Image));
                Assert.Empty(list);
                Assert.False(Directory.Exists(dir + "style"));

                // With outlink true the file is saved under style/images and recorded with the
                // full address as its key.
                Assert.True(Comm.Download(url, url, dir, "", ref list, SaveType.Custom, LinkType.Relative, true, FileType.Image));
                Assert.Equal("style/images/far.png", list[url]);
                Assert.Equal("FAR", File.ReadAllText(dir + "style/images/far.png"));
            }
        }

        [Fact]
        public void Only_quoted_or_bracketed_links_longer_than_four_characters_are_rewritten()
        {
            using (var site = new TestSite().Add("/page.html", "text/html; charset=utf-8", "<p>site</p>"))
            {
                string dir = Ui.TempFolder() + "\\";
                // list maps each href as written in the page to the path of its saved copy.
                var list = new Dictionary<string, string> { { "img/a.png", "style/images/a.png" }, { "a.js", "style/js/a.js" } };
                Comm.Strbasehref = "";
                // Five occurrences test the rule: the double-quoted, single-quoted and
                // url()-bracketed img/a.png are rewritten, the bare one is not, and the quoted
                // a.js is kept because it is only four characters long.
                Comm.CurrentHtmlSource = "<img src=\"img/a.png\"><img src='img/a.png'><i style=\"background:url(img/a.png)\"></i> img/a.png <script src=\"a.js\"></script>";
                string name = "out.html";

                Comm.DownFile(site.Url + "page.html", dir, ref name, list, Encoding.UTF8, FileType.html, site.Url + "page.html", ref list, LinkType.Relative, SaveType.Custom);

                Assert.Equal("<img src=\"style/images/a.png\"><img src='style/images/a.png'><i style=\"background:url(style/images/a.png)\"></i> img/a.png <script src=\"a.js\"></script>",
                    File.ReadAllText(dir + "out.html"));
            }
        }

        [Fact]
        public void A_stylesheet_without_a_name_becomes_index_css()
        {
            // The stylesheet's address ends in a slash, so it carries no file name.
            using (var site = new TestSite().Add("/css/", "text/css", "b{}"))
            {
                string dir = Ui.TempFolder() + "\\";
                var page = new Dictionary<string, string>();
                // An empty name goes in, and DownFile hands back index.css through ref.
                string name = "";

                // The seventh argument, css/, is the key under which the saved path is recorded in
                // page.
                Assert.True(Comm.DownFile(site.Url + "css/", dir, ref name, new Dictionary<string, string>(), Encoding.UTF8, FileType.Css, "css/", ref page, LinkType.Relative, SaveType.Custom));

                Assert.Equal("index.css", name);
                Assert.Equal("style/css/index.css", page["css/"]);
                Assert.Equal("b{}", File.ReadAllText(dir + "style/css/index.css"));
            }
        }

        [Fact]
        public void GetPageEncoding_reads_the_header_then_the_meta_tag_and_an_unknown_name_gives_gb2312()
        {
            using (var site = new TestSite())
            {
                site.Add("/header", "text/html; charset=utf-8", "<p/>")
                    .Add("/meta", "text/html", "<html>\n<meta charset=\"big5\">\n</html>")
                    .Add("/unknown", "text/html; charset=x-nothing", "<p/>");

                // The charset in the Content-Type header is used when present; /meta has none, so
                // the meta tag's big5 is used; x-nothing names no known encoding, so gb2312 is the
                // fallback.
                Assert.Equal("utf-8", Comm.GetPageEncoding(site.Url + "header").WebName);
                Assert.Equal("big5", Comm.GetPageEncoding(site.Url + "meta").WebName);
                Assert.Equal(Encoding.GetEncoding("gb2312").WebName, Comm.GetPageEncoding(site.Url + "unknown").WebName);
            }
        }

        [Fact]
        public void Comm_http_calls_follow_no_redirect_and_tell_sizes_and_presence()
        {
            using (var site = new TestSite())
            {
                site.Add("/moved", "text/html", "redirect:/target")
                    .Add("/target", "text/html; charset=utf-8", "TARGET")
                    .Add("/chunked", "text/plain", "chunked:no length");

                // HtmlofAgent returns an empty string for the redirect and never requests /target,
                // so the redirect is not followed.
                Assert.Equal("", Comm.HtmlofAgent(site.Url + "moved", Encoding.UTF8));
                Assert.DoesNotContain("/target", site.Requests);
                // GetFileSize gives -1 when the answer carries no length and 0 when the address is
                // missing.
                Assert.Equal(-1, Comm.GetFileSize(site.Url + "chunked"));
                Assert.Equal(0, Comm.GetFileSize(site.Url + "missing"));
                // UrlExistsUsingXmlHttp is true for the page that exists and false for the missing
                // one.
                Assert.True(Comm.UrlExistsUsingXmlHttp(site.Url + "target"));
                Assert.False(Comm.UrlExistsUsingXmlHttp(site.Url + "missing"));
            }
        }

        [Fact]
        public void Html_asks_the_helper_for_the_whole_address()
        {
            StandIn.Start();
            using (var site = new TestSite().Add("/page.php?a=1&b=2", "text/html; charset=utf-8", "WHOLE"))
            {
                // The whole address, query and & included, must reach the site in one request.
                Assert.Equal("WHOLE", Comm.Html(site.Url + "page.php?a=1&b=2", Encoding.UTF8));
                Assert.Equal(new[] { "/page.php?a=1&b=2" }, site.Requests);
            }
        }

        [Fact]
        public void StringDeCompress_unpacks_gzipped_utf16_text()
        {
            // Packs the text the way StringDeCompress is expected to unpack it: UTF-16 bytes,
            // gzipped, then Base64.
            var packed = new MemoryStream();
            // The GZipStream is disposed before packed.ToArray so its last block and footer are
            // written; ToArray still works on the closed MemoryStream.
            using (var gzip = new GZipStream(packed, CompressionMode.Compress))
            {
                byte[] text = Encoding.Unicode.GetBytes("<p>页面</p>");
                gzip.Write(text, 0, text.Length);
            }

            Assert.Equal("<p>页面</p>", Comm.StringDeCompress(System.Convert.ToBase64String(packed.ToArray())));
        }
    }
}
