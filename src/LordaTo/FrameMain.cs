using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using HtmlAgilityPack;
using LordaTo.api;
using LordaTo.UI;

namespace LordaTo
{
    /// <summary>
    /// 主窗口: the file tree on the left, the tag palette on the right and the editor between them,
    /// under a bar with the page address, the save folder and the download choices.
    /// </summary>
    public class FrameMain : Form
    {
        private static readonly LinkType[] LinkTypes = { LinkType.Relative, LinkType.Root_relative, LinkType.Absolute };
        private static readonly Regex CssUrl = new Regex("url\\(\\s*['\"]?([^'\")]+?)['\"]?\\s*\\)", RegexOptions.IgnoreCase);
        private static readonly Regex CssImport = new Regex("@import\\s+(?:url\\()?\\s*['\"]?([^'\");\\s]+)", RegexOptions.IgnoreCase);

        private IContainer components;
        private Panel panelBar;
        private Label label1;
        private TextBox txtUrl;
        private Label label2;
        private TextBox txtSaveFolder;
        private Button btnOpenFolder;
        private Button btnSave;
        private Button btnBatDownload;
        private Button btnDownload;
        private ComboBox cbSaveType;
        private ComboBox cbLinkType;
        private CheckBox chkOutlink;
        private ucFileExploer ucFileExploer1;
        private ucTagExploer ucTagExploer1;
        private TextBox txtEditor;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel lblStatus;
        private FolderBrowserDialog folderBrowserDialog1;

        private string currentFile;
        private Encoding currentEncoding = Encoding.UTF8;

        public FrameMain()
        {
            InitializeComponent();
            this.txtUrl.Text = Comm.CurrentUrl;
            this.txtSaveFolder.Text = Comm.SaveFolder;
            this.cbSaveType.SelectedIndex = 1;
            this.cbLinkType.SelectedIndex = 0;
            MiddleModule.eventSend += new Send(MessagePort);
        }

        private void MessagePort(object SenderForm, object RequestObj)
        {
            FormInfo frm = RequestObj as FormInfo;
            if (frm != null)
            {
                switch (frm.frmname)
                {
                    case "loadfile":
                        this.currentFile = frm.para.ToString();
                        using (StreamReader reader = new StreamReader(this.currentFile, Encoding.UTF8, true))
                        {
                            this.txtEditor.Text = reader.ReadToEnd();
                            this.currentEncoding = reader.CurrentEncoding;
                        }
                        this.lblStatus.Text = this.currentFile;
                        break;
                    case "inserttag":
                        this.txtEditor.SelectedText = frm.para.ToString();
                        break;
                }
            }
        }

        private void txtUrl_TextChanged(object sender, EventArgs e)
        {
            Comm.CurrentUrl = this.txtUrl.Text.Trim();
        }

        private void txtSaveFolder_TextChanged(object sender, EventArgs e)
        {
            Comm.SaveFolder = this.txtSaveFolder.Text.Trim();
        }

