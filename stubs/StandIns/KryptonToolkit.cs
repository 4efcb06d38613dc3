// Stand-in for the Krypton Toolkit (ComponentFactory.Krypton.Toolkit), which no package registry
// serves here: plain Windows Forms controls with only the members the program calls.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    public enum PaletteModeManager
    {
        Office2007Blue
    }

    public enum PaletteButtonSpecStyle
    {
        ArrowUp,
        ArrowDown
    }

    public enum HeaderStyle
    {
        Secondary
    }

    /// <summary>A button whose caption is held in Values.Text.</summary>
    public class KryptonButton : Button
    {
        public KryptonButton()
        {
            Values = new ButtonValues(this);
            Size = new Size(90, 25);
        }

        public ButtonValues Values { get; private set; }
    }

    public class ButtonValues
    {
        private readonly Control owner;

        public ButtonValues(Control owner)
        {
            this.owner = owner;
        }

        public string Text
        {
            get { return owner.Text; }
            set { owner.Text = value; }
        }
    }

    public class KryptonTextBox : TextBox
    {
    }

    public class ButtonSpecHeaderGroup
    {
        public PaletteButtonSpecStyle Type { get; set; }
    }

    /// <summary>
    /// A header over a panel. A mouse press on the header is raised as the group's MouseDown;
    /// Collapsed hides the panel and leaves the header.
    /// </summary>
    public class KryptonHeaderGroup : UserControl
    {
        private readonly Label header = new Label();
        private readonly Panel panel = new Panel();
        private bool collapsed;

        public KryptonHeaderGroup()
        {
            ButtonSpecs = new List<ButtonSpecHeaderGroup>();
            StateNormal = new PaletteHeaderGroup(header);
            ValuesPrimary = new HeaderValues(header);
            header.Dock = DockStyle.Top;
            header.Height = 26;
            header.BackColor = SystemColors.ControlDark;
            header.TextAlign = ContentAlignment.MiddleLeft;
            header.MouseDown += (sender, e) => OnMouseDown(e);
            panel.Dock = DockStyle.Fill;
            Controls.Add(panel);
            Controls.Add(header);
        }

        public List<ButtonSpecHeaderGroup> ButtonSpecs { get; private set; }

        public PaletteHeaderGroup StateNormal { get; private set; }

        public HeaderValues ValuesPrimary { get; private set; }

        public Panel Panel
        {
            get { return panel; }
        }

        public bool HeaderVisibleSecondary { get; set; }

        public HeaderStyle HeaderStylePrimary { get; set; }

        /// <summary>
        /// AutoCollapseArrow, the button specs and the header style settings are only stored here
        /// and change nothing; in Krypton, AutoCollapseArrow makes an arrow button spec on the
        /// header collapse and expand the group when clicked, a button this stub never draws.
        /// </summary>
        public bool AutoCollapseArrow { get; set; }

        public bool AllowButtonSpecToolTips { get; set; }

        public bool Collapsed
        {
            get { return collapsed; }
            set
            {
                collapsed = value;
                panel.Visible = !value;
                Height = GetPreferredSize(Size.Empty).Height;
            }
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            int height = header.Height;
            if (!collapsed)
            {
                foreach (Control control in panel.Controls)
                {
                    height = System.Math.Max(height, header.Height + control.Bottom + 2);
                }
            }
            return new Size(Width, height);
        }
    }

    public class HeaderValues
    {
        private readonly Label header;

        public HeaderValues(Label header)
        {
            this.header = header;
        }

        public string Heading
        {
            get { return header.Text; }
            set { header.Text = value; }
        }
    }

    public class PaletteHeaderGroup
    {
        public PaletteHeaderGroup(Label header)
        {
            HeaderPrimary = new PaletteHeader(header);
        }

        public PaletteHeader HeaderPrimary { get; private set; }
    }

    public class PaletteHeader
    {
        public PaletteHeader(Label header)
        {
            Content = new PaletteContent(header);
        }

        public PaletteContent Content { get; private set; }
    }

    public class PaletteContent
    {
        public PaletteContent(Label header)
        {
            ShortText = new PaletteContentText(header);
        }

        public PaletteContentText ShortText { get; private set; }
    }

    public class PaletteContentText
    {
        private readonly Label header;

        public PaletteContentText(Label header)
        {
            this.header = header;
        }

        public Font Font
        {
            get { return header.Font; }
            set { header.Font = value; }
        }
    }
}
