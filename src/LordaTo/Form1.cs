/*
 * Builds a window holding a ribbon, a dockable workspace and two tabbed navigators with two pages
 * each. The constructor sets up every control, and Dispose releases the component container, if
 * one exists, before the base form cleans up.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using ComponentFactory.Krypton.Ribbon;
using ComponentFactory.Krypton.Docking;
using ComponentFactory.Krypton.Navigator;


namespace LordaTo
{
    public class Form1 : Form
    {
        private IContainer components;


        private KryptonDockableNavigator kryptonDockableNavigator1;
        private KryptonPage kryptonPage1;
        private KryptonPage kryptonPage2;
        private KryptonDockableWorkspace kryptonDockableWorkspace1;
        private KryptonNavigator kryptonNavigator1;
        private KryptonPage kryptonPage3;
        private KryptonPage kryptonPage4;
        private KryptonRibbon kryptonRibbon1;

        public Form1()
        {
            InitializeComponent();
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
        /// Each component is put in init mode and layout is suspended before its properties are
        /// set, then resumed in the same order, so nothing lays out halfway through.
        /// </summary>
        private void InitializeComponent( )
        {
            kryptonDockableNavigator1 = new KryptonDockableNavigator();
            kryptonPage1 = new KryptonPage();
            kryptonPage2 = new KryptonPage();
            kryptonDockableWorkspace1 = new KryptonDockableWorkspace();
            kryptonNavigator1 = new KryptonNavigator();
            kryptonPage3 = new KryptonPage();
            kryptonPage4 = new KryptonPage();
            kryptonRibbon1 = new KryptonRibbon();
            ((System.ComponentModel.ISupportInitialize)kryptonDockableNavigator1).BeginInit();
            kryptonDockableNavigator1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)kryptonPage1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)kryptonPage2).BeginInit();
            ((System.ComponentModel.ISupportInitialize)kryptonDockableWorkspace1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)kryptonNavigator1).BeginInit();
            kryptonNavigator1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)kryptonPage3).BeginInit();
            ((System.ComponentModel.ISupportInitialize)kryptonPage4).BeginInit();
            ((System.ComponentModel.ISupportInitialize)kryptonRibbon1).BeginInit();
            SuspendLayout();
            // 
            // kryptonDockableNavigator1
            // 
            kryptonDockableNavigator1.Location = new Point(202, 111);
            kryptonDockableNavigator1.Name = "kryptonDockableNavigator1";
            kryptonDockableNavigator1.Pages.AddRange(new ComponentFactory.Krypton.Navigator.KryptonPage[] { kryptonPage1, kryptonPage2 });
            kryptonDockableNavigator1.SelectedIndex = 0;
            kryptonDockableNavigator1.Size = new Size(250, 150);
            kryptonDockableNavigator1.TabIndex = 0;
            kryptonDockableNavigator1.Text = "kryptonDockableNavigator1";
            // 
            // kryptonPage1
            // 
            kryptonPage1.AutoHiddenSlideSize = new Size(200, 200);
            kryptonPage1.Flags = 65534;
            kryptonPage1.LastVisibleSet = true;
            kryptonPage1.MinimumSize = new Size(50, 50);
            kryptonPage1.Name = "kryptonPage1";
            kryptonPage1.Size = new Size(248, 123);
            kryptonPage1.Text = "kryptonPage1";
            kryptonPage1.ToolTipTitle = "Page ToolTip";
            kryptonPage1.UniqueName = "272D4E622477411C61B374441647DE9C";
            // 
            // kryptonPage2
            // 
            kryptonPage2.AutoHiddenSlideSize = new Size(200, 200);
            kryptonPage2.Flags = 65534;
            kryptonPage2.LastVisibleSet = true;
            kryptonPage2.MinimumSize = new Size(50, 50);
            kryptonPage2.Name = "kryptonPage2";
            kryptonPage2.Size = new Size(100, 100);
            kryptonPage2.Text = "kryptonPage2";
            kryptonPage2.ToolTipTitle = "Page ToolTip";
            kryptonPage2.UniqueName = "9E0DF2182DE942D2FAA8160C650063E4";
            // 
            // kryptonDockableWorkspace1
            // 
            kryptonDockableWorkspace1.AutoHiddenHost = false;
            kryptonDockableWorkspace1.CompactFlags = ComponentFactory.Krypton.Workspace.CompactFlags.RemoveEmptyCells | ComponentFactory.Krypton.Workspace.CompactFlags.RemoveEmptySequences | ComponentFactory.Krypton.Workspace.CompactFlags.PromoteLeafs;
            kryptonDockableWorkspace1.Location = new Point(100, 86);
            kryptonDockableWorkspace1.Name = "kryptonDockableWorkspace1";
            kryptonDockableWorkspace1.Root.UniqueName = "F97F81C9057443609383F87288DB5BC5";
            kryptonDockableWorkspace1.Root.WorkspaceControl = kryptonDockableWorkspace1;
            kryptonDockableWorkspace1.ShowMaximizeButton = false;
            kryptonDockableWorkspace1.Size = new Size(200, 200);
            kryptonDockableWorkspace1.TabIndex = 1;
            kryptonDockableWorkspace1.TabStop = true;
            // 
            // kryptonNavigator1
            // 
            kryptonNavigator1.Location = new Point(346, 45);
            kryptonNavigator1.Name = "kryptonNavigator1";
            kryptonNavigator1.Pages.AddRange(new ComponentFactory.Krypton.Navigator.KryptonPage[] { kryptonPage3, kryptonPage4 });
            kryptonNavigator1.SelectedIndex = 0;
            kryptonNavigator1.Size = new Size(250, 150);
            kryptonNavigator1.TabIndex = 2;
            kryptonNavigator1.Text = "kryptonNavigator1";
            // 
            // kryptonPage3
            // 
            kryptonPage3.AutoHiddenSlideSize = new Size(200, 200);
            kryptonPage3.Flags = 65534;
            kryptonPage3.LastVisibleSet = true;
            kryptonPage3.MinimumSize = new Size(50, 50);
            kryptonPage3.Name = "kryptonPage3";
            kryptonPage3.Size = new Size(248, 123);
            kryptonPage3.Text = "kryptonPage3";
            kryptonPage3.ToolTipTitle = "Page ToolTip";
            kryptonPage3.UniqueName = "465E522710C9401F619A74663FB804A2";
            // 
            // kryptonPage4
            // 
            kryptonPage4.AutoHiddenSlideSize = new Size(200, 200);
            kryptonPage4.Flags = 65534;
            kryptonPage4.LastVisibleSet = true;
            kryptonPage4.MinimumSize = new Size(50, 50);
            kryptonPage4.Name = "kryptonPage4";
            kryptonPage4.Size = new Size(100, 100);
            kryptonPage4.Text = "kryptonPage4";
            kryptonPage4.ToolTipTitle = "Page ToolTip";
            kryptonPage4.UniqueName = "5F7AA61CF8E1408F139DC6A42827AA94";
            // 
            // kryptonRibbon1
            // 
            kryptonRibbon1.InDesignHelperMode = true;
            kryptonRibbon1.Name = "kryptonRibbon1";
            kryptonRibbon1.SelectedContext = null;
            kryptonRibbon1.SelectedTab = null;
            kryptonRibbon1.Size = new Size(624, 142);
            kryptonRibbon1.TabIndex = 3;
            // 
            // Form1
            // 
            AutoScaleDimensions = new SizeF(6F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(624, 334);
            Controls.Add(kryptonRibbon1);
            Controls.Add(kryptonNavigator1);
            Controls.Add(kryptonDockableWorkspace1);
            Controls.Add(kryptonDockableNavigator1);
            Name = "Form1";
            Text = "Form1";
            ((System.ComponentModel.ISupportInitialize)kryptonDockableNavigator1).EndInit();
            kryptonDockableNavigator1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)kryptonPage1).EndInit();
            ((System.ComponentModel.ISupportInitialize)kryptonPage2).EndInit();
            ((System.ComponentModel.ISupportInitialize)kryptonDockableWorkspace1).EndInit();
            ((System.ComponentModel.ISupportInitialize)kryptonNavigator1).EndInit();
            kryptonNavigator1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)kryptonPage3).EndInit();
            ((System.ComponentModel.ISupportInitialize)kryptonPage4).EndInit();
            ((System.ComponentModel.ISupportInitialize)kryptonRibbon1).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }

}
