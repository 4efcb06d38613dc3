/*
 * Runs a dialog for choosing output folder names and editing page HTML before download. On load it
 * fills the HTML box from the shared Comm.ContainerHtml. The browser button opens BrowserFrm and
 * reloads that shared value if BrowserFrm returns OK. OK writes folder paths into the static
 * AllConfig fields and the edited HTML back to Comm.ContainerHtml.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LordaTo.api;
using ComponentFactory.Krypton.Toolkit;
using LordaTo.UI;
namespace LordaTo
{
    /// <summary>
    /// 下载选项窗口
    /// </summary>
    public class DownOption : Form
    {
        private IContainer components;
        private GroupBox groupBox1;
        private KryptonTextBox txtContainerHtml;
        private KryptonButton btnOK;
        private KryptonButton btnCancel;
        private GroupBox groupBox2;
        private KryptonTextBox txtBasefolder;
        private Label label1;
        private KryptonTextBox txtCssFolder;
        private Label label2;
        private KryptonTextBox txtCssbgfolder;
        private Label label3;
        private KryptonTextBox txtImagefolder;
        private Label label5;
        private KryptonTextBox txtJsfolder;
        private Label label4;
        private KryptonTextBox txtHtmlbgfolder;
        private Label label7;
        private KryptonTextBox txtSwffolder;
        private Label label6;
        private Label label8;
        private KryptonButton btnBrowser;
        private Label label9;

        #region 构造函数

        public DownOption()
        {
            InitializeComponent();
        }

        #endregion

        #region 保存
        private void btnOK_Click(object sender, EventArgs e)
        {

            // All six paths are rebuilt only when the base folder is non-blank. Otherwise the
            // earlier AllConfig values stay.
            if (!string.IsNullOrEmpty(this.txtBasefolder.Text.Trim()))
            {
                // With the defaults "style", "images" and "img", this gives "style/images/img/".
                AllConfig.htmlbg_folder = this.txtBasefolder.Text.Trim() + "/" + this.txtImagefolder.Text.Trim() + "/" + this.txtHtmlbgfolder.Text.Trim() + "/";  //html背景图片目录
                AllConfig.cssbg_folder = this.txtBasefolder.Text.Trim() + "/" + this.txtCssFolder.Text.Trim() + "/" + this.txtCssbgfolder.Text.Trim() + "/";    //css背景图片目录
                AllConfig.css_folder = this.txtBasefolder.Text.Trim() + "/" + this.txtCssFolder.Text.Trim() + "/";                                             //css目录
                AllConfig.images_folder = this.txtBasefolder.Text.Trim() + "/" + this.txtImagefolder.Text.Trim() + "/";                                            //图片目录
                AllConfig.js_folder = this.txtBasefolder.Text.Trim() + "/" + this.txtJsfolder.Text.Trim() + "/";                                                   //js目录
                AllConfig.swf_folder = this.txtBasefolder.Text.Trim() + "/" + this.txtSwffolder.Text.Trim() + "/";                                                  //swf目录
            }

            // Blank or whitespace-only HTML leaves the shared value untouched. Otherwise the
            // trimmed text replaces it.
            if (!string.IsNullOrEmpty(this.txtContainerHtml.Text.Trim()))
            {
                Comm.ContainerHtml = this.txtContainerHtml.Text.Trim();
            }

            // btnOK has no DialogResult of its own, so this assignment is what reports OK to the
            // caller.
            this.DialogResult = DialogResult.OK;

        }

        #endregion

        private void DownOption_Load(object sender, EventArgs e)
        {
            // An unedited OK still writes this text back, trimmed.
            this.txtContainerHtml.Text = Comm.ContainerHtml;
        }

        private void btnBrowser_Click(object sender, EventArgs e)
        {
            using (BrowserFrm frm = new BrowserFrm())
            {
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    // Re-reads the shared value after BrowserFrm returns OK, so edits typed here
                    // before opening it are replaced.
                    this.txtContainerHtml.Text = Comm.ContainerHtml;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the default folder names. Cancel closes through its DialogResult and the form's
        /// CancelButton, while OK goes through btnOK_Click.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new GroupBox();
            this.label9 = new Label();
            this.txtContainerHtml = new KryptonTextBox();
            this.btnOK = new KryptonButton();
            this.btnCancel = new KryptonButton();
            this.groupBox2 = new GroupBox();
            this.label8 = new Label();
            this.txtHtmlbgfolder = new KryptonTextBox();
            this.label7 = new Label();
            this.txtCssbgfolder = new KryptonTextBox();
            this.label3 = new Label();
            this.txtSwffolder = new KryptonTextBox();
            this.label6 = new Label();
            this.txtImagefolder = new KryptonTextBox();
            this.label5 = new Label();
            this.txtJsfolder = new KryptonTextBox();
            this.label4 = new Label();
            this.txtCssFolder = new KryptonTextBox();
            this.label2 = new Label();
            this.txtBasefolder = new KryptonTextBox();
            this.label1 = new Label();
            this.btnBrowser = new KryptonButton();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label9);
            this.groupBox1.Controls.Add(this.txtContainerHtml);
            this.groupBox1.Location = new Point(12, 121);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(621, 117);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "页面HTML源码";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.ForeColor = SystemColors.ControlDark;
            this.label9.Location = new Point(102, 0);
            this.label9.Name = "label9";
            this.label9.Size = new Size(275, 12);
            this.label9.TabIndex = 2;
            this.label9.Text = "如果下载不正确,你可以在下方修改html源码后下载";
            // 
            // txtContainerHtml
            // 
            this.txtContainerHtml.Location = new Point(6, 21);
            this.txtContainerHtml.MaxLength = 927670000;
            this.txtContainerHtml.Multiline = true;
            this.txtContainerHtml.Name = "txtContainerHtml";
            this.txtContainerHtml.ScrollBars = ScrollBars.Both;
            this.txtContainerHtml.Size = new Size(609, 78);
            this.txtContainerHtml.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Location = new Point(391, 251);
            this.btnOK.Name = "btnOK";
            this.btnOK.TabIndex = 1;
            this.btnOK.Values.Text = "确 定";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(509, 251);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Values.Text = "关 闭";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label8);
            this.groupBox2.Controls.Add(this.txtHtmlbgfolder);
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Controls.Add(this.txtCssbgfolder);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.txtSwffolder);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.txtImagefolder);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.txtJsfolder);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.txtCssFolder);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.txtBasefolder);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Location = new Point(12, 12);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(621, 100);
            this.groupBox2.TabIndex = 3;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "输出目录";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.ForeColor = SystemColors.ControlDark;
            this.label8.Location = new Point(200, 27);
            this.label8.Name = "label8";
            this.label8.Size = new Size(215, 12);
            this.label8.TabIndex = 2;
            this.label8.Text = "提示:请填写单个英文字词,不要包含\"/\"";
            // 
            // txtHtmlbgfolder
            // 
            this.txtHtmlbgfolder.Location = new Point(471, 45);
            this.txtHtmlbgfolder.Name = "txtHtmlbgfolder";
            this.txtHtmlbgfolder.Size = new Size(96, 20);
            this.txtHtmlbgfolder.TabIndex = 1;
            this.txtHtmlbgfolder.Text = "img";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new Point(386, 53);
            this.label7.Name = "label7";
            this.label7.Size = new Size(83, 12);
            this.label7.TabIndex = 0;
            this.label7.Text = "网页背景图片:";
            // 
            // txtCssbgfolder
            // 
            this.txtCssbgfolder.Location = new Point(277, 47);
            this.txtCssbgfolder.Name = "txtCssbgfolder";
            this.txtCssbgfolder.Size = new Size(96, 20);
            this.txtCssbgfolder.TabIndex = 1;
            this.txtCssbgfolder.Text = "img";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(200, 53);
            this.label3.Name = "label3";
            this.label3.Size = new Size(77, 12);
            this.label3.TabIndex = 0;
            this.label3.Text = "css背景图片:";
            // 
            // txtSwffolder
            // 
            this.txtSwffolder.Location = new Point(471, 74);
            this.txtSwffolder.Name = "txtSwffolder";
            this.txtSwffolder.Size = new Size(96, 20);
            this.txtSwffolder.TabIndex = 1;
            this.txtSwffolder.Text = "swf";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new Point(416, 79);
            this.label6.Name = "label6";
            this.label6.Size = new Size(53, 12);
            this.label6.TabIndex = 0;
            this.label6.Text = "swf目录:";
            // 
            // txtImagefolder
            // 
            this.txtImagefolder.Location = new Point(277, 74);
            this.txtImagefolder.Name = "txtImagefolder";
            this.txtImagefolder.Size = new Size(96, 20);
            this.txtImagefolder.TabIndex = 1;
            this.txtImagefolder.Text = "images";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(194, 79);
            this.label5.Name = "label5";
            this.label5.Size = new Size(83, 12);
            this.label5.TabIndex = 0;
            this.label5.Text = "网页图片目录:";
            // 
            // txtJsfolder
            // 
            this.txtJsfolder.Location = new Point(81, 73);
            this.txtJsfolder.Name = "txtJsfolder";
            this.txtJsfolder.Size = new Size(96, 20);
            this.txtJsfolder.TabIndex = 1;
            this.txtJsfolder.Text = "js";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(17, 79);
            this.label4.Name = "label4";
            this.label4.Size = new Size(47, 12);
            this.label4.TabIndex = 0;
            this.label4.Text = "Js目录:";
            // 
            // txtCssFolder
            // 
            this.txtCssFolder.Location = new Point(81, 47);
            this.txtCssFolder.Name = "txtCssFolder";
            this.txtCssFolder.Size = new Size(96, 20);
            this.txtCssFolder.TabIndex = 1;
            this.txtCssFolder.Text = "css";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(17, 53);
            this.label2.Name = "label2";
            this.label2.Size = new Size(53, 12);
            this.label2.TabIndex = 0;
            this.label2.Text = "css目录:";
            // 
            // txtBasefolder
            // 
            this.txtBasefolder.Location = new Point(81, 21);
            this.txtBasefolder.Name = "txtBasefolder";
            this.txtBasefolder.Size = new Size(96, 20);
            this.txtBasefolder.TabIndex = 1;
            this.txtBasefolder.Text = "style";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(17, 27);
            this.label1.Name = "label1";
            this.label1.Size = new Size(59, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "素材目录:";
            // 
            // btnBrowser
            // 
            this.btnBrowser.AutoSize = true;
            this.btnBrowser.Location = new Point(18, 251);
            this.btnBrowser.Name = "btnBrowser";
            this.btnBrowser.Size = new Size(127, 25);
            this.btnBrowser.TabIndex = 1;
            this.btnBrowser.Values.Text = "显示/隐藏内置浏览器";
            this.btnBrowser.Click += new EventHandler(this.btnBrowser_Click);
            // 
            // DownOption
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(657, 287);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnBrowser);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "DownOption";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "下载选项";
            this.Load += new EventHandler(this.DownOption_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
