using System.Reflection;

using Welvidor.BelviLix.GUI.Interfaces.Markers;
using Welvidor.RevitAPI.Element;
using Welvidor.WPFAPI.ViewModels;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Revit: GUI - Revit View Item View Model.
    /// </summary>
    [DefaultMember("Item")]
    public class CRevViewItemVM : SimpleItemVM
    {
        /// <summary>
        /// Revit the view
        /// </summary>
        public View view { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">Name of Revit view.</param>
        /// <param name="id">Element id of Revit view.</param>
        public CRevViewItemVM(string name, long id) : base(name, id)
        {
            // Items built only from a name and id carry no Revit view, so code that uses view must
            // check it for null.
            this.view = null;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="view">Revit view.</param>
        public CRevViewItemVM(View view) : base(view.Name, ElemId.GetValue(view.Id))
        {
            this.view = view;
        }
    }
}
