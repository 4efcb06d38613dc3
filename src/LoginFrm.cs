/*
 * A Windows login dialog that sends the trimmed account email and authorization code, with a SHA1
 * machine code, to a web auth client whose endpoint comes from application settings, then branches
 * on the returned string. "expire" hides the form, offers to open a renewal page and exits the
 * process. "nouser" reports the missing account and restores the button. Any other result opens
 * FrameMain and hides this dialog. The button is disabled and relabelled while the call runs and
 * restored on each path that keeps the process running.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LordaTo;
using LordaTo.api.mou18.com;
using LordaTo.auth.mou18.com;
using Microsoft.Win32;
using Mou18.Core.Class;
using LordaTo.CommonApi.StyleGrab;

internal class LoginFrm : Form
{
    private LordaToAPI cssFetchApi;
    private dukeyauth authClient;
    private IContainer components;
    private Button okButton;
    private Label label1;
    private Label label2;
    private TextBox emailTxt;
    private GroupBox groupBox1;
    private Label label3;
    private TextBox signkeyTxt;
    private CheckBox chkAutoSave;
    private LinkLabel linkLabel3;
    private LinkLabel linkLabel2;
    private ComboBox cbServer;
    private Label label4;
    private LinkLabel linkLabel1;
    private Label label5;
    private TextBox txtMachinekey;
    private Label label6;

    public LoginFrm()
    {
        this.cssFetchApi = new LordaToAPI();
        this.InitializeComponent();
        this.authClient = new dukeyauth();
        // The endpoint must be assigned here, before okButton_Click calls AuthUser on this client.
        this.authClient.Url = LordaTo.Properties.Settings.Default.AuthUrl;
    }
    private void okButton_Click(object sender, EventArgs e)
    {
        string username = this.emailTxt.Text.Trim();
        string signkey = this.signkeyTxt.Text.Trim();
        bool isChecked = this.chkAutoSave.Checked;
        string tampername = "TAMPER_NAME_PLACEHOLDER";
        string clientid = "";

        this.okButton.Text = "正在登录...";
        this.okButton.Enabled = false;
        string macMachineCode = WMICardGrab.GetSHA1MachineCode();

        // Shows the computed machine code to the user before the server call.
        this.txtMachinekey.Text = macMachineCode;
        // Only "expire" and "nouser" are handled specially; any other reply, including an empty
        // one, takes the success branch.
        string str1 = authClient.AuthUser(username, macMachineCode, signkey, tampername, ref clientid, 280);

        if (str1 == "expire")
        {

            this.Hide();

            if (DialogResult.Yes == MessageBox.Show("你的产品已超过使用期,现在去续费吗", "温馨提示", MessageBoxButtons.YesNo))
            {
                System.Diagnostics.Process.Start("http://www.renewal-portal.example/xufee_" + username + "^" + macMachineCode + ".html");
            }

            // The process ends whether or not the renewal page was opened.
            Environment.Exit(0);

            return;

        }
        else if (str1 == "nouser")
        {
            MessageBox.Show("没有此账号!");
            this.okButton.Enabled = true;
            this.okButton.Text = "登录";
            return;
        }
        else
        {

            // On success the main window is shown and this form is hidden, not closed.
            FrameMain f = new FrameMain();
            f.Show();
        }

        this.okButton.Enabled = true;
        this.okButton.Text = "登录";
        this.Hide();

    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        ComponentResourceManager manager = new ComponentResourceManager(typeof(LoginFrm));
        this.okButton = new Button();
        this.label1 = new Label();
        this.label2 = new Label();
        this.emailTxt = new TextBox();
        this.groupBox1 = new GroupBox();
        this.txtMachinekey = new TextBox();
        this.linkLabel1 = new LinkLabel();
        this.chkAutoSave = new CheckBox();
        this.label5 = new Label();
        this.linkLabel3 = new LinkLabel();
        this.linkLabel2 = new LinkLabel();
        this.cbServer = new ComboBox();
        this.label4 = new Label();
        this.label3 = new Label();
        this.signkeyTxt = new TextBox();
        this.label6 = new Label();
        this.groupBox1.SuspendLayout();
        base.SuspendLayout();
        this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.okButton.DialogResult = DialogResult.Cancel;
        this.okButton.Location = new Point(0x69, 0xa3);
        this.okButton.Name = "okButton";
        this.okButton.Size = new Size(0x4b, 0x15);
        this.okButton.TabIndex = 0x18;
        this.okButton.Text = "登录(&O)";
        this.okButton.Click += new EventHandler(this.okButton_Click);
        this.label1.AutoSize = true;
        this.label1.ForeColor = SystemColors.ControlDarkDark;
        this.label1.Location = new Point(10, 0xe9);
        this.label1.Name = "label1";
        this.label1.Size = new Size(0x1a3, 12);
        this.label1.TabIndex = 0x19;
        this.label1.Text = "声明:本软件受版权法保护,任何个人非法使用、兜售、破解将保留追究的权利!";
        this.label2.AutoSize = true;
        this.label2.Location = new Point(0x22, 0x20);
        this.label2.Name = "label2";
        this.label2.Size = new Size(0x3b, 12);
        this.label2.TabIndex = 0x1a;
        this.label2.Text = "账号Email";
        this.emailTxt.Location = new Point(0x69, 0x17);
        this.emailTxt.Name = "emailTxt";
        this.emailTxt.Size = new Size(0x9d, 0x15);
        this.emailTxt.TabIndex = 0x1b;
        this.groupBox1.Controls.Add(this.txtMachinekey);
        this.groupBox1.Controls.Add(this.linkLabel1);
        this.groupBox1.Controls.Add(this.chkAutoSave);
        this.groupBox1.Controls.Add(this.label5);
        this.groupBox1.Controls.Add(this.linkLabel3);
        this.groupBox1.Controls.Add(this.linkLabel2);
        this.groupBox1.Controls.Add(this.cbServer);
        this.groupBox1.Controls.Add(this.label4);
        this.groupBox1.Controls.Add(this.label6);
        this.groupBox1.Controls.Add(this.label3);
        this.groupBox1.Controls.Add(this.label2);
        this.groupBox1.Controls.Add(this.okButton);
        this.groupBox1.Controls.Add(this.signkeyTxt);
        this.groupBox1.Controls.Add(this.emailTxt);
        this.groupBox1.Location = new Point(12, 11);
        this.groupBox1.Name = "groupBox1";
        this.groupBox1.Size = new Size(0x19b, 0xd8);
        this.groupBox1.TabIndex = 0x1c;
        this.groupBox1.TabStop = false;
        this.groupBox1.Text = "请登录";
        this.txtMachinekey.Location = new Point(0x69, 0x3a);
        this.txtMachinekey.Name = "txtMachinekey";
        this.txtMachinekey.Size = new Size(0xea, 0x15);
        this.txtMachinekey.TabIndex = 0x20;
        this.linkLabel1.AutoSize = true;
        this.linkLabel1.Location = new Point(0x159, 0xc0);
        this.linkLabel1.Name = "linkLabel1";
        this.linkLabel1.Size = new Size(0x35, 12);
        this.linkLabel1.TabIndex = 0x1d;
        this.linkLabel1.TabStop = true;
        this.linkLabel1.Text = "服务条款";
        this.chkAutoSave.AutoSize = true;
        this.chkAutoSave.Location = new Point(0xfb, 0x83);
        this.chkAutoSave.Name = "chkAutoSave";
        this.chkAutoSave.Size = new Size(0x48, 0x10);
        this.chkAutoSave.TabIndex = 0x1f;
        this.chkAutoSave.Text = "记住设置";
        this.chkAutoSave.UseVisualStyleBackColor = true;
        this.label5.AutoSize = true;
        this.label5.ForeColor = SystemColors.ControlDarkDark;
        this.label5.Location = new Point(0x34, 0xc0);
        this.label5.Name = "label5";
        this.label5.Size = new Size(0x11f, 12);
        this.label5.TabIndex = 0x19;
        this.label5.Text = "客服QQ:10000000 免费电话400-0000000  示例科技";
        this.linkLabel3.AutoSize = true;
        this.linkLabel3.Location = new Point(0x120, 0x5e);
        this.linkLabel3.Name = "linkLabel3";
        this.linkLabel3.Size = new Size(0x3b, 12);
        this.linkLabel3.TabIndex = 0x1d;
        this.linkLabel3.TabStop = true;
        this.linkLabel3.Text = "忘记密码?";
        this.linkLabel2.AutoSize = true;
        this.linkLabel2.Location = new Point(200, 0xa7);
        this.linkLabel2.Name = "linkLabel2";
        this.linkLabel2.Size = new Size(0x35, 12);
        this.linkLabel2.TabIndex = 0x1d;
        this.linkLabel2.TabStop = true;
        this.linkLabel2.Text = "立即注册";
        this.cbServer.DropDownStyle = ComboBoxStyle.DropDownList;
        this.cbServer.FormattingEnabled = true;
        this.cbServer.Items.AddRange(new object[] { "服务器一", "服务器二", "服务器三" });
        this.cbServer.Location = new Point(0x69, 0x7f);
        this.cbServer.Name = "cbServer";
        this.cbServer.Size = new Size(0x79, 20);
        this.cbServer.TabIndex = 30;
        this.label4.AutoSize = true;
        this.label4.Location = new Point(0x1c, 0x87);
        this.label4.Name = "label4";
        this.label4.Size = new Size(0x41, 12);
        this.label4.TabIndex = 0x1d;
        this.label4.Text = "选择服务器";
        this.label3.AutoSize = true;
        this.label3.Location = new Point(0x34, 0x5e);
        this.label3.Name = "label3";
        this.label3.Size = new Size(0x29, 12);
        this.label3.TabIndex = 0x1c;
        this.label3.Text = "授权码";
        this.signkeyTxt.Location = new Point(0x69, 0x5b);
        this.signkeyTxt.Name = "signkeyTxt";
        this.signkeyTxt.Size = new Size(0x9d, 0x15);
        this.signkeyTxt.TabIndex = 0x1b;
        this.label6.AutoSize = true;
        this.label6.Location = new Point(0x34, 0x3d);
        this.label6.Name = "label6";
        this.label6.Size = new Size(0x29, 12);
        this.label6.TabIndex = 0x1c;
        this.label6.Text = "机器码";
        base.AcceptButton = this.okButton;
        base.AutoScaleDimensions = new SizeF(6f, 12f);
        base.AutoScaleMode = AutoScaleMode.Font;
        base.ClientSize = new Size(0x1b2, 0xfe);
        base.Controls.Add(this.label1);
        base.Controls.Add(this.groupBox1);
        base.FormBorderStyle = FormBorderStyle.FixedSingle;
        base.Icon = (Icon) manager.GetObject("$this.Icon");
        base.MaximizeBox = false;
        base.MinimizeBox = false;
        base.Name = "LoginFrm";
        base.Padding = new Padding(9, 8, 9, 8);
        base.ShowInTaskbar = false;
        base.StartPosition = FormStartPosition.CenterScreen;
        this.Text = "登录窗口 - 星辰仿站高手";
        this.groupBox1.ResumeLayout(false);
        this.groupBox1.PerformLayout();
        base.ResumeLayout(false);
        base.PerformLayout();
    }
}
