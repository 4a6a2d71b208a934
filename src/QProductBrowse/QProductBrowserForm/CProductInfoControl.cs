/*
 * Read-only multiline text box showing the product on separate lines: name, id, type, part class,
 * then its market codes comma-joined. A null market list gives an empty last line.
 */
using System.Windows.Forms;
using QProductBrowse.Interfaces;

namespace QProductBrowse.QProductBrowserForm
{
    /// <summary>The shown product's data.</summary>
    internal class CProductInfoControl : TextBox
    {
        public CProductInfoControl()
        {
            Multiline = true;
            ReadOnly = true;
            ScrollBars = ScrollBars.Vertical;
        }

        public void reset()
        {
            Text = "";
        }

        public void display(IProductItem item)
        {
            var p = item.productItem;
            Lines = new[] { p.name, p.id, p.type, p.pcId().ToString(), string.Join(", ", p.markets ?? new string[0]) };
        }
    }
}
