/*
 * Details-view list with one single-selectable row per product. Each row is keyed by the product
 * id through its Name and holds the list item in its Tag, which selectedItem, setSelected and
 * generatePreviews read back. Previews load asynchronously into a 32-pixel image list under that
 * same id.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QProductBrowse.Common;
using QProductBrowse.Interfaces;

namespace QProductBrowse.QProductBrowserForm
{
    /// <summary>The product list: a row for each family or size, with its preview when the product has one.</summary>
    internal class CProductListControl : ListView
    {
        public CProductListControl()
        {
            View = View.Details;
            FullRowSelect = true;
            MultiSelect = false;
            HideSelection = false;
            SmallImageList = new ImageList { ImageSize = new Size(32, 32) };
            Columns.Add("Name", 260);
            Columns.Add("Id", 120);
        }

        public IProductListItem selectedItem
        {
            get { return SelectedItems.Count > 0 ? (IProductListItem)SelectedItems[0].Tag : null; }
        }

        public void initializeList()
        {
            reset();
        }

        public void reset()
        {
            Items.Clear();
            SmallImageList.Images.Clear();
        }

        public void addItem(IProductListItem item)
        {
            Items.Add(new ListViewItem(new[] { item.productItem.name, item.productItem.id }) { Name = item.productItem.id, Tag = item });
        }

        public void setSelected(string id)
        {
            // Find matches the row Name, which is the product id. An unknown id selects nothing,
            // and if ids repeat only the first match is selected.
            ListViewItem[] found = Items.Find(id, false);
            if (found.Length > 0)
            {
                found[0].Selected = true;
                found[0].EnsureVisible();
            }
        }

        /// <summary>Asks for the rows' previews; each is shown as it loads.</summary>
        public void generatePreviews()
        {
            // Called from a worker, the method re-enters itself on the UI thread, because the rows
            // must be read on the control's thread.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(generatePreviews));
                return;
            }
            // The loop runs over a snapshot of the rows. Each callback captures its own row and
            // stores the image under the row's id before pointing the row at it.
            foreach (var row in Items.Cast<ListViewItem>().ToList())
            {
                CImageManager.Instance.LoadWireFrame(((IProductListItem)row.Tag).productItem, image => BeginInvoke(new MethodInvoker(() =>
                {
                    SmallImageList.Images.Add(row.Name, image);
                    row.ImageKey = row.Name;
                })));
            }
        }
    }
}
