// Stand-in for the framework's titled tree panel (gfiappframeworkex.TreeNavigationPanelEx):
// a caption over a tree, with the tree members the page sets.
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace gfiappframeworkex
{
    public class TreeNavigationPanelEx : UserControl
    {
        private readonly Label caption = new Label();
        private readonly TreeView tree = new TreeView();
        private Font boldFont;

        /// <summary>
        /// Raised when a node is chosen by a click or through SelectedNode; the chosen node is shown bold.
        /// </summary>
        public event TreeViewEventHandler AfterSelect;

        public TreeNavigationPanelEx()
        {
            caption.Dock = DockStyle.Top;
            caption.Font = new Font(Font, FontStyle.Bold);
            tree.Dock = DockStyle.Fill;
            tree.BorderStyle = BorderStyle.None;
            tree.AfterSelect += tree_AfterSelect;
            Controls.Add(tree);
            Controls.Add(caption);
        }

        public string Title
        {
            get { return caption.Text; }
            set { caption.Text = value; }
        }

        public TreeNodeCollection Nodes
        {
            get { return tree.Nodes; }
        }

        public TreeNode SelectedNode
        {
            get { return tree.SelectedNode; }
            set { tree.SelectedNode = value; }
        }

        public ImageList Images
        {
            get { return tree.ImageList; }
            set { tree.ImageList = value; }
        }

        public bool HotTracking
        {
            get { return tree.HotTracking; }
            set { tree.HotTracking = value; }
        }

        public bool LabelEdit
        {
            get { return tree.LabelEdit; }
            set { tree.LabelEdit = value; }
        }

        public bool ShowLines
        {
            get { return tree.ShowLines; }
            set { tree.ShowLines = value; }
        }

        public bool ShowRootLines
        {
            get { return tree.ShowRootLines; }
            set { tree.ShowRootLines = value; }
        }

        public IComparer NodeSorter
        {
            get { return tree.TreeViewNodeSorter; }
            set { tree.TreeViewNodeSorter = value; }
        }

        public ContextMenuStrip TreeContextMenu
        {
            get { return tree.ContextMenuStrip; }
            set { tree.ContextMenuStrip = value; }
        }

        public void UnBoldAll()
        {
            UnBold(tree.Nodes);
        }

        private static void UnBold(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                node.NodeFont = null;
                UnBold(node.Nodes);
            }
        }

        private void tree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (null == boldFont)
                boldFont = new Font(tree.Font, FontStyle.Bold);
            UnBoldAll();
            e.Node.NodeFont = boldFont;
            if (null != AfterSelect)
                AfterSelect(this, e);
        }
    }
}
