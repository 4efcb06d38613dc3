/*
 * Shows a web page in an embedded browser and copies its HTML into Comm.ContainerHtml. The
 * constructor opens Comm.CurrentUrl and selects the first encoding choice. The Go button navigates
 * to the typed address. The combo box index is stored in EncodingIndex, which GetEncoding reads
 * when the extract button decodes the loaded document stream. A successful extract sets
 * DialogResult to OK.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using LordaTo.api;

namespace LordaTo.UI
{
	public class BrowserFrm : Form
	{
		private IContainer components;

		private SplitContainer splitContainer1;

		private KryptonTextBox txtUrl;

		private KryptonButton btnGO;

		private KryptonButton btnGetHtml;

		private WebBrowser webBrowser1;

		private ComboBox cbbianma;

		private int encodingIndex;

		private int EncodingIndex
		{
			get
			{
				return encodingIndex;
			}
			set
			{
				encodingIndex = value;
			}
		}

		public BrowserFrm()
		{
			InitializeComponent();
			// A bad or missing Comm.CurrentUrl is ignored, so the browser starts empty.
			try
			{
				webBrowser1.Url = new Uri(Comm.CurrentUrl);
			}
			catch
			{
			}
			// Setting index 0 raises SelectedIndexChanged, which stores 0 in EncodingIndex:
			// automatic detection.
			cbbianma.SelectedIndex = 0;
		}

		private Encoding GetEncoding(string url)
		{
			Encoding result = Encoding.UTF8;
			// Cases follow the combo items: 0 detects from the page, 2 is gb2312, 3 gbk, 4 big5,
			// and 1 or any other value is UTF-8.
			switch (EncodingIndex)
			{
			case 0:
				result = Comm.GetPageEncoding(url);
				break;
			default:
				result = Encoding.UTF8;
				break;
			case 2:
				result = Encoding.GetEncoding("gb2312");
				break;
			case 3:
				result = Encoding.GetEncoding("gbk");
				break;
			case 4:
				result = Encoding.GetEncoding("big5");
				break;
			}
			return result;
		}

		private void cbbianma_SelectedIndexChanged(object sender, EventArgs e)
		{
			EncodingIndex = cbbianma.SelectedIndex;
		}

		private void btnGetHtml_Click(object sender, EventArgs e)
		{
			try
			{
				// Url stays null until an address has been set.
				if (webBrowser1.Url == null)
				{
					MessageBox.Show("请先加载网页!");
				}
				else
				{
					using (StreamReader streamReader = new StreamReader(webBrowser1.DocumentStream, GetEncoding(webBrowser1.Url.ToString())))
					{
						Comm.ContainerHtml = streamReader.ReadToEnd();
					}
					base.DialogResult = DialogResult.OK;
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		private void btnGO_Click(object sender, EventArgs e)
		{
			string text = txtUrl.Text.Trim();
			// An empty or malformed address makes Uri throw: the cause is shown and the page stays.
			try
			{
				if (!text.ToLower().Contains("http://") && !text.ToLower().Contains("https://"))
				{
					webBrowser1.Url = new Uri("http://" + text);
				}
				else
				{
					webBrowser1.Url = new Uri(text);
				}
			}
			catch (UriFormatException ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			splitContainer1 = new System.Windows.Forms.SplitContainer();
			btnGetHtml = new ComponentFactory.Krypton.Toolkit.KryptonButton();
			btnGO = new ComponentFactory.Krypton.Toolkit.KryptonButton();
			txtUrl = new ComponentFactory.Krypton.Toolkit.KryptonTextBox();
			webBrowser1 = new System.Windows.Forms.WebBrowser();
			cbbianma = new System.Windows.Forms.ComboBox();
			splitContainer1.Panel1.SuspendLayout();
			splitContainer1.Panel2.SuspendLayout();
			splitContainer1.SuspendLayout();
			base.SuspendLayout();
			splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			splitContainer1.Location = new System.Drawing.Point(0, 0);
			splitContainer1.Name = "splitContainer1";
			splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
			splitContainer1.Panel1.Controls.Add(cbbianma);
			splitContainer1.Panel1.Controls.Add(btnGetHtml);
			splitContainer1.Panel1.Controls.Add(btnGO);
			splitContainer1.Panel1.Controls.Add(txtUrl);
			splitContainer1.Panel2.Controls.Add(webBrowser1);
			splitContainer1.Size = new System.Drawing.Size(708, 395);
			splitContainer1.SplitterDistance = 68;
			splitContainer1.TabIndex = 0;
			btnGetHtml.Location = new System.Drawing.Point(646, 20);
			btnGetHtml.Name = "btnGetHtml";
			btnGetHtml.Size = new System.Drawing.Size(50, 25);
			btnGetHtml.TabIndex = 3;
			btnGetHtml.Values.Text = "提取";
			btnGetHtml.Click += new System.EventHandler(btnGetHtml_Click);
			btnGO.Location = new System.Drawing.Point(468, 21);
			btnGO.Name = "btnGO";
			btnGO.Size = new System.Drawing.Size(50, 25);
			btnGO.TabIndex = 3;
			btnGO.Values.Text = "转到";
			btnGO.Click += new System.EventHandler(btnGO_Click);
			txtUrl.Location = new System.Drawing.Point(24, 24);
			txtUrl.Name = "txtUrl";
			txtUrl.Size = new System.Drawing.Size(438, 20);
			txtUrl.TabIndex = 2;
			webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
			webBrowser1.Location = new System.Drawing.Point(0, 0);
			webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
			webBrowser1.Name = "webBrowser1";
			webBrowser1.Size = new System.Drawing.Size(708, 323);
			webBrowser1.TabIndex = 0;
			cbbianma.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			cbbianma.FormattingEnabled = true;
			cbbianma.Items.AddRange(new object[5] { "网页编码(自动检测)", "utf-8", "gb2312", "GBK", "Big5" });
			cbbianma.Location = new System.Drawing.Point(529, 24);
			cbbianma.Name = "cbbianma";
			cbbianma.Size = new System.Drawing.Size(111, 20);
			cbbianma.TabIndex = 42;
			cbbianma.SelectedIndexChanged += new System.EventHandler(cbbianma_SelectedIndexChanged);
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.ClientSize = new System.Drawing.Size(708, 395);
			base.Controls.Add(splitContainer1);
			base.Name = "BrowserFrm";
			base.ShowIcon = false;
			base.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			base.Text = "浏览器窗口";
			splitContainer1.Panel1.ResumeLayout(false);
			splitContainer1.Panel1.PerformLayout();
			splitContainer1.Panel2.ResumeLayout(false);
			splitContainer1.ResumeLayout(false);
			base.ResumeLayout(false);
		}
	}
}
