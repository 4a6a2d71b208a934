using System.Windows.Forms;
using QProductBrowse.Interfaces;

namespace QProductBrowse.QProductBrowserForm
{
    /// <summary>The browse tree: database, product classes and groups, each node under its owner.</summary>
    internal class CProductTreeControl : TreeView
    {
        public bool enabled
        {
            get { return Enabled; }
            set { Enabled = value; }
        }

        /// <summary>A node to put in the place of the browse node that the initial selection is in, opened.</summary>
        public static IProductBrowseItem createPreviousBrowseNode(IProductBrowseItem node, bool expanded)
        {
            return new CProductItem(node.productItem) { draft = !expanded };
        }

        public void reset()
        {
            Nodes.Clear();
        }

        public void sort()
        {
            Sort();
        }

        public void addNode(IProductBrowseItem item)
        {
            var node = new TreeNode(item.productItem.name) { Name = item.productItem.id, Tag = item };
            TreeNode[] owners = Nodes.Find(item.productItem.parentId ?? "", true);
            (owners.Length > 0 ? owners[0].Nodes : Nodes).Add(node);
        }

        public void replaceNode(IProductBrowseItem item)
        {
            foreach (TreeNode node in Nodes.Find(item.productItem.id, true))
            {
                node.Tag = item;
                node.Text = item.productItem.name;
                if (!item.draft)
                {
                    node.Expand();
                }
            }
        }

        /// <summary>Selects the node of the id and brings it into view.</summary>
        public void showNode(string id)
        {
            TreeNode[] found = Nodes.Find(id, true);
            if (found.Length > 0)
            {
                SelectedNode = found[0];
                found[0].EnsureVisible();
            }
        }
    }
}
