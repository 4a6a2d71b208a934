using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix
{
    public partial class CRevPreviewControl
    {
        /// <summary>
        /// Offers the given views (templates left out) in the view selector; the first one is
        /// chosen when none is yet.
        /// </summary>
        public void createViewList(IEnumerable<View> views)
        {
            List<SimpleItemVM> items = new List<SimpleItemVM>();
            foreach (View view in views)
            {
                if (view != null && !view.IsTemplate)
                {
                    items.Add(new SimpleItemVM(view.Name, ElemId.GetValue(view.Id)));
                }
            }
            m_controlVM.Views = items;
            if (items.Count > 0 && m_controlVM.SelectedViewId == 0)
            {
                m_controlVM.SelectedViewId = items[0].Id;
            }
        }
    }
}
