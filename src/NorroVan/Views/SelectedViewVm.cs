using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace NorroVan.Views
{
    /// <summary>
    /// The views offered to become the active view, and the one picked.
    /// </summary>
    public class SelectedViewVm
    {
        public List<View> Views { get; set; }

        public View SelectedView { get; set; }
    }
}
