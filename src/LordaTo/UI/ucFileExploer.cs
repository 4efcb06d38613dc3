/*
 * Shows a folder's subfolders and files as a tree. The tree is filled when an "addfolder" request
 * arrives through MiddleModule.eventSend, or when a folder is dropped onto it. The one-argument
 * AddNodes clears the tree and builds the root, and the two-argument overload recurses into each
 * subfolder. Only htm/html, css, js and xml file nodes get their full path in Tag. Open,
 * double-click, cut, copy, rename and delete all act only on nodes that have a Tag, and opening
 * sends a "loadfile" request back through MiddleModule.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using LordaTo.api;
//增加回调支持
namespace LordaTo.UI
{
	public class ucFileExploer : UserControl
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TreeView treeFileList;
		private System.Windows.Forms.ContextMenuStrip cmenu_fileop;
		private System.Windows.Forms.ToolStripMenuItem 删除文件ToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem 打开文件位置ToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem 打开文件ToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem 剪切CutToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem 复制CopyToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem 重命名RenameToolStripMenuItem;
		private System.Windows.Forms.ImageList imageList;

		public ucFileExploer()
		{
			// 
			// Required for Windows Form Designer support
			// 
			InitializeComponent();
			// Subscribes to the shared broadcast; Dispose removes this same handler when it
			// disposes components.
			MiddleModule.eventSend += new Send(MessagePort);
		}
		/// <summary>
		/// Any sender's message lands here, but only a FormInfo named "addfolder" acts, with para
		/// taken as the folder path; other objects and names are ignored.
		/// </summary>
		private void MessagePort(object SenderForm, object RequestObj)
		{
			//判断是否能转换为FormInfo
			FormInfo frm = RequestObj as FormInfo;
			if (frm != null)
			{
				switch (frm.frmname)
				{
					case "addfolder":
						
						string folder = frm.para.ToString();

						AddNodes(folder);
						break;
				}
			}
		}

		#region 定义本地文件夹树图结构

		/// <summary>
		/// Rebuilds the whole tree: it clears it, adds one root node named after the folder, then
		/// adds subfolders before files. Unlike the overload it has no catch, so an exception from
		/// reading the top folder reaches the caller.
		/// </summary>
		private void AddNodes(string path)
		{
			treeFileList.Nodes.Clear();
			DirectoryInfo maindir = new DirectoryInfo(path);
			TreeNode tn = new TreeNode();
			tn.Text = maindir.Name;
			treeFileList.Nodes.Add(tn);
			tn.Expand();
			foreach (DirectoryInfo dir in maindir.GetDirectories())
			{
				// Tests the attribute flags by their text, e.g. "Hidden, Directory" contains
				// "Hidden", so such folders and everything under them are left out.
				if (dir.Attributes.ToString().Contains("Hidden"))
				{
					continue;
				}

				TreeNode inner = new TreeNode(dir.Name);

				inner.Text = dir.Name;
				// Image 0 is the closed-folder icon; BeforeExpand and BeforeCollapse swap it with
				// 1.
				inner.ImageIndex = inner.SelectedImageIndex = 0;

				tn.Nodes.Add(inner);
				AddNodes(inner, dir);
			}
			foreach (FileInfo file in maindir.GetFiles())
			{
				if (file.Attributes.ToString().Contains("Hidden"))
				{
					continue;
				}
				TreeNode n = new TreeNode();
				n.Text = file.Name;
				// Lowercased with the dot removed, so "Index.HTML" gives "html".
				string extname = file.Extension.ToLower().Replace(".", "");
				switch (extname)
				{
					case "htm":
					case "html":
						// Indexes follow the key order set in InitializeComponent: 2 html, 3
						// picture, 4 css, 5 js, 6 xml.
						n.ImageIndex = n.SelectedImageIndex = 2;
						n.Tag = file.FullName;

						break;
					case "css":
						//增加css文件
						n.ImageIndex = n.SelectedImageIndex = 4;
						n.Tag = file.FullName;
						break;
					case "js":
						n.ImageIndex = n.SelectedImageIndex = 5;
						n.Tag = file.FullName;
						break;
					case "xml":
						n.ImageIndex = n.SelectedImageIndex = 6;
						n.Tag = file.FullName;
						break;
					case "png":
					case "gif":
					case "jpg":
					case "jpeg":
						// Pictures get an icon but no Tag, so every Tag-checking handler skips
						// them. Other extensions get neither and fall back to the tree's default
						// image 0.
						n.ImageIndex = n.SelectedImageIndex = 3;
						break;
				}
				tn.Nodes.Add(n);
			}
		}
		/// <summary>
		/// Same extension-to-icon table as the overload above; keep the two in step. A folder that
		/// can't be read stays an empty node.
		/// </summary>
		private void AddNodes(TreeNode inTreeNode, DirectoryInfo inDir)
		{
			try
			{
				foreach (DirectoryInfo dir in inDir.GetDirectories())
				{
					if (dir.Attributes.ToString().Contains("Hidden"))
					{
						continue;
					}
					TreeNode inner = new TreeNode(dir.Name);

					inner.Text = dir.Name;
					inner.ImageIndex = inner.SelectedImageIndex = 0;
					inTreeNode.Nodes.Add(inner);
					AddNodes(inner, dir);
				}

				foreach (FileInfo file in inDir.GetFiles())
				{

					if (file.Attributes.ToString().Contains("Hidden"))
					{
						continue;
					}
					TreeNode n = new TreeNode(file.Name);
					n.Text = file.Name;
					string extname = file.Extension.ToLower().Replace(".", "");
					switch (extname)
					{
						case "htm":
						case "html":
							n.ImageIndex = n.SelectedImageIndex = 2;
							n.Tag = file.FullName;

							break;
						case "css":
							//增加css文件
							n.ImageIndex = n.SelectedImageIndex = 4;
							n.Tag = file.FullName;
							break;
						case "js":
							n.ImageIndex = n.SelectedImageIndex = 5;
							n.Tag = file.FullName;
							break;
						case "xml":
							n.ImageIndex = n.SelectedImageIndex = 6;
							n.Tag = file.FullName;
							break;
						case "png":
						case "gif":
						case "jpg":
						case "jpeg":
							n.ImageIndex = n.SelectedImageIndex = 3;
							break;
					}
					inTreeNode.Nodes.Add(n);
				}
			}
			catch (UnauthorizedAccessException)
			{
			}
		}
		#endregion
		/// <summary>
		/// Folders and pictures have no Tag, so double-clicking them does nothing.
		/// </summary>
		private void treeFileList_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			TreeNode tn = e.Node;
			//获取当前的结点
			if (tn != null)
			{
				if (tn.Tag != null)
				{
					MiddleModule.SendMessage(this, new api.FormInfo { frmname = "loadfile", para = tn.Tag.ToString() });
				}
			}
		}
		/// <summary>
		///	在资源管理器中显示文件位置
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>

		private void 打开文件位置ToolStripMenuItem_Click(object sender, EventArgs e)
		{
			TreeNode tn = treeFileList.SelectedNode;
			//获取当前的结点
			if (tn != null)
			{
				//探索资源管理器不能在linux里使用
				Process.Start("Explorer", "/select,\"" + tn.Tag + "\"");
			}
		}

		private void 打开文件ToolStripMenuItem_Click(object sender, EventArgs e)
		{
			TreeNode tn = treeFileList.SelectedNode;
			//获取当前的结点
			if (tn != null)
			{
				if (tn.Tag != null)
				{
					MiddleModule.SendMessage(this, new api.FormInfo { frmname = "loadfile", para = tn.Tag.ToString() });
				}
			}
		}

		private void CutToolStripMenuItem_Click(object sender, EventArgs e)
		{
			SetFileDrop(DragDropEffects.Move);
		}

		private void CopyToolStripMenuItem_Click(object sender, EventArgs e)
		{
			SetFileDrop(DragDropEffects.Copy);
		}

		/// <summary>
		/// Puts the selected file on the clipboard as a file drop list, with the drop effect that
		/// tells a paste to move or to copy it.
		/// </summary>
		private void SetFileDrop(DragDropEffects effect)
		{
			TreeNode tn = treeFileList.SelectedNode;
			if (tn != null && tn.Tag != null)
			{
				DataObject data = new DataObject();
				data.SetFileDropList(new System.Collections.Specialized.StringCollection { tn.Tag.ToString() });
				// Stores the effect as a 4-byte int in a stream: Move (2) marks a cut, Copy (1) a
				// copy.
				data.SetData("Preferred DropEffect", new MemoryStream(BitConverter.GetBytes((int)effect)));
				// Passing true keeps the data on the clipboard after the program exits.
				Clipboard.SetDataObject(data, true);
			}
		}

		private void RenameToolStripMenuItem_Click(object sender, EventArgs e)
		{
			TreeNode tn = treeFileList.SelectedNode;
			if (tn != null && tn.Tag != null)
			{
				// Label editing is switched on only for this edit; AfterLabelEdit switches it off
				// again.
				treeFileList.LabelEdit = true;
				tn.BeginEdit();
			}
		}

		/// <summary>
		/// e.Label is null when the edit is cancelled, so nothing moves. Otherwise the file keeps
		/// its folder and takes the new name: "C:\site\a.html" renamed to "b.html" becomes
		/// "C:\site\b.html". Tag is updated so later actions use the new path.
		/// </summary>
		private void treeFileList_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			treeFileList.LabelEdit = false;
			if (e.Node.Tag != null && !string.IsNullOrEmpty(e.Label) && e.Label != e.Node.Text)
			{
				string path = e.Node.Tag.ToString();
				string newpath = Path.Combine(Path.GetDirectoryName(path), e.Label);
				File.Move(path, newpath);
				e.Node.Tag = newpath;
			}
		}

		private void DeleteToolStripMenuItem_Click(object sender, EventArgs e)
		{
			TreeNode tn = treeFileList.SelectedNode;
			if (tn != null && tn.Tag != null)
			{
				if (MessageBox.Show("确定删除文件 " + tn.Text + " 吗?", "删除文件", MessageBoxButtons.YesNo) == DialogResult.Yes)
				{
					// Deletes the file first, so if Delete throws, the node stays in the tree.
					File.Delete(tn.Tag.ToString());
					tn.Remove();
				}
			}
		}

		private void treeFileList_BeforeExpand(object sender, TreeViewCancelEventArgs e)
		{
			// Only ImageIndex changes, so a selected node keeps showing its SelectedImageIndex.
			e.Node.ImageIndex = 1;
		}

		private void treeFileList_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
		{
			e.Node.ImageIndex = 0;
		}

		private void treeFileList_DragEnter(object sender, DragEventArgs e)
		{
			// Accepts only file drops, and uses Copy so the dragged items are not moved.
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
				e.Effect = DragDropEffects.Copy;
			else e.Effect = DragDropEffects.None;
		}

		private void treeFileList_DragDrop(object sender, DragEventArgs e)
		{
			string[] filepaths = e.Data.GetData(DataFormats.FileDrop, false) as string[];
			// Only the first dropped item is used, and only if it is a folder; it then replaces
			// the whole tree.
			string path = filepaths[0];
			if (Directory.Exists(path))
				AddNodes(path);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				MiddleModule.eventSend -= new Send(MessagePort);
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region 组件设计器生成的代码
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucFileExploer));
			this.treeFileList = new System.Windows.Forms.TreeView();
			this.cmenu_fileop = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.打开文件ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.打开文件位置ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.剪切CutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.复制CopyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.重命名RenameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.删除文件ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.cmenu_fileop.SuspendLayout();
			this.SuspendLayout();
			// 
			// treeFileList
			// 
			this.treeFileList.AllowDrop = true;
			this.treeFileList.ContextMenuStrip = this.cmenu_fileop;
			this.treeFileList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeFileList.ImageIndex = 0;
			this.treeFileList.ImageList = this.imageList;
			this.treeFileList.ItemHeight = 21;
			this.treeFileList.Location = new System.Drawing.Point(0, 0);
			this.treeFileList.Name = "treeFileList";
			this.treeFileList.SelectedImageIndex = 0;
			this.treeFileList.Size = new System.Drawing.Size(273, 392);
			this.treeFileList.TabIndex = 0;
			this.treeFileList.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeFileList_BeforeCollapse);
			this.treeFileList.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeFileList_BeforeExpand);
			this.treeFileList.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeFileList_AfterLabelEdit);
			this.treeFileList.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeFileList_NodeMouseDoubleClick);
			this.treeFileList.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeFileList_DragDrop);
			this.treeFileList.DragEnter += new System.Windows.Forms.DragEventHandler(this.treeFileList_DragEnter);
			// 
			// cmenu_fileop
			// 
			this.cmenu_fileop.Font = new System.Drawing.Font("Segoe UI", 9F);
			this.cmenu_fileop.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.打开文件ToolStripMenuItem,
				this.打开文件位置ToolStripMenuItem,
				this.剪切CutToolStripMenuItem,
				this.复制CopyToolStripMenuItem,
				this.重命名RenameToolStripMenuItem,
				this.删除文件ToolStripMenuItem});
			this.cmenu_fileop.Name = "cmenu_fileop";
			this.cmenu_fileop.Size = new System.Drawing.Size(147, 136);
			// 
			// 打开文件ToolStripMenuItem
			// 
			this.打开文件ToolStripMenuItem.Name = "打开文件ToolStripMenuItem";
			this.打开文件ToolStripMenuItem.Size = new System.Drawing.Size(146, 22);
			this.打开文件ToolStripMenuItem.Text = "打开";
			this.打开文件ToolStripMenuItem.Click += new System.EventHandler(this.打开文件ToolStripMenuItem_Click);
			// 
			// 打开文件位置ToolStripMenuItem
			// 
			this.打开文件位置ToolStripMenuItem.Name = "打开文件位置ToolStripMenuItem";
			this.打开文件位置ToolStripMenuItem.Size = new System.Drawing.Size(146, 22);
			this.打开文件位置ToolStripMenuItem.Text = "打开文件位置";
			this.打开文件位置ToolStripMenuItem.Click += new System.EventHandler(this.打开文件位置ToolStripMenuItem_Click);
			// 
			// 剪切CutToolStripMenuItem
			// 
			this.剪切CutToolStripMenuItem.Name = "剪切CutToolStripMenuItem";
			this.剪切CutToolStripMenuItem.Size = new System.Drawing.Size(146, 22);
			this.剪切CutToolStripMenuItem.Text = "剪切(&T)";
			this.剪切CutToolStripMenuItem.Click += new System.EventHandler(this.CutToolStripMenuItem_Click);
			// 
			// 复制CopyToolStripMenuItem
			// 
			this.复制CopyToolStripMenuItem.Name = "复制CopyToolStripMenuItem";
			this.复制CopyToolStripMenuItem.Size = new System.Drawing.Size(146, 22);
			this.复制CopyToolStripMenuItem.Text = "复制(&Y)";
			this.复制CopyToolStripMenuItem.Click += new System.EventHandler(this.CopyToolStripMenuItem_Click);
			// 
			// 重命名RenameToolStripMenuItem
			// 
			this.重命名RenameToolStripMenuItem.Name = "重命名RenameToolStripMenuItem";
			this.重命名RenameToolStripMenuItem.Size = new System.Drawing.Size(146, 22);
			this.重命名RenameToolStripMenuItem.Text = "重命名(&M)";
			this.重命名RenameToolStripMenuItem.Click += new System.EventHandler(this.RenameToolStripMenuItem_Click);
			// 
			// 删除文件ToolStripMenuItem
			// 
			this.删除文件ToolStripMenuItem.Name = "删除文件ToolStripMenuItem";
			this.删除文件ToolStripMenuItem.Size = new System.Drawing.Size(146, 22);
			this.删除文件ToolStripMenuItem.Text = "删除文件(&D)";
			this.删除文件ToolStripMenuItem.Click += new System.EventHandler(this.DeleteToolStripMenuItem_Click);
			// 
			// imageList
			// 
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList.Images.SetKeyName(0, "FolderClosed.ico");
			this.imageList.Images.SetKeyName(1, "folderopen.ico");
			this.imageList.Images.SetKeyName(2, "html.gif");
			this.imageList.Images.SetKeyName(3, "jpg.gif");
			this.imageList.Images.SetKeyName(4, "css.gif");
			this.imageList.Images.SetKeyName(5, "js.gif");
			this.imageList.Images.SetKeyName(6, "xml.gif");
			// 
			// ucFileExploer
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.treeFileList);
			this.Name = "ucFileExploer";
			this.Size = new System.Drawing.Size(273, 392);
			this.cmenu_fileop.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
