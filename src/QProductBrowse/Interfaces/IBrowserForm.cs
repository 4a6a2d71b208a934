/*
 * Lets the form director work on the browser window through its tree, list, info and preview
 * controls and its part-class, market-area and selection inputs. It also gives setters for status
 * text, tab state, data source and description languages, so the director need not depend on the
 * concrete form type.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using QProductBrowse.QProductBrowserForm;

namespace QProductBrowse.Interfaces
{
    /// <summary>The browser window's controls and setters that the form director drives.</summary>
    internal interface IBrowserForm
    {
        Form mainForm { get; }

        CProductTreeControl browseControl { get; }
        CProductListControl productListControl { get; }
        CProductInfoControl productInfoControl { get; }
        CGmModelControl gmModelControl { get; }

        CheckedListBox partClassControl { get; }
        ComboBox MarketAreaControl { get; }
        Button productSelectionControl { get; }
        CheckBox sizeSelectionControl { get; }

        void setStatusText(string text);
        void setProductControlsVisibility(bool visible);
        void setTabControlState(bool enabled);
        void setDataSourceSettings(string source, bool useCloud);
        void setDescriptionLanguages(Dictionary<int, string> languages, int selectedId);
        void refreshProductList();
    }
}
