// Stand-in for the Krypton Navigator, Docking, Workspace and Ribbon libraries, which no package
// registry serves here: only the members that the two Form1 designer forms set.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Navigator
{
    /// <summary>A page of a navigator, shown as one tab.</summary>
    public class KryptonPage : TabPage, ISupportInitialize
    {
        public Size AutoHiddenSlideSize { get; set; }

        public int Flags { get; set; }

        public bool LastVisibleSet { get; set; }

        public string ToolTipTitle { get; set; }

        public string UniqueName { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    /// <summary>Shows its pages as tabs.</summary>
    public class KryptonNavigator : TabControl, ISupportInitialize
    {
        /// <summary>
        /// Here Pages is the TabControl's own TabPages collection and the pages are plain tab
        /// pages; in Krypton, KryptonNavigator is not a TabControl and Pages is its own
        /// KryptonPageCollection of KryptonPage objects.
        /// </summary>
        public TabPageCollection Pages
        {
            get { return TabPages; }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}

namespace ComponentFactory.Krypton.Workspace
{
    [System.Flags]
    public enum CompactFlags
    {
        RemoveEmptyCells = 1,
        RemoveEmptySequences = 2,
        PromoteLeafs = 4
    }

    public class KryptonWorkspaceSequence
    {
        public string UniqueName { get; set; }

        public KryptonWorkspace WorkspaceControl { get; set; }
    }

    public class KryptonWorkspace : Panel, ISupportInitialize
    {
        public KryptonWorkspace()
        {
            Root = new KryptonWorkspaceSequence();
        }

        public CompactFlags CompactFlags { get; set; }

        public KryptonWorkspaceSequence Root { get; private set; }

        public bool ShowMaximizeButton { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}

namespace ComponentFactory.Krypton.Docking
{
    public class KryptonDockableNavigator : Navigator.KryptonNavigator
    {
    }

    public class KryptonDockableWorkspace : Workspace.KryptonWorkspace
    {
        public bool AutoHiddenHost { get; set; }
    }
}

namespace ComponentFactory.Krypton.Ribbon
{
    /// <summary>A plain strip along the top of the form.</summary>
    public class KryptonRibbon : Panel, ISupportInitialize
    {
        public KryptonRibbon()
        {
            Dock = DockStyle.Top;
        }

        public bool InDesignHelperMode { get; set; }

        public string SelectedContext { get; set; }

        public object SelectedTab { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
