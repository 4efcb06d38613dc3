/*
 * Drives the program's forms in-process and checks what their actions leave in files, on the
 * clipboard, in the file tree and in shared static settings. ShowFolder is the common fixture: it
 * writes page.html into a fresh temporary folder, passes that folder through MiddleModule as an
 * "addfolder" message and selects the file's node, so the explorer menu tests act on that one
 * file. The batch download tests point BatDownLoadFrm at a local TestSite or at a listener that
 * never answers. The DownOption test changes AllConfig's static folders and puts them back in
 * finally, so later tests start from the same values.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using LordaTo.api;
using LordaTo.api.mou18.com;
using LordaTo.UI;
using Xunit;

namespace LordaTo.Tests
{
    /// <summary>The main window and what it joins: the file tree, the tag palette, the editor.</summary>
    public class FrameMainTests
    {
        /// <summary>
        /// Finds a direct child of the tree's first root node by its label; Single throws when no
        /// child or more than one has that text, so a missing or doubled file name fails the test
        /// here rather than later.
        /// </summary>
        private static TreeNode Node(TreeView tree, string text)
        {
            return tree.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == text);
        }

        /// <summary>A main window showing a temporary folder that holds page.html.</summary>
        private static FrameMain ShowFolder(out string page, out ucFileExploer explorer, out TreeView tree)
        {
            string folder = Ui.TempFolder();
            page = Path.Combine(folder, "page.html");
            // The page is "<p></p>" so the editor test can put a tag between the two tags at index
            // 3 and compare the whole text afterwards.
            File.WriteAllText(page, "<p></p>");
            var main = new FrameMain();
            main.Show();
            // The tree is filled in answer to this "addfolder" message, with the folder as its
            // parameter; Node below then expects page.html among the first root's children.
            MiddleModule.SendMessage(null, new FormInfo { frmname = "addfolder", para = folder });
            explorer = Ui.Field<ucFileExploer>(main, "ucFileExploer1");
            tree = Ui.Field<TreeView>(explorer, "treeFileList");
            // The explorer's menu actions work on the selected node, so each test built on this
            // fixture acts on page.html unless it selects another node.
            tree.SelectedNode = Node(tree, "page.html");
            return main;
        }

        [Fact]
        public void Editor_opens_a_file_from_the_tree_inserts_a_tag_and_saves()
        {
            string page;
            ucFileExploer explorer;
            TreeView tree;
            using (FrameMain main = ShowFolder(out page, out explorer, out tree))
            {
                Ui.Menu(explorer, "打开文件ToolStripMenuItem");
                TextBox editor = Ui.Field<TextBox>(main, "txtEditor");
                // Opening from the tree loads the file's text unchanged into the editor.
                Assert.Equal("<p></p>", editor.Text);

                // Caret at 3, right after "<p>" and before "</p>", with nothing selected, so the
                // tag goes there: "<p>" + tag + "</p>" is what the next assertion expects.
                editor.Select(3, 0);
                // Single fails when the tag explorer holds no header group with this heading among
                // its direct children, or more than one.
                KryptonHeaderGroup group = Ui.Field<ucTagExploer>(main, "ucTagExploer1").Controls.OfType<KryptonHeaderGroup>()
                    .Single(g => g.ValuesPrimary.Heading == "全局标签");
                Ui.Press(group);
                // First takes the first button in the group's panel with this caption; its click
                // is what puts {dede:global.cfg_webname/} at the caret.
                group.Panel.Controls.OfType<KryptonButton>().First(b => b.Text == "网站名称").PerformClick();
                Assert.Equal("<p>{dede:global.cfg_webname/}</p>", editor.Text);

                Ui.Click(main, "btnSave");
                // Saving writes the editor's text back to the file the tree opened, with nothing
                // added or changed.
                Assert.Equal(editor.Text, File.ReadAllText(page));
            }
        }

        [Fact]
        public void Copy_and_cut_put_the_file_on_the_clipboard_to_copy_or_to_move()
        {
            string page;
            ucFileExploer explorer;
            TreeView tree;
            using (ShowFolder(out page, out explorer, out tree))
            {
                // Each menu item is paired with the drop effect it must record: copy with
                // DragDropEffects.Copy (1) and cut with DragDropEffects.Move (2).
                foreach (var menu in new Dictionary<string, DragDropEffects> { { "复制CopyToolStripMenuItem", DragDropEffects.Copy }, { "剪切CutToolStripMenuItem", DragDropEffects.Move } })
                {
                    // Clearing first keeps a file list left by the previous pass from satisfying
                    // the checks of this one.
                    Clipboard.Clear();
                    Ui.Menu(explorer, menu.Key);

                    // The file drop list must hold exactly one entry, the full path of page.html.
                    Assert.Equal(new[] { page }, Clipboard.GetFileDropList().Cast<string>());
                    // Preferred DropEffect is the shell's clipboard format that tells a paste
                    // whether to copy or move; its first four bytes hold that effect as an
                    // integer, so after cut they read as 2 and after copy as 1.
                    var effect = (MemoryStream)Clipboard.GetData("Preferred DropEffect");
                    Assert.Equal((int)menu.Value, BitConverter.ToInt32(effect.ToArray(), 0));
                }
            }
        }

        [Fact]
        public void Rename_renames_the_file_to_the_edited_label()
        {
            string page;
            ucFileExploer explorer;
            TreeView tree;
            using (ShowFolder(out page, out explorer, out tree))
            {
                TreeNode node = tree.SelectedNode;
                Ui.Menu(explorer, "重命名RenameToolStripMenuItem");
                // The rename item must put the selected node into label editing.
                Assert.True(node.IsEditing);
                // The label edit box is expected as the tree's only TextBox child; its text
                // becomes the new label when the edit ends.
                tree.Controls.OfType<TextBox>().Single().Text = "renamed.html";
                // EndEdit(false) commits the edit instead of cancelling it.
                node.EndEdit(false);
                // Pending window messages are run here, so the work done in answer to the finished
                // edit has happened before the file checks.
                Application.DoEvents();

                string renamed = Path.Combine(Path.GetDirectoryName(page), "renamed.html");
                Assert.False(File.Exists(page));
                Assert.Equal("<p></p>", File.ReadAllText(renamed));
                // The node's Tag holds the file's full path and must follow the rename.
                Assert.Equal(renamed, node.Tag);
            }
        }

        [Fact]
        public void Delete_asks_then_deletes_the_file_and_its_node()
        {
            string page;
            ucFileExploer explorer;
            TreeView tree;
            using (ShowFolder(out page, out explorer, out tree))
            {
                TreeNode node = tree.SelectedNode;
                // The first answer is No: the question must name page.html and the file must stay
                // on disk.
                Func<string> asked = Ui.AnswerMessageBox("No");
                Ui.Menu(explorer, "删除文件ToolStripMenuItem");
                Assert.Contains("page.html", asked());
                Assert.True(File.Exists(page));

                // With Yes the same menu item deletes the file and removes its node.
                Ui.AnswerMessageBox("Yes");
                Ui.Menu(explorer, "删除文件ToolStripMenuItem");
                Assert.False(File.Exists(page));
                // A node that has been removed from its tree has a null TreeView.
                Assert.Null(node.TreeView);
            }
        }

        [Fact]
        public void A_node_without_a_tag_is_left_alone()
        {
            string page;
            ucFileExploer explorer;
            TreeView tree;
            using (ShowFolder(out page, out explorer, out tree))
            {
                // The root node stands for the folder and carries no Tag, which is the case under
                // test.
                TreeNode root = tree.Nodes[0];
                tree.SelectedNode = root;
                // Known clipboard text shows whether the copy item wrote anything.
                Clipboard.SetText("before");
                Ui.Menu(explorer, "复制CopyToolStripMenuItem");
                Ui.Menu(explorer, "重命名RenameToolStripMenuItem");
                Ui.Menu(explorer, "删除文件ToolStripMenuItem");

                // None of the three items may act: the clipboard is unchanged, no label edit
                // starts, the root stays in the tree and the file stays on disk.
                Assert.Equal("before", Clipboard.GetText());
                Assert.False(root.IsEditing);
                Assert.Same(tree, root.TreeView);
                Assert.True(File.Exists(page));
            }
        }

        [Fact]
        public void Batch_download_lists_the_sub_pages_filters_them_and_downloads_the_site()
        {
            using (var site = new TestSite())
            {
                // Paths in mixed case, a stylesheet that only its query finds, two that import each other.
                string page = "<html><head><link rel=\"stylesheet\" href=\"Css/Site.css?v=2\"><script src=\"js/app.js\"></script></head><body>"
                    + "<img src=\"Images/Logo.png\"><a href=\"News/A.html\">a</a> <a href=\"News/b.html\">b</a> <a href=\"list.php?id=1\">l</a>"
                    + "<a href=\"Css/Site.css\">c</a><a href=\"js/app.js\">j</a><a href=\"Images/Logo.png\">i</a>"
                    + "<a href=\"javascript:void(0)\">x</a><a href=\"mailto:me@example.com\">m</a></body></html>";
                // bg.png sits under Css/img and is reached only through the url() inside Site.css,
                // relative to that stylesheet's folder; the test can only finish if the import
                // loop between Site.css and more.css comes to an end.
                site.Add("/index.html", "text/html; charset=utf-8", page)
                    .Add("/News/A.html", "text/html; charset=utf-8", "<html>A</html>")
                    .Add("/News/b.html", "text/html; charset=utf-8", "<html>B</html>")
                    .Add("/list.php", "text/html; charset=utf-8", "<html>L</html>")
                    .Add("/Css/Site.css?v=2", "text/css", "@import url(more.css);body{background:url(img/bg.png)}")
                    .Add("/Css/more.css", "text/css", "@import url(Site.css?v=2);")
                    .Add("/Css/img/bg.png", "image/png", "BG")
                    .Add("/js/app.js", "text/javascript", "var a;")
                    .Add("/Images/Logo.png", "image/png", "LOGO");
                string folder = Ui.TempFolder();
                Comm.api = new LordaToAPI();
                using (var batch = new BatDownLoadFrm(site.Url + "index.html", folder))
                {
                    batch.Show();
                    ListView list = Ui.Field<ListView>(batch, "listHtmlFile");
                    // Column 1 of each row holds the page's address; the checks compare that
                    // column in display order.
                    Func<string[]> listed = () => list.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text).ToArray();

                    Ui.Click(batch, "btnFetchPage");
                    Ui.Join(batch, "fetchThread");
                    // Only the three page links are listed, in page order, with list.php keeping
                    // its ?id=1 query; the links to the stylesheet, script and image and the
                    // javascript: and mailto: links are not listed.
                    string[] all = { site.Url + "News/A.html", site.Url + "News/b.html", site.Url + "list.php?id=1" };
                    Assert.Equal(all, listed());

                    ContextMenuStrip menu = Ui.Field<ContextMenuStrip>(batch, "contextMenuStrip1");
                    // With two rows selected the first two menu items must be disabled, and with
                    // one they are enabled, so they act on a single page; each Show is closed at
                    // once and Enabled is checked after the menu has opened with that selection.
                    list.Items[0].Selected = list.Items[1].Selected = true;
                    menu.Show(list, System.Drawing.Point.Empty);
                    menu.Close();
                    Assert.False(menu.Items[0].Enabled || menu.Items[1].Enabled);
                    list.Items[1].Selected = false;
                    menu.Show(list, System.Drawing.Point.Empty);
                    menu.Close();
                    Assert.True(menu.Items[0].Enabled && menu.Items[1].Enabled);

                    // The keys are split on |: list removes list.php?id=1, and nothing matches no
                    // address, so A.html and b.html remain.
                    Ui.Field<TextBox>(batch, "txtSpecialKeys").Text = "list|nothing";
                    Ui.Click(batch, "btnSpecialKeys");
                    Assert.Equal(all.Take(2), listed());
                    // Both remaining addresses contain News/, which matches news/ although the
                    // case differs, and only the first of them, A.html, is kept.
                    Ui.Field<TextBox>(batch, "txtSame").Text = "news/";
                    Ui.Click(batch, "btnSame");
                    Assert.Equal(all.Take(1), listed());
                    // btnReBack brings back all three fetched addresses, undoing both filters.
                    Ui.Click(batch, "btnReBack");
                    Assert.Equal(all, listed());

                    // The download starts from the restored list of three addresses.
                    Ui.Click(batch, "btnALLDownload");
                    Ui.Join(batch, "downloadThread");
                }
                // Files go under a folder named after the host; the expected list, sorted
                // ordinally so upper case comes first, leaves out the index##.html names that
                // list.php?id=1 is saved under and holds Site.css without its query, more.css
                // reached only by @import, and bg.png under Css/img.
                string host = Path.Combine(folder, "127.0.0.1");
                // The names keep the site's case; MONO_IOMAP lets the reads below ignore it.
                Assert.Equal(new[] { "Css/Site.css", "Css/img/bg.png", "Css/more.css", "Images/Logo.png", "News/A.html", "News/b.html", "index.html", "js/app.js" },
                    Directory.GetFiles(host, "*", SearchOption.AllDirectories).Select(f => f.Substring(host.Length + 1))
                        .Where(f => !Regex.IsMatch(f, "^index[0-9]{2}\\.html$")).OrderBy(f => f, StringComparer.Ordinal));
                // The start page is saved exactly as served, its links not rewritten.
                Assert.Equal(page, File.ReadAllText(Path.Combine(host, "index.html")));
                Assert.Equal("<html>A</html>", File.ReadAllText(Path.Combine(host, "News", "A.html")));
                Assert.Equal("<html>B</html>", File.ReadAllText(Path.Combine(host, "News", "b.html")));
                // list.php?id=1 has no plain file name, so it is saved under one of the numbered
                // index names and the test looks for its content among them.
                Assert.Contains("<html>L</html>", Directory.GetFiles(host, "index??.html").Select(File.ReadAllText));
                // Stylesheets keep their text as served, @import and url() included.
                Assert.Equal("@import url(more.css);body{background:url(img/bg.png)}", File.ReadAllText(Path.Combine(host, "Css", "Site.css")));
                Assert.Equal("BG", File.ReadAllText(Path.Combine(host, "Css", "img", "bg.png")));
                Assert.Equal("var a;", File.ReadAllText(Path.Combine(host, "js", "app.js")));
                Assert.Equal("LOGO", File.ReadAllText(Path.Combine(host, "Images", "Logo.png")));
            }
        }

        [Fact]
        public void Stop_ends_a_paused_batch_download()
        {
            // Port 0 lets the system pick a free port; the start address is built from the one it
            // chose.
            var server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            Comm.api = new LordaToAPI();
            using (var batch = new BatDownLoadFrm("http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port + "/", Ui.TempFolder()))
            {
                batch.Show();
                Ui.Click(batch, "btnALLDownload");
                Thread worker = Ui.Field<Thread>(batch, "downloadThread");
                // The page never comes: the worker waits for it while it is paused and stopped.
                using (server.AcceptTcpClient())
                {
                    // Pause and stop are pressed while the worker waits on a connection that is
                    // accepted but never answered; the listener is stopped and the accepted
                    // connection is closed when the using block ends.
                    Ui.Click(batch, "btnPause");
                    Ui.Click(batch, "btnStop");
                    server.Stop();
                }
                // Join gives the worker 20 seconds to end; on a timeout the message shows the
                // thread's state.
                Assert.True(worker.Join(TimeSpan.FromSeconds(20)), "The stopped worker is " + worker.ThreadState);
            }
        }

        [Fact]
        public void DownOption_builds_the_folders_and_keeps_the_edited_html()
        {
            // AllConfig's six folder settings are static and shared, so they are saved here and
            // restored in finally.
            string[] before = { AllConfig.htmlbg_folder, AllConfig.cssbg_folder, AllConfig.css_folder, AllConfig.images_folder, AllConfig.js_folder, AllConfig.swf_folder };
            Func<string[]> folders = () => new[] { AllConfig.htmlbg_folder, AllConfig.cssbg_folder, AllConfig.css_folder, AllConfig.images_folder, AllConfig.js_folder, AllConfig.swf_folder };
            try
            {
                // The dialog shows Comm.ContainerHtml in its HTML box when it opens.
                Comm.ContainerHtml = "<p>page</p>";
                using (var option = new DownOption())
                {
                    option.Show();
                    KryptonTextBox html = Ui.Field<KryptonTextBox>(option, "txtContainerHtml");
                    Assert.Equal("<p>page</p>", html.Text);
                    // A blank base folder and an HTML box holding only spaces must change nothing
                    // when OK is pressed: neither the folders nor ContainerHtml.
                    Ui.Field<KryptonTextBox>(option, "txtBasefolder").Text = " ";
                    html.Text = "  ";
                    Ui.Click(option, "btnOK");
                    Assert.Equal(before, folders());
                    Assert.Equal("<p>page</p>", Comm.ContainerHtml);

                    // With base assets and CSS folder styles each folder becomes base/sub/: CSS
                    // goes to assets/styles/, CSS backgrounds to assets/styles/img/, HTML
                    // backgrounds to assets/images/img/, and images, js and swf keep their own
                    // names under assets/.
                    Ui.Field<KryptonTextBox>(option, "txtBasefolder").Text = "assets";
                    Ui.Field<KryptonTextBox>(option, "txtCssFolder").Text = "styles";
                    // Spaces around the edited HTML are trimmed before it is kept in
                    // ContainerHtml.
                    html.Text = " <p>edited</p> ";
                    Ui.Click(option, "btnOK");
                    Assert.Equal(DialogResult.OK, option.DialogResult);
                }
                Assert.Equal(new[] { "assets/images/img/", "assets/styles/img/", "assets/styles/", "assets/images/", "assets/js/", "assets/swf/" }, folders());
                Assert.Equal("<p>edited</p>", Comm.ContainerHtml);
            }
            finally
            {
                AllConfig.htmlbg_folder = before[0];
                AllConfig.cssbg_folder = before[1];
                AllConfig.css_folder = before[2];
                AllConfig.images_folder = before[3];
                AllConfig.js_folder = before[4];
                AllConfig.swf_folder = before[5];
            }
        }

        [Fact]
        public void Browser_go_without_an_address_tells_why()
        {
            using (var browser = new BrowserFrm())
            {
                browser.Show();
                Func<string> shown = Ui.AnswerMessageBox("OK");

                Ui.Click(browser, "btnGO");

                // With the address box left empty, Go must show a message that has some text.
                Assert.False(string.IsNullOrEmpty(shown()));
            }
        }
    }
}
