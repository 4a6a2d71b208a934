/*
 * Backs the system type manager window with two SystemTypeListVM instances, one for piping and one
 * for HVAC. Both are built from the same line pattern and material lists, which are read once from
 * the document. The domain argument only picks the starting tab: HVAC opens tab 0 and anything
 * else opens tab 1. The OK command is enabled when every item in both lists is valid and at least
 * one item is edited or marked deleted, and Dispose and OnWindowLoaded pass on to both lists.
 */
using Autodesk.Revit.DB;
using Welvidor.BelviLix;
using Welvidor.RevitAPI.Element;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welvidor.BelviLix.ViewModels
{
    public class SystemTypeManagerVM : WindowVM, IDisposable
    {
        public SystemTypeManagerVM(Document doc, Domain domain)
        {
            // Read once and shared, so both lists offer the same choices.
            List<SimpleItemVM> patterns = GetLinePatterItems(doc);
            List<SimpleItemVM> materials = GetMaterialItems(doc);

            PipingSystemTypes = new SystemTypeListVM(doc, Domain.DomainPiping, patterns, materials);
            VentilationSystemTypes = new SystemTypeListVM(doc, Domain.DomainHvac, patterns, materials);

            OkButtonClickedCmd = new RelayCommand(OkClicked, CanOkClickedExecute);
            ColorChangeCmd = new RelayCommand(param => ColorChange(param));


            if (domain == Domain.DomainHvac)
                SelectedTab = 0;
            else
            {
                SelectedTab = 1;
            }

        }

        [RestorableProperty(IsNested = true)]
        public SystemTypeListVM PipingSystemTypes { get; private set; }

        [RestorableProperty(IsNested = true)]
        public SystemTypeListVM VentilationSystemTypes { get; private set; }

        public RelayCommand OkButtonClickedCmd { get; private set; }

        public RelayCommand ColorChangeCmd { get; private set; }

        public bool ShowColorChange
        {
            get { return PropertyValue<bool>("ShowColorChange"); }
            set { SetPropertyValue("ShowColorChange", value); }
        }

        public int ShowColorChangeResult
        {
            get { return PropertyValue<int>("ShowColorChangeResult"); }
            set { SetPropertyValue("ShowColorChangeResult", value); }
        }

        public Object ShowColorChangeTarget
        {
            get { return PropertyValue<Object>("ShowColorChangeTarget"); }
            set { SetPropertyValue("ShowColorChangeTarget", value); }
        }

        public int SelectedTab
        {
            get { return PropertyValue<int>("SelectedTab"); }
            set { SetPropertyValue("SelectedTab", value); }
        }
        
        public void Dispose()
        {
            if (PipingSystemTypes != null)
                PipingSystemTypes.Dispose();
            
            if (VentilationSystemTypes != null)
                VentilationSystemTypes.Dispose();
        }

        public override void OnWindowLoaded()
        {
            base.OnWindowLoaded();
            // The filter lists are refreshed again once the window has loaded, after the refresh
            // each list already ran in its constructor.
            PipingSystemTypes.FilterList.refresh();
            VentilationSystemTypes.FilterList.refresh();
        }

        #region Methods
        /// <summary>
        /// Gets line patterns and form a list from those
        /// </summary>
        /// <param name="doc"></param>
        /// <returns>collected patterns</returns>
        private List<SimpleItemVM> GetLinePatterItems(Document doc)
        {
            FilteredElementCollector linePatterns = new FilteredElementCollector(doc);

            List<LinePatternElement> patterns = linePatterns.OfClass(typeof(LinePatternElement)).Cast<LinePatternElement>().ToList();
            List<SimpleItemVM> patternsItems = new List<SimpleItemVM>();

            foreach (LinePatternElement pattern in patterns)
            {
                SimpleItemVM patternItem = new SimpleItemVM(pattern.Name, ElemId.GetValue(pattern.Id));
                patternsItems.Add(patternItem);
            }

            // Sorting happens before the "<No override>" entry with id -1 is inserted at index 0,
            // so the placeholder stays first whatever the sort order.
            patternsItems.Sort();
            SimpleItemVM emptyItem = new SimpleItemVM(CRevString.localStr(72630, "<No override>"), -1);

            patternsItems.Insert(0, emptyItem);

            return patternsItems;
        }

        /// <summary>
        /// Collects material items from project
        /// </summary>
        /// <param name="doc"></param>
        /// <returns>list of materials</returns>
        private List<SimpleItemVM> GetMaterialItems(Document doc)
        {
            FilteredElementCollector materials = new FilteredElementCollector(doc);

            List<Element> elements = materials.OfCategory(BuiltInCategory.OST_Materials).Cast<Element>().ToList();
            List<SimpleItemVM> materialItems = new List<SimpleItemVM>();

            foreach (Element mat in elements)
            {
                SimpleItemVM materialItem = new SimpleItemVM(mat.Name, ElemId.GetValue(mat.Id));
                materialItems.Add(materialItem);
            }
            
            materialItems.Sort();
            // Materials use "-" with id -1 as the empty entry, inserted after sorting in the same
            // way as the pattern placeholder.
            SimpleItemVM emptyItem = new SimpleItemVM("-", -1);
            materialItems.Insert(0, emptyItem);

            return materialItems;
        }

        /// <summary>
        /// Checks whether OK button can be clicked or not.
        /// Check validity of the properties.
        /// </summary>
        /// <param name="obj">button source</param>
        /// <returns>button status</returns>
        private bool CanOkClickedExecute(object obj)
        {
            // Validity is checked across both lists before edits are, so one invalid item disables
            // OK even if others were edited. When nothing is edited or deleted, the method also
            // returns false.
            if (!InUse) return true;

            foreach (SystemTypeItemVM p in PipingSystemTypes.SystemTypesLcv)
                if (!p.IsValid)
                    return false;

            foreach (SystemTypeItemVM v in VentilationSystemTypes.SystemTypesLcv)
                if (!v.IsValid)
                    return false;

            foreach (SystemTypeItemVM p in PipingSystemTypes.SystemTypesLcv)
                if (p.IsEdited || p.IsDeleted)
                    return true;

            foreach (SystemTypeItemVM v in VentilationSystemTypes.SystemTypesLcv)
                if (v.IsEdited || v.IsDeleted)
                    return true;

            return false;
        }

        private void ColorChange(object obj)
        {
            // The target is set before the flag so that anything reacting to ShowColorChange
            // already sees which object to recolour.
            ShowColorChangeTarget = obj;
            ShowColorChange = true;
        }

        private void OkClicked(object obj) { }

        #endregion
    }
}
