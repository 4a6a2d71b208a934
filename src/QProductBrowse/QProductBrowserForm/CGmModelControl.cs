/*
 * Zoomed picture box whose display clears the old preview, then queues the new item's image. The
 * loader calls back off the UI thread, so BeginInvoke marshals the assignment.
 */
using System.Windows.Forms;
using QProductBrowse.Common;
using QProductBrowse.Interfaces;

namespace QProductBrowse.QProductBrowserForm
{
    /// <summary>The shown product's geometry preview (its wireframe image).</summary>
    internal class CGmModelControl : PictureBox
    {
        public CGmModelControl()
        {
            SizeMode = PictureBoxSizeMode.Zoom;
        }

        public void reset()
        {
            Image = null;
        }

        public void display(IProductItem item)
        {
            reset();
            CImageManager.Instance.LoadWireFrame(item.productItem, image => BeginInvoke(new MethodInvoker(() => Image = image)));
        }
    }
}
