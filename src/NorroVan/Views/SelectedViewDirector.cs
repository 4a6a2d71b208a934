/*
 * Makes sure the active Revit view is one of the given view types, and lets the user pick one from
 * a dialog when it is not. Matching views that are not templates are collected and sorted by a
 * family-and-name key, and the first one is preselected.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using BelviLix.Plugins.Features1.UI.Views.Behavior;
using BelviLix.Plugins.Features1.UI.Views;

namespace NorroVan.Views
{
    class SelectedViewDirector
    {
        Autodesk.Revit.UI.UIDocument _uiDoc;
        Autodesk.Revit.DB.Document _doc;
        public SelectedViewDirector(Autodesk.Revit.UI.UIDocument uiDoc)
        {
            _uiDoc = uiDoc;
            _doc = uiDoc.Document;
        }
        public void Execute(List<ViewType> viewTypes, Window owner)
        {
            // A null view gives a null ViewType, which matches no type.
            var isMatchView = new System.Predicate<View>(v => viewTypes.Any(t => t == v?.ViewType));
            var active_view = _uiDoc.ActiveView;
            
            if (isMatchView(active_view))
            {
                return;
            }
            var collector = new FilteredElementCollector(_doc).OfCategory(BuiltInCategory.OST_Views).WhereElementIsNotElementType();
            // The sort key is the family parameter's display value, then ": ", then the view name,
            // for example "Section: A", compared with NaturalStringOrderComparer.
            var views = collector.ToElements().OfType<View>().Where(t => !t.IsTemplate && (isMatchView?.Invoke(t) ?? false)).OrderBy(t=>t.get_Parameter(BuiltInParameter.ELEM_FAMILY_PARAM).AsValueString()+": "+t.Name, new NaturalStringOrderComparer()).ToList();
            //过滤出剖面与视图
            var vm = new SelectedViewVm();
            var window = new WinSelectedViews();
            // With no matching views the list is empty and nothing is preselected.
            vm.SelectedView = views.FirstOrDefault();
            vm.Views = views;
            window.Owner = owner;
            window.DataContext = vm;
            var result = window.ShowDialog();
            // When cancelled the active view is left as it was.
            if (result == true)
            {
                _uiDoc.ActiveView = vm.SelectedView;
            }
        }
    }
}
