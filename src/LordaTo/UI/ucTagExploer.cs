/*
 * Builds a scrolling list of collapsible tag groups from an XML file found under Comm.root in
 * "tag" by the name in Comm.CurrentTag. Each group element becomes a header group, and each tag
 * inside it becomes a button whose Tag holds the value text and whose tooltip holds the tips text.
 * Clicking a button sends an "inserttag" request carrying that value through MiddleModule.
 * Clicking a group toggles it open or closed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using ComponentFactory.Krypton.Toolkit;
using LordaTo.api;
using LordaTo;
namespace LordaTo.UI
{
	public class ucTagExploer : UserControl
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolTip toolTip1;

		public ucTagExploer()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();

			try
			{
				// Any loading exception is swallowed, leaving whatever groups were added before it
				// failed.
				LoadData();
			}
			catch (Exception)
			{
			}
		}






		private void LoadData()
		{
			this.Text = "示例标签-模板编辑器   当前标签为:" + Comm.CurrentTag;
			string tagfileroot = Comm.root + "\\tag\\" + Comm.CurrentTag;
			// Reads the root element "tags" and then its group children.
			XmlNode root = XMLHelper.GetXmlNodeByXpath(tagfileroot, "tags");
			XmlNodeList nodelist = root.SelectNodes("group");
			foreach (XmlNode node in nodelist)
			{
				//外层Panel

				KryptonHeaderGroup panelout = new KryptonHeaderGroup();
				panelout.AccessibleName = "";
				panelout.AutoSize = true;
				panelout.ButtonSpecs.AddRange(
					new ButtonSpecHeaderGroup[] {
                           new ButtonSpecHeaderGroup { Type = PaletteButtonSpecStyle.ArrowDown }
						});
				panelout.Size = new System.Drawing.Size(200, 503);

				panelout.StateNormal.HeaderPrimary.Content.ShortText.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);

				panelout.Dock = System.Windows.Forms.DockStyle.Top;
				panelout.HeaderVisibleSecondary = false;
				panelout.HeaderStylePrimary = ComponentFactory.Krypton.Toolkit.HeaderStyle.Secondary;

				panelout.Location = new System.Drawing.Point(0, 2);
				// A group needs a name attribute, and each tag needs a name attribute plus value
				// and tips elements; a missing one throws and stops loading.
				panelout.ValuesPrimary.Heading = node.Attributes["name"].InnerText;

				//内层的各个值
				int mtop = 2;
				foreach (XmlNode xn in node.SelectNodes("tag"))
				{
					KryptonButton kb1 = new KryptonButton();
					kb1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
					kb1.Top = mtop;
					kb1.Left = 2;
					kb1.Size = new System.Drawing.Size(193, 25);
					kb1.Margin = new System.Windows.Forms.Padding(20);

					kb1.Text = xn.Attributes["name"].InnerText;
					kb1.Tag = xn.SelectSingleNode("value").InnerText;
					kb1.AutoSize = true;


					this.toolTip1.SetToolTip(kb1, xn.SelectSingleNode("tips").InnerText);
					kb1.Tag = xn.SelectSingleNode("value").InnerText;
					kb1.Click += new System.EventHandler(this.kb1_Click);
					panelout.Panel.Controls.Add(kb1);

					mtop += (kb1.Height + 1);
				}

				//out容器增加事件
				panelout.MouseDown += new MouseEventHandler(panelout_MouseDown);

				// Each group starts collapsed, with the down arrow that panelout_MouseDown gives
				// a collapsed group.
				panelout.Collapsed = true;
				// Hides the built-in collapse arrow, so panelout_MouseDown is the only thing that
				// toggles the group and its arrow.
				panelout.AutoCollapseArrow = false;
				panelout.AllowButtonSpecToolTips = false;

				//增加在最后
				this.Controls.Add(panelout);

			}
		}


		#region   按钮的处理
		private void kb1_Click(object sender, EventArgs e)
		{
			lock (this)
			{
				//清空剪切板
				Clipboard.Clear();

				//把剪切板换成标签信息
				KryptonButton kb = sender as KryptonButton;

				// The value sits on the clipboard only around the SendMessage call and is then
				// cleared, which also discards whatever the user had copied before.
				Clipboard.SetText(kb.Tag.ToString());

				MiddleModule.SendMessage(this, new api.FormInfo { frmname = "inserttag", para = kb.Tag.ToString() });

				Clipboard.Clear();

			}
		}
		#endregion
		#region 标签组容器操作

		private void panelout_MouseDown(object sender, MouseEventArgs e)
		{
			KryptonHeaderGroup panelout = sender as KryptonHeaderGroup;
			if (panelout != null)
			{
				if (panelout != null)
				{
					// ButtonSpecs[0] is the single arrow added in LoadData: it points down when
					// the group is collapsed and up when it is open.
					panelout.Collapsed = !panelout.Collapsed;
					if (panelout.Collapsed == true)
					{
						panelout.ButtonSpecs[0].Type = PaletteButtonSpecStyle.ArrowDown;
					}
					else
					{
						panelout.ButtonSpecs[0].Type = PaletteButtonSpecStyle.ArrowUp;
					}
				}
			}
		}
		#endregion





        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

		#region 组件设计器生成的代码
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// ucTagExploer
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScroll = true;
			this.Name = "ucTagExploer";
			this.Size = new System.Drawing.Size(246, 703);
			this.ResumeLayout(false);
		}
		#endregion

	}
}
