using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix
{
    public partial class CRevUtil
    {
        /// <summary>
        /// The Revit category of an engine category: the one that getRfaCategoryId maps to it.
        /// </summary>
        public static BuiltInCategory getBuiltInCategory(global::CQpd.rfaCategoryId category)
        {
            if (category == default(global::CQpd.rfaCategoryId))
                return BuiltInCategory.INVALID;
            foreach (BuiltInCategory bic in Enum.GetValues(typeof(BuiltInCategory)))
            {
                if (bic != BuiltInCategory.INVALID && getRfaCategoryId(bic) == category)
                    return bic;
            }
            return BuiltInCategory.INVALID;
        }

        /// <summary>
        /// The engine's name of a part class, or its number when the engine does not name it.
        /// </summary>
        public static string getPartClassName(int partClass)
        {
            return Enum.IsDefined(typeof(global::CQpd.partClassId), partClass)
                ? ((global::CQpd.partClassId)partClass).ToString()
                : partClass.ToString();
        }

        /// <summary>
        /// Lets the user choose one of the elements in the element list window, the initial ones
        /// marked; null when cancelled or nothing is chosen.
        /// </summary>
        public static T askElement<T>(List<T> initial, List<T> elements, string title) where T : Element
        {
            List<SimpleItemVM> items = elements.Select(e => new SimpleItemVM(e.Name, e.Id.Value) { IsSelected = initial.Contains(e) }).ToList();
            CRevElementListVM<SimpleItemVM> vm = new CRevElementListVM<SimpleItemVM>(items);
            ElementListWindow win = new ElementListWindow();
            win.Title = title;
            if (!WindowManager.Instance.ShowWindow(win, vm, "CRevUtil::askElement", false) || vm.SelectedElem == null)
                return null;
            return elements[items.IndexOf(vm.SelectedElem)];
        }

        /// <summary>
        /// Makes the document the active one in Revit; a document never saved has no path to
        /// activate and stays as it is.
        /// </summary>
        private static void changeActiveUiDoc(Autodesk.Revit.UI.UIApplication uiApp, Document doc)
        {
            if (!string.IsNullOrEmpty(doc.PathName))
                uiApp.OpenAndActivateDocument(doc.PathName);
        }

        /// <summary>
        /// Adds the shared parameters to the family of the element (a family instance), for its
        /// category and part class; false when the element is no family instance or adding fails.
        /// </summary>
        public static bool addSharedParametersToFamily(CRevElement element, CRevDocument rdoc, List<Welvidor.RevitCommonUtils.CSharedParamId> paramIds)
        {
            FamilyInstance instance = element.element as FamilyInstance;
            if (instance == null)
                return false;
            return CRevFamilyDocument.addSharedParameters(instance.Symbol.Family, (BuiltInCategory)element.category64, element.PartTypeQpd, paramIds);
        }
    }
}
