// Stand-in for the Syncfusion Windows Forms tree view (Syncfusion.Windows.Forms.Tools.TreeViewAdv):
// a plain control holding a tree of nodes under a hidden root and the selected node; selecting
// another node raises AfterSelect. Nothing is drawn.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Drawing;

namespace Syncfusion.Windows.Forms.Tools
{
    public enum TreeStyle { Metro }

    public class TreeViewAdv : Control
    {
        TreeNodeAdv _selectedNode;

        public TreeViewAdv()
        {
            Root = new TreeNodeAdv(string.Empty);
        }

        /// <summary>The hidden root; its children are the top-level nodes.</summary>
        public TreeNodeAdv Root { get; }

        public TreeNodeAdvCollection Nodes => Root.Nodes;

        public TreeNodeAdv SelectedNode
        {
            get => _selectedNode;
            set
            {
                if (_selectedNode == value)
                    return;
                _selectedNode = value;
                AfterSelect?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler AfterSelect;

        public bool CanSelectDisabledNode { get; set; }
        public bool DpiAware { get; set; }
        public bool ShowFocusRect { get; set; }
        public bool HideSelection { get; set; }
        public Color MetroColor { get; set; }
        public TreeStyle Style { get; set; }
        public Label HelpTextControl { get; } = new Label();
        public Label ToolTipControl { get; } = new Label();
        public BrushInfo SelectedNodeBackground { get; set; }
        public BrushInfo InactiveSelectedNodeBackground { get; set; }
        public Color SelectedNodeForeColor { get; set; }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class TreeNodeAdv
    {
        public TreeNodeAdv(string text)
        {
            Text = text;
            Nodes = new TreeNodeAdvCollection(this);
        }

        public string Text { get; set; }
        public bool Enabled { get; set; } = true;
        public TreeNodeAdvCollection Nodes { get; }

        /// <summary>The node this one was added to; the tree's Root for a top-level node.</summary>
        public TreeNodeAdv Parent { get; internal set; }
    }

    public class TreeNodeAdvCollection : Collection<TreeNodeAdv>
    {
        readonly TreeNodeAdv _owner;

        internal TreeNodeAdvCollection(TreeNodeAdv owner)
        {
            _owner = owner;
        }

        protected override void InsertItem(int index, TreeNodeAdv item)
        {
            item.Parent = _owner;
            base.InsertItem(index, item);
        }
    }
}

namespace Syncfusion.Drawing
{
    /// <summary>Stand-in for Syncfusion's brush description: keeps its colour.</summary>
    public class BrushInfo
    {
        public BrushInfo(Color color)
        {
            BackColor = color;
        }

        public Color BackColor { get; }
    }
}
