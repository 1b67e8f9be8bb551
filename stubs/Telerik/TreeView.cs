// Stand-in for Telerik UI for WinForms: RadTreeView and RadTreeNode built on the WinForms TreeView.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Telerik.WinControls.UI
{
    public delegate void RadTreeViewEventHandler(object sender, RadTreeViewEventArgs e);

    public delegate void RadTreeViewCancelEventHandler(object sender, RadTreeViewCancelEventArgs e);

    public class RadTreeViewEventArgs : System.EventArgs
    {
        public RadTreeViewEventArgs(RadTreeNode node)
        {
            Node = node;
        }

        public RadTreeNode Node { get; }
    }

    /// <summary>
    /// Carries no Node here, unlike Telerik's RadTreeViewCancelEventArgs, which names the node
    /// involved in the change.
    /// </summary>
    public class RadTreeViewCancelEventArgs : CancelEventArgs
    {
    }

    public class RadTreeNodeCollection : IEnumerable<RadTreeNode>
    {
        private readonly TreeNodeCollection _nodes;

        internal RadTreeNodeCollection(TreeNodeCollection nodes)
        {
            _nodes = nodes;
        }

        public int Count => _nodes.Count;

        public void Add(RadTreeNode node)
        {
            node.Detach();
            _nodes.Add(node);
        }

        public void Remove(RadTreeNode node)
        {
            if (node != null && _nodes.Contains(node))
            {
                node.Detach();
            }
        }

        public IEnumerator<RadTreeNode> GetEnumerator()
        {
            TreeNode[] nodes = new TreeNode[_nodes.Count];
            _nodes.CopyTo(nodes, 0);
            return nodes.Cast<RadTreeNode>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class RadTreeNode : TreeNode
    {
        public RadTreeNode()
        {
            Nodes = new RadTreeNodeCollection(base.Nodes);
        }

        public new RadTreeNode Parent => base.Parent as RadTreeNode;

        public new RadTreeNodeCollection Nodes { get; }

        public bool Selected
        {
            get => TreeView is RadTreeView tree && tree.SelectedNode == this;
            set
            {
                if (TreeView is RadTreeView tree && value != Selected)
                {
                    tree.SelectedNode = value ? this : null;
                }
            }
        }

        public new void Remove() => Detach();

        internal void Detach()
        {
            (TreeView as RadTreeView)?.MoveSelectionOff(this);
            base.Remove();
        }
    }

    public class RadTreeView : TreeView, RadControl, ISupportInitialize
    {
        private bool _selecting;

        public RadTreeView()
        {
            Nodes = new RadTreeNodeCollection(base.Nodes);
        }

        public event RadTreeViewCancelEventHandler SelectedNodeChanging;

        public event RadTreeViewEventHandler SelectedNodeChanged;

        /// <summary>
        /// ThemeName, LineWidth and SpacingBetweenNodes are only stored and never change how the
        /// tree is drawn, whereas Telerik applies each of them to the tree's look.
        /// </summary>
        public string ThemeName { get; set; }

        public float LineWidth { get; set; }

        public int SpacingBetweenNodes { get; set; }

        public RootRadElement RootElement { get; } = new RootRadElement();

        public new RadTreeNodeCollection Nodes { get; }

        public int TreeIndent
        {
            get => Indent;
            set => Indent = value;
        }

        public SortOrder SortOrder
        {
            get => Sorted ? SortOrder.Ascending : SortOrder.None;
            set => Sorted = value != SortOrder.None;
        }

        public RadContextMenu RadContextMenu
        {
            get => ContextMenuStrip as RadContextMenu;
            set => ContextMenuStrip = value;
        }

        public new RadTreeNode SelectedNode
        {
            get => base.SelectedNode as RadTreeNode;
            set => Select(value, true);
        }

        public RadTreeNode[] FindNodes(string text) => FindNodes(Nodes, text).ToArray();

        private static IEnumerable<RadTreeNode> FindNodes(IEnumerable<RadTreeNode> nodes, string text)
        {
            return nodes.SelectMany(n => (n.Text == text ? new[] { n } : new RadTreeNode[0]).Concat(FindNodes(n.Nodes, text)));
        }

        private void Select(RadTreeNode node, bool cancelable)
        {
            if (node == SelectedNode)
            {
                return;
            }
            RadTreeViewCancelEventArgs args = new RadTreeViewCancelEventArgs();
            SelectedNodeChanging?.Invoke(this, args);
            if (args.Cancel && cancelable)
            {
                return;
            }
            _selecting = true;
            try
            {
                base.SelectedNode = node;
            }
            finally
            {
                _selecting = false;
            }
            SelectedNodeChanged?.Invoke(this, new RadTreeViewEventArgs(node));
        }

        internal void MoveSelectionOff(RadTreeNode removed)
        {
            for (TreeNode node = base.SelectedNode; node != null; node = node.Parent)
            {
                if (node == removed)
                {
                    Select((removed.NextNode ?? removed.PrevNode ?? removed.Parent) as RadTreeNode, false);
                    return;
                }
            }
        }

        protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
        {
            base.OnBeforeSelect(e);
            if (!_selecting)
            {
                RadTreeViewCancelEventArgs args = new RadTreeViewCancelEventArgs();
                SelectedNodeChanging?.Invoke(this, args);
                e.Cancel = args.Cancel;
            }
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
            if (!_selecting)
            {
                SelectedNodeChanged?.Invoke(this, new RadTreeViewEventArgs(e.Node as RadTreeNode));
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && GetNodeAt(e.Location) is RadTreeNode node)
            {
                SelectedNode = node;
            }
            base.OnMouseDown(e);
        }

        void ISupportInitialize.BeginInit() => SuspendLayout();
        void ISupportInitialize.EndInit() => ResumeLayout();
    }
}