        private void btnOpenFolder_Click(object sender, EventArgs e)
        {
            if (this.folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                MiddleModule.SendMessage(this, new FormInfo { frmname = "addfolder", para = this.folderBrowserDialog1.SelectedPath });
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            if (this.currentFile != null)
            {
                Comm.WriteFile(this.currentFile, this.txtEditor.Text, this.currentEncoding);
                this.lblStatus.Text = "已保存 " + this.currentFile;
            }
        }

        private void btnBatDownload_Click(object sender, EventArgs e)
        {
            new BatDownLoadFrm(Comm.CurrentUrl, Comm.SaveFolder).Show();
        }

        /// <summary>
        /// 下载当前网页: the page, after DownOption, with its images, scripts, Flash files,
        /// background images and stylesheets, into the save folder.
        /// </summary>
        private void btnDownload_Click(object sender, EventArgs e)
        {
            Comm.Refer = Comm.CurrentUrl;
            Encoding encoding = Comm.GetPageEncoding(Comm.CurrentUrl);
            Comm.ContainerHtml = Comm.Html(Comm.CurrentUrl, encoding);
            using (DownOption option = new DownOption())
            {
                if (option.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
            }
            Comm.CurrentHtmlSource = Comm.ContainerHtml;
            SaveType savetype = this.cbSaveType.SelectedIndex == 0 ? SaveType.Origin : SaveType.Custom;
            LinkType linktype = LinkTypes[this.cbLinkType.SelectedIndex];
            bool outlink = this.chkOutlink.Checked;
            string dir = Comm.SaveFolder.EndsWith("\\") ? Comm.SaveFolder : Comm.SaveFolder + "\\";

            HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
            doc.LoadHtml(Comm.CurrentHtmlSource);
            Uri pageUri = new Uri(Comm.CurrentUrl);
            HtmlNode baseNode = doc.DocumentNode.SelectSingleNode("//base[@href]");
            Comm.Strbasehref = Regex.Match(Comm.CurrentHtmlSource, "<base\\s[^>]*>", RegexOptions.IgnoreCase).Value;
            Uri baseUri = baseNode == null ? pageUri : new Uri(pageUri, baseNode.GetAttributeValue("href", ""));

            Dictionary<string, string> replacelist = new Dictionary<string, string>();
            DownloadLinks(baseUri, Values(doc, "//img", "src"), dir, ref replacelist, savetype, linktype, outlink, FileType.Image);
            DownloadLinks(baseUri, Values(doc, "//script", "src"), dir, ref replacelist, savetype, linktype, outlink, FileType.Js);
            List<string> swf = Values(doc, "//embed", "src");
            swf.AddRange(Values(doc, "//object", "data"));
            swf.AddRange(Values(doc, "//object/param[@name='movie']", "value"));
            DownloadLinks(baseUri, swf.FindAll(s => s.ToLower().EndsWith(".swf")), dir, ref replacelist, savetype, linktype, outlink, FileType.Swf);
            List<string> styles = Values(doc, "//*", "style");
            styles.AddRange(Values(doc, "//style", null));
            List<string> backgrounds = Values(doc, "//*", "background");
            backgrounds.AddRange(Matches(CssUrl, string.Join("\n", styles)));
            DownloadLinks(baseUri, backgrounds, dir, ref replacelist, savetype, linktype, outlink, FileType.BackGroundImg);

            foreach (HtmlNode link in Nodes(doc, "//link"))
            {
                string href = link.GetAttributeValue("href", "");
                if (link.GetAttributeValue("rel", "").ToLower() != "stylesheet" || href == "")
                {
                    continue;
                }
                Uri cssUri = new Uri(baseUri, href);
                string css = Comm.Html(cssUri.ToString(), encoding);
                Dictionary<string, string> cssReplacelist = new Dictionary<string, string>();
                List<string> imports = Matches(CssImport, css);
                DownloadLinks(cssUri, Matches(CssUrl, css).FindAll(u => !imports.Contains(u)), dir, ref cssReplacelist, savetype, linktype, outlink, FileType.CssBackGroundImg);
                foreach (string import in imports)
                {
                    string importName = "";
                    Comm.DownFile(new Uri(cssUri, import).ToString(), dir, ref importName, cssReplacelist, encoding, FileType.ImportCss, import, ref cssReplacelist, linktype, savetype);
                }
                string cssName = "";
                Comm.DownFile(cssUri.ToString(), dir, ref cssName, cssReplacelist, encoding, FileType.Css, href, ref replacelist, linktype, savetype);
            }

            // The page itself is always written; the link type rules only the files it uses.
            string pageName = Path.GetFileName(pageUri.AbsolutePath) == "" ? "index.html" : "";
            if (Comm.DownFile(Comm.CurrentUrl, dir, ref pageName, replacelist, encoding, FileType.html, Comm.CurrentUrl, ref replacelist, LinkType.Relative, savetype))
            {
                this.lblStatus.Text = "网页已保存: " + pageName + " (" + replacelist.Count + " 个链接) 到 " + Comm.SaveFolder;
            }
            else
            {
                this.lblStatus.Text = "网页保存失败: " + Comm.CurrentUrl;
            }
            MiddleModule.SendMessage(this, new FormInfo { frmname = "addfolder", para = Comm.SaveFolder });
        }

        private static void DownloadLinks(Uri baseUri, List<string> hrefs, string dir, ref Dictionary<string, string> replacelist, SaveType savetype, LinkType linktype, bool outlink, FileType filetype)
        {
            foreach (string href in hrefs)
            {
                Comm.Download(new Uri(baseUri, href).ToString(), href, dir, "", ref replacelist, savetype, linktype, outlink, filetype);
            }
        }

        private static IEnumerable<HtmlNode> Nodes(HtmlAgilityPack.HtmlDocument doc, string xpath)
        {
            return doc.DocumentNode.SelectNodes(xpath) ?? (IEnumerable<HtmlNode>)new HtmlNode[0];
        }

        /// <summary>The attribute's values, or the inner text when name is null; blanks left out.</summary>
        private static List<string> Values(HtmlAgilityPack.HtmlDocument doc, string xpath, string name)
        {
            List<string> values = new List<string>();
            foreach (HtmlNode node in Nodes(doc, xpath))
            {
                string value = name == null ? node.InnerText : node.GetAttributeValue(name, "");
                if (value.Trim() != "" && !values.Contains(value))
                {
                    values.Add(value);
                }
            }
            return values;
        }

        private static List<string> Matches(Regex regex, string text)
        {
            List<string> values = new List<string>();
            foreach (Match match in regex.Matches(text))
            {
                if (!values.Contains(match.Groups[1].Value))
                {
                    values.Add(match.Groups[1].Value);
                }
            }
            return values;
        }

        private void FrameMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            Comm.SaveConfig();
            Application.Exit();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                MiddleModule.eventSend -= new Send(MessagePort);
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.panelBar = new Panel();
            this.label1 = new Label();
            this.txtUrl = new TextBox();
            this.label2 = new Label();
            this.txtSaveFolder = new TextBox();
            this.btnOpenFolder = new Button();
            this.btnSave = new Button();
            this.btnBatDownload = new Button();
            this.btnDownload = new Button();
            this.cbSaveType = new ComboBox();
            this.cbLinkType = new ComboBox();
            this.chkOutlink = new CheckBox();
            this.ucFileExploer1 = new ucFileExploer();
            this.ucTagExploer1 = new ucTagExploer();
            this.txtEditor = new TextBox();
            this.statusStrip1 = new StatusStrip();
            this.lblStatus = new ToolStripStatusLabel();
            this.folderBrowserDialog1 = new FolderBrowserDialog();
            this.panelBar.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBar
            // 
            this.panelBar.Controls.Add(this.label1);
            this.panelBar.Controls.Add(this.txtUrl);
            this.panelBar.Controls.Add(this.label2);
            this.panelBar.Controls.Add(this.txtSaveFolder);
            this.panelBar.Controls.Add(this.btnOpenFolder);
            this.panelBar.Controls.Add(this.btnSave);
            this.panelBar.Controls.Add(this.btnBatDownload);
            this.panelBar.Controls.Add(this.btnDownload);
            this.panelBar.Controls.Add(this.cbSaveType);
            this.panelBar.Controls.Add(this.cbLinkType);
            this.panelBar.Controls.Add(this.chkOutlink);
            this.panelBar.Dock = DockStyle.Top;
            this.panelBar.Name = "panelBar";
            this.panelBar.Size = new Size(1000, 62);
            this.panelBar.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(8, 10);
            this.label1.Name = "label1";
            this.label1.Text = "网址:";
            // 
            // txtUrl
            // 
            this.txtUrl.Location = new Point(50, 6);
            this.txtUrl.Name = "txtUrl";
            this.txtUrl.Size = new Size(480, 21);
            this.txtUrl.TabIndex = 1;
            this.txtUrl.TextChanged += new EventHandler(this.txtUrl_TextChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(545, 10);
            this.label2.Name = "label2";
            this.label2.Text = "保存到:";
            // 
            // txtSaveFolder
            // 
            this.txtSaveFolder.Location = new Point(600, 6);
            this.txtSaveFolder.Name = "txtSaveFolder";
            this.txtSaveFolder.Size = new Size(380, 21);
            this.txtSaveFolder.TabIndex = 2;
            this.txtSaveFolder.TextChanged += new EventHandler(this.txtSaveFolder_TextChanged);
            // 
            // btnOpenFolder
            // 
            this.btnOpenFolder.Location = new Point(8, 33);
            this.btnOpenFolder.Name = "btnOpenFolder";
            this.btnOpenFolder.Size = new Size(80, 24);
            this.btnOpenFolder.TabIndex = 3;
            this.btnOpenFolder.Text = "打开文件夹";
            this.btnOpenFolder.Click += new EventHandler(this.btnOpenFolder_Click);
            // 
            // btnSave
            // 
            this.btnSave.Location = new Point(94, 33);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new Size(60, 24);
            this.btnSave.TabIndex = 4;
            this.btnSave.Text = "保存";
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            // 
            // btnBatDownload
            // 
            this.btnBatDownload.Location = new Point(160, 33);
            this.btnBatDownload.Name = "btnBatDownload";
            this.btnBatDownload.Size = new Size(80, 24);
            this.btnBatDownload.TabIndex = 5;
            this.btnBatDownload.Text = "批量下载";
            this.btnBatDownload.Click += new EventHandler(this.btnBatDownload_Click);
            // 
            // btnDownload
            // 
            this.btnDownload.Location = new Point(246, 33);
            this.btnDownload.Name = "btnDownload";
            this.btnDownload.Size = new Size(80, 24);
            this.btnDownload.TabIndex = 6;
            this.btnDownload.Text = "下载网页";
            this.btnDownload.Click += new EventHandler(this.btnDownload_Click);
            // 
            // cbSaveType
            // 
            this.cbSaveType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbSaveType.Items.AddRange(new object[] { "原站目录结构", "下载选项目录" });
            this.cbSaveType.Location = new Point(340, 35);
            this.cbSaveType.Name = "cbSaveType";
            this.cbSaveType.Size = new Size(110, 20);
            this.cbSaveType.TabIndex = 7;
            // 
            // cbLinkType
            // 
            this.cbLinkType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbLinkType.Items.AddRange(new object[] { "相对路径", "根相对路径", "绝对路径" });
            this.cbLinkType.Location = new Point(456, 35);
            this.cbLinkType.Name = "cbLinkType";
            this.cbLinkType.Size = new Size(100, 20);
            this.cbLinkType.TabIndex = 8;
            // 
            // chkOutlink
            // 
            this.chkOutlink.AutoSize = true;
            this.chkOutlink.Location = new Point(566, 37);
            this.chkOutlink.Name = "chkOutlink";
            this.chkOutlink.TabIndex = 9;
            this.chkOutlink.Text = "下载绝对地址的链接";
            // 
            // ucFileExploer1
            // 
            this.ucFileExploer1.Dock = DockStyle.Left;
            this.ucFileExploer1.Name = "ucFileExploer1";
            this.ucFileExploer1.Size = new Size(230, 600);
            this.ucFileExploer1.TabIndex = 10;
            // 
            // ucTagExploer1
            // 
            this.ucTagExploer1.Dock = DockStyle.Right;
            this.ucTagExploer1.Name = "ucTagExploer1";
            this.ucTagExploer1.Size = new Size(230, 600);
            this.ucTagExploer1.TabIndex = 11;
            // 
            // txtEditor
            // 
            this.txtEditor.Dock = DockStyle.Fill;
            this.txtEditor.Font = new Font("Courier New", 10F);
            this.txtEditor.MaxLength = 0;
            this.txtEditor.Multiline = true;
            this.txtEditor.Name = "txtEditor";
            this.txtEditor.ScrollBars = ScrollBars.Both;
            this.txtEditor.TabIndex = 12;
            this.txtEditor.WordWrap = false;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new ToolStripItem[] { this.lblStatus });
            this.statusStrip1.Name = "statusStrip1";
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Text = "就绪";
            // 
            // FrameMain
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1000, 640);
            this.Controls.Add(this.txtEditor);
            this.Controls.Add(this.ucFileExploer1);
            this.Controls.Add(this.ucTagExploer1);
            this.Controls.Add(this.panelBar);
            this.Controls.Add(this.statusStrip1);
            this.Name = "FrameMain";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "模板编辑器";
            this.FormClosed += new FormClosedEventHandler(this.FrameMain_FormClosed);
            this.panelBar.ResumeLayout(false);
            this.panelBar.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
