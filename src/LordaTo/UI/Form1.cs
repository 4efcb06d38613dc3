/*
 * A designer-built form hosting a Krypton dockable navigator with two pages; it only builds and
 * disposes its controls.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Docking;
using ComponentFactory.Krypton.Navigator;

namespace LordaTo.UI {
    public class Form1 : Form {
        private IContainer components;
        private KryptonDockableNavigator kryptonDockableNavigator1;
        private KryptonPage kryptonPage1;
        private KryptonPage kryptonPage2;
        public Form1() {
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Begin/EndInit and Suspend/ResumeLayout bracket the property setup so the navigator and
        /// pages apply it as one batch.
        /// </summary>
        private void InitializeComponent() {
            this.kryptonDockableNavigator1 = new KryptonDockableNavigator();
            this.kryptonPage1 = new KryptonPage();
            this.kryptonPage2 = new KryptonPage();
            ((ISupportInitialize) this.kryptonDockableNavigator1).BeginInit();
            this.kryptonDockableNavigator1.SuspendLayout();
            ((ISupportInitialize) this.kryptonPage1).BeginInit();
            ((ISupportInitialize) this.kryptonPage2).BeginInit();
            base.SuspendLayout();
            this.kryptonDockableNavigator1.Location = new Point(0x42, 0x91);
            this.kryptonDockableNavigator1.Name = "kryptonDockableNavigator1";
            this.kryptonDockableNavigator1.Pages.AddRange(new KryptonPage[] { this.kryptonPage1, this.kryptonPage2 });
            this.kryptonDockableNavigator1.SelectedIndex = 0;
            this.kryptonDockableNavigator1.Size = new Size(250, 150);
            this.kryptonDockableNavigator1.TabIndex = 0;
            this.kryptonDockableNavigator1.Text = "kryptonDockableNavigator1";
            this.kryptonPage1.AutoHiddenSlideSize = new Size(200, 200);
            this.kryptonPage1.Flags = 0xfffe;
            this.kryptonPage1.LastVisibleSet = true;
            this.kryptonPage1.MinimumSize = new Size(50, 50);
            this.kryptonPage1.Name = "kryptonPage1";
            this.kryptonPage1.Size = new Size(0xf8, 0x7b);
            this.kryptonPage1.Text = "kryptonPage1";
            this.kryptonPage1.ToolTipTitle = "Page ToolTip";
            this.kryptonPage1.UniqueName = "212F5F981AA34C9656BBA66EAF277FAC";
            this.kryptonPage2.AutoHiddenSlideSize = new Size(200, 200);
            this.kryptonPage2.Flags = 0xfffe;
            this.kryptonPage2.LastVisibleSet = true;
            this.kryptonPage2.MinimumSize = new Size(50, 50);
            this.kryptonPage2.Name = "kryptonPage2";
            this.kryptonPage2.Size = new Size(100, 100);
            this.kryptonPage2.Text = "kryptonPage2";
            this.kryptonPage2.ToolTipTitle = "Page ToolTip";
            this.kryptonPage2.UniqueName = "01168DD4391342203E81B4FDD2AB97B9";
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0x11c, 0x106);
            base.Controls.Add(this.kryptonDockableNavigator1);
            base.Name = "Form1";
            this.Text = "Form1";
            ((ISupportInitialize) this.kryptonDockableNavigator1).EndInit();
            this.kryptonDockableNavigator1.ResumeLayout(false);
            ((ISupportInitialize) this.kryptonPage1).EndInit();
            ((ISupportInitialize) this.kryptonPage2).EndInit();
            base.ResumeLayout(false);
        }
    }
}
