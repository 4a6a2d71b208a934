/*
 * Holds the editable list of MEP system types for one domain, piping or HVAC, and filters that
 * list by system classification. The constructor reads every system type that the document maps to
 * plumbing or mechanical systems and wraps each one in a SystemTypeItemVM. It subscribes to each
 * item's change events and gives the item a bit-flag FilterId per classification, which the filter
 * list and SystemTypesLcv then use to decide what is visible. An edit made on one item is copied
 * to every other selected item in the view, and the shared selfChange flag stops those copies from
 * re-entering the handlers. Duplicate and Remove change the same systemTypeItems list that the
 * view wraps, and Dispose detaches the handlers from the items in that list.
 */
using Autodesk.Revit.DB;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Utils;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace Welvidor.BelviLix.ViewModels
{
    public class SystemTypeListVM : VMBase, IDisposable
    {
        /// <summary>
        /// The pattern and material lists are handed to each item as they are passed in, so a
        /// caller can share one set across several list view models.
        /// </summary>
        public SystemTypeListVM(Document doc, Domain dom, List<SimpleItemVM> patterns, List<SimpleItemVM> materials)
        {
            document = doc;
            domain = dom;
            linePatterns = patterns;
            materialItems = materials;

            systemTypeItems = new List<SystemTypeItemVM>();
            systemClassItems = new List<SimpleItemVM>();

            // Fluids exist only for piping; for HVAC allFluids stays null, and that null is what
            // each item and each duplicate receives.
            allFluids = null;
            if (domain == Domain.DomainPiping)
                allFluids = CRevFluid.getAllFluidTypes(doc);

            // Maps each system type id to the systems that use it; the discipline comes from the
            // domain, Plumbing for piping and Mechanical for anything else.
            Dictionary<ElementId, List<MEPSystem>> systemTypes = null;
            if (domain == Domain.DomainPiping)
                systemTypes = ElementIter.MEPSystemsOfSystemTypeMapping(doc, ViewDiscipline.Plumbing);
            else
                systemTypes = ElementIter.MEPSystemsOfSystemTypeMapping(doc, ViewDiscipline.Mechanical);

            usedClassifications = new Dictionary<MEPSystemClassification, int>();
            // i counts the distinct classifications seen so far and chooses the next bit for the
            // filter id.
            int i = 0;
            foreach (KeyValuePair<ElementId, List<MEPSystem>> p in systemTypes)
            {
                Element elem = doc.GetElement(p.Key);
                // Ids whose element can't be found in the document are skipped without creating an
                // item.
                if (elem == null) continue;

                MEPSystemType st = (MEPSystemType)elem;
                // The last argument records whether any system uses this type, which Remove later
                // reads as ContainsSystems to refuse deletion.
                SystemTypeItemVM item = new SystemTypeItemVM(st, allFluids, linePatterns, materialItems, p.Value.Count > 0);
                InitEvents(item);
                systemTypeItems.Add(item);

                string classifStr = null;
                // An item whose classification parameter can't be read gets no filter id and no
                // classification text here.
                if (CElementParameters.tryGetValue(st, BuiltInParameter.RBS_SYSTEM_CLASSIFICATION_PARAM, ref classifStr))
                {
                    SimpleItemVM classItem = new SimpleItemVM(classifStr);

                    // The first type of each classification claims a new bit and adds one entry to
                    // the filter list, and later types of the same classification reuse that bit.
                    // For example, three types classified A, B, A get filter ids 1, 2, 1, and the
                    // filter list shows two entries with ids 1 and 2.
                    if (!usedClassifications.ContainsKey(st.SystemClassification))
                    {
                        int val = 0;
                        val = 1 << i;
                        ++i;
                        usedClassifications.Add(st.SystemClassification, val);
                        classItem.Id = val;
                        item.FilterId = val;
                        systemClassItems.Add(classItem);
                    } else
                    {
                        item.FilterId = usedClassifications[st.SystemClassification];
                    }

                    item.SystemClassificationStr = classifStr;
                }
            }

            // The filter list is built from the classification entries collected above, so its
            // item ids match the FilterId bits stored on the items.
            FilterList = CRevFilterListVM.genericFilterList(systemClassItems);
            FilterList.useSelectAllAndNoneButtons();
            FilterList.refresh();

            // The view wraps systemTypeItems itself, so items inserted into or removed from that
            // list appear in the view after RefreshSafe.
            SystemTypesLcv = new ListCollectionView(systemTypeItems);
            SystemTypesLcv.CustomSort = new SystemTypeNameComparer();
            SystemTypesLcv.Filter = o => SystemListItemVisible(o);
            // Starts with no current item, so no type is selected when the list opens.
            SystemTypesLcv.MoveCurrentTo(null);
            // The filter is re-evaluated after every filter change so the visible rows follow the
            // checked classifications.
            FilterList.actionChangedFilter = o => SystemTypesLcv.RefreshSafe();

            DuplicateCmd = new RelayCommand(param => Duplicate(param));
            RemoveCmd = new RelayCommand(param => Remove(param));
        }

        public RelayCommand DuplicateCmd { get; private set; }

        public RelayCommand RemoveCmd { get; private set; }

        [RestorableProperty(IsNested = true)]
        public CRevFilterListVM FilterList { get; private set; }

        public ListCollectionView SystemTypesLcv { get; private set; }

        public ListCollectionView SystemClassificationLcv { get; private set; }

        public bool ShowErrorMessage
        {
            get { return PropertyValue(() => ShowErrorMessage); }
            set
            {
                SetPropertyValue(() => ShowErrorMessage, value);
            }
        }

        public string ErrorMessage
        {
            get { return PropertyValue(() => ErrorMessage); }
            set
            {
                SetPropertyValue(() => ErrorMessage, value);
            }
        }

        public void Dispose()
        {
            UnRegisterEvents();
        }

        /// <summary>
        /// Filter callback for SystemTypesLcv: an item is shown when the filter list reports its
        /// FilterId bit as active.
        /// </summary>
        private bool SystemListItemVisible(object obj)
        {
            if (obj == null) return false;

            SystemTypeItemVM sys = (SystemTypeItemVM)obj;
            return FilterList.isFilterItemActive(sys.FilterId);
        }

        /// <summary>
        /// Handles the remove command in this order. A second remove on an item already marked
        /// deleted restores it, and a new unsaved item is taken out of the list. A type that is in
        /// use, or the last of its classification, is refused with a message. Any other type is
        /// only marked deleted and stays in the list.
        /// </summary>
        private void Remove(object obj)
        {
            SystemTypeItemVM sys = (SystemTypeItemVM)obj;

            if (sys.IsDeleted)
            {
                sys.IsDeleted = false;
                return;
            }

            if (sys.IsNew)
            {
                // Switch current item before remove the item.
                // because EVM.IsSelected is not set to false when an item is deleted.
                SystemTypesLcv.MoveCurrentToPrevious();
                systemTypeItems.Remove(sys);
                SystemTypesLcv.RefreshSafe();
                return;
            }

            if (sys.ContainsSystems)
            {
                // Setting ShowErrorMessage to true and straight back to false leaves it false, so
                // the same flag can signal the next refused action.
                ErrorMessage = CRevString.localStr(72618, "The selected system type is in use and cannot be deleted.");
                ShowErrorMessage = true;
                ShowErrorMessage = false;
                return;
            }

            if (IsSystemTypeRemovingAllowed(sys.SystemType))
            {
                sys.IsDeleted = true;
            }
            else
            {
                ErrorMessage = CRevString.localStr(72620, "The last system type for each system classification cannot be deleted.");
                ShowErrorMessage = true;
                ShowErrorMessage = false;
            }
        }

        /// <summary>
        /// Checks whether deleting is allowed based on number of remaining type for the similar system classification.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        bool IsSystemTypeRemovingAllowed(MEPSystemType type)
        {
            //should left at least one type for specific system classification.
            int remainingSys = 0;
            // Counts the other items of the same classification that are not marked deleted,
            // skipping the item being removed by id. For example, with types X and Y both
            // classified A and Y already marked deleted, removing X finds 0 and is refused.
            foreach (SystemTypeItemVM item in systemTypeItems)
            {   
                if(item.SystemType.Id == type.Id)
                    continue;

                if (item.IsDeleted)
                  continue;

               // collect how many type left for Classification which we want to remove.
               if(item.SystemType.SystemClassification == type.SystemClassification)
                    remainingSys++;
            }

            if (remainingSys > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Every handler attached here must also be detached in UnRegisterEvents, which runs from
        /// Dispose.
        /// </summary>
        private void InitEvents(SystemTypeItemVM systemItem)
        {
            systemItem.CalculationModeList.CurrentChanged += CalculationModeList_CurrentChanged;
            systemItem.AbbrevationChanged += Item_AbbrevationChanged;
            systemItem.FluidChanged += Item_FluidChanged;
            systemItem.TempereatureChanged += Item_TemperatureChanged;
            systemItem.NameValidation += Item_NameChanged;
            systemItem.WeightChanged += Item_WeightChanged;
            systemItem.PatternChanged += Item_PatternChanged;
            systemItem.MaterialChanged += Item_MaterialChanged;
            systemItem.ColorOverridenChanged += Item_ColorOverridenChanged;
            systemItem.AskClassification += Item_AskClassification;
        }

        /// <summary>
        /// Only items that are still in systemTypeItems at this point are detached.
        /// </summary>
        private void UnRegisterEvents()
        {
            foreach (SystemTypeItemVM item in systemTypeItems)
            {
                item.CalculationModeList.CurrentChanged -= CalculationModeList_CurrentChanged;
                item.AbbrevationChanged -= Item_AbbrevationChanged;
                item.FluidChanged -= Item_FluidChanged;
                item.TempereatureChanged -= Item_TemperatureChanged;
                item.NameValidation -= Item_NameChanged;
                item.WeightChanged -= Item_WeightChanged;
                item.PatternChanged -= Item_PatternChanged;
                item.MaterialChanged -= Item_MaterialChanged;
                item.ColorOverridenChanged -= Item_ColorOverridenChanged;
                item.AskClassification -= Item_AskClassification;
            }
        }
        
        /// <summary>
        /// duplicates the object and place it next
        /// </summary>
        /// <param name="obj"></param>
        private void Duplicate(object obj)
        {
            SystemTypeItemVM currentType = (SystemTypeItemVM)obj;

            // The copy gets a name that no existing item uses and is built from the source item
            // with the same fluid, pattern and material lists.
            string newName = CreateNewSystemTypeName(currentType.Name.ValueString);
            SystemTypeItemVM duplicated = new SystemTypeItemVM(newName, currentType, allFluids, linePatterns, materialItems);
            int ind = systemTypeItems.IndexOf(currentType);

            InitEvents(duplicated);
            // The copy reuses the source's classification bit, so the current filter shows or
            // hides it together with the source.
            if (usedClassifications.ContainsKey(currentType.SystemType.SystemClassification))
                duplicated.FilterId = usedClassifications[currentType.SystemType.SystemClassification];

            // Inserted right after the source so it appears next to it; the refresh has to come
            // before MoveCurrentTo so the view already contains the new item.
            systemTypeItems.Insert(ind + 1, duplicated);
            SystemTypesLcv.RefreshSafe();
            SystemTypesLcv.MoveCurrentTo(duplicated);
        }

        /// <summary>
        /// Creates a unique name for cloned system type
        /// </summary>
        /// <param name="oldName"></param>
        /// <returns></returns>
        string CreateNewSystemTypeName(string oldName)
        {
            // If increaseNumberEndOfStr changes the name, the result is the first candidate;
            // otherwise " 1" is appended, so a name N it leaves unchanged becomes "N 1".
            string newName = CRevString.increaseNumberEndOfStr(oldName);
            if (!newName.Equals(oldName, StringComparison.Ordinal))
                oldName = newName;
            else
                oldName += " 1";

            // Keeps increasing the trailing number until no item in systemTypeItems, deleted ones
            // included, has the candidate name.
            while (true)
            {
                SystemTypeItemVM item = systemTypeItems.Where((i => i.Name.Value == oldName)).FirstOrDefault();
                if (item == null)
                    break;

                oldName = CRevString.increaseNumberEndOfStr(oldName);
            }

            return oldName;
        }


        /// <summary>
        /// When the calculation mode changes on one item, the mode with the same Id becomes current
        /// on every selected item in the view, and each of those items rechecks its edited state.
        /// </summary>
        private void CalculationModeList_CurrentChanged(object sender, EventArgs e)
        {
            if (!InUse) return;
            // update all selected items
            if (!selfChange)
            {
                // selfChange is raised before other items are touched, so their own change events
                // return at once instead of propagating again.
                selfChange = true;
                ListCollectionView changedList = (ListCollectionView)sender;
                SimpleItemVM m = (SimpleItemVM)changedList.CurrentItem;
                foreach (SystemTypeItemVM item in SystemTypesLcv)
                {
                    if (item.IsSelected)
                    {
                        foreach (SimpleItemVM mm in item.CalculationModeList)
                        {
                            if (mm.Id == m.Id)
                            {
                                // The handler is detached while the current entry moves so that
                                // this list's CurrentChanged doesn't call back into this method.
                                item.CalculationModeList.CurrentChanged -= CalculationModeList_CurrentChanged;
                                item.CalculationModeList.MoveCurrentTo(mm);
                                item.CalculationModeList.CurrentChanged += CalculationModeList_CurrentChanged;
                            }
                        }

                        item.CheckEdited();
                    }
                }

                selfChange = false;
            }
        }

        /// <summary>
        /// Copies the chosen line pattern, matched by Id, to every selected item whose pattern list
        /// exists; a null current pattern ends the call without changes. Item_MaterialChanged,
        /// Item_WeightChanged and Item_FluidChanged follow the same steps for their own lists.
        /// </summary>
        private void Item_PatternChanged(SystemTypeItemVM item)
        {
            if (!InUse) return;

            if (!selfChange)
            {
                selfChange = true;
                SimpleItemVM patternItem = (SimpleItemVM)item.PatternList.CurrentItem;

                if (patternItem == null)
                {
                    // selfChange has to be reset on every exit, or all later change events would
                    // be ignored.
                    selfChange = false;
                    return;
                }

                foreach (SystemTypeItemVM systemItem in SystemTypesLcv)
                {
                    if (systemItem.IsSelected)
                    {
                        if (systemItem.PatternList == null) continue;

                        foreach (SimpleItemVM mm in systemItem.PatternList)
                        {
                            if (mm.Id == patternItem.Id)
                            {
                                systemItem.PatternList.MoveCurrentTo(mm);
                                break;
                            }
                        }
                    }
                }

                selfChange = false;
            }
        }

        private void Item_MaterialChanged(SystemTypeItemVM item)
        {
            if (!InUse) return;

            if (!selfChange)
            {
                selfChange = true;
                SimpleItemVM materialItem = (SimpleItemVM)item.MaterialList.CurrentItem;

                if (materialItem == null)
                {
                    selfChange = false;
                    return;
                }

                foreach (SystemTypeItemVM systemItem in SystemTypesLcv)
                {
                    if (systemItem.IsSelected)
                    {
                        if (systemItem.MaterialList == null) continue;

                        foreach (SimpleItemVM mm in systemItem.MaterialList)
                        {
                            if (mm.Id == materialItem.Id)
                            {
                                systemItem.MaterialList.MoveCurrentTo(mm);
                                break;
                            }
                        }
                    }
                }

                selfChange = false;
            }
        }

        private void Item_WeightChanged(SystemTypeItemVM item)
        {
            if (!InUse) return;

            if (!selfChange)
            {
                selfChange = true;
                SimpleItemVM weightItem = (SimpleItemVM)item.WeightList.CurrentItem;

                if (weightItem == null)
                {
                    selfChange = false;
                    return;
                }

                foreach (SystemTypeItemVM systemItem in SystemTypesLcv)
                {
                    if (systemItem.IsSelected)
                    {
                        if (systemItem.WeightList == null) continue;

                        foreach (SimpleItemVM mm in systemItem.WeightList)
                        {
                            if (mm.Id == weightItem.Id)
                            {
                                systemItem.WeightList.MoveCurrentTo(mm);
                                break;
                            }
                        }
                    }
                }

                selfChange = false;
            }
        }

        /// <summary>
        /// Copies the abbreviation text directly to every selected item in the view.
        /// </summary>
        private void Item_AbbrevationChanged(SystemTypeItemVM item)
        {
            if (!InUse) return;

            if (!selfChange)
            {
                selfChange = true;

                // update all selected items
                foreach (SystemTypeItemVM other in SystemTypesLcv)
                {
                    if (other.IsSelected)
                        other.Abbreviation = item.Abbreviation;
                }

                selfChange = false;
            }
        }

        private void Item_FluidChanged(SystemTypeItemVM item)
        {
            if (!InUse) return;

            if (!selfChange)
            {
                selfChange = true;
                SimpleItemVM fluidItem = (SimpleItemVM)item.FluidList.CurrentItem;

                if (fluidItem == null)
                {
                    selfChange = false;
                    return;
                }

                foreach (SystemTypeItemVM systemItem in SystemTypesLcv)
                {
                    if (systemItem.IsSelected)
                    {
                        if (systemItem.FluidList == null) continue;

                        foreach (SimpleItemVM fm in systemItem.FluidList)
                        {
                            if (fm.Id == fluidItem.Id)
                            {
                                systemItem.FluidList.MoveCurrentTo(fm);
                                break;
                            }
                        }
                    }
                }

                selfChange = false;
            }
        }

        /// <summary>
        /// Temperatures are matched by value within 0.0001 rather than by Id, so another item's
        /// entry with the same temperature is picked even if its Id differs.
        /// </summary>
        private void Item_TemperatureChanged(SystemTypeItemVM item)
        {
            if (!InUse) return;

            if (!selfChange)
            {
                selfChange = true;
                SimpleItemVM tempItem = (SimpleItemVM)item.TemperatureList.CurrentItem;

                if (tempItem == null)
                {
                    selfChange = false;
                    return;
                }

                foreach (SystemTypeItemVM systemItem in SystemTypesLcv)
                {
                    if (systemItem.IsSelected)
                    {
                        if (systemItem.TemperatureList == null) continue;

                        foreach (SimpleItemVM temp in systemItem.TemperatureList)
                        {
                            if (Math.Abs(temp.ValueDouble - tempItem.ValueDouble) < 0.0001)
                            {
                                systemItem.TemperatureList.MoveCurrentTo(temp);
                                break;
                            }
                        }
                    }
                }

                selfChange = false;
            }
        }

        /// <summary>
        /// Copies the colour override flag to each selected item and has each one recheck its
        /// edited state.
        /// </summary>
        private void Item_ColorOverridenChanged(SystemTypeItemVM item)
        {
            if (!InUse) return;

            // update all selected items
            if (!selfChange)
            {
                selfChange = true;

                foreach (SystemTypeItemVM other in SystemTypesLcv)
                {
                    if (other.IsSelected)
                    {
                        other.IsColorOverride = item.IsColorOverride;
                        other.CheckEdited();
                    }
                }

                selfChange = false;
            }
        }

        /// <summary>
        /// Validates the name
        /// </summary>
        /// <param name="item"></param>
        /// <returns>true, if name is unique, false if same name is already in the list</returns>
        private bool Item_NameChanged(SystemTypeItemVM item)
        {
            // Compares the name, with only spaces trimmed at both ends and case ignored under the
            // current culture, against every item the view shows. For example, renaming an item to
            // " supply " while "Supply" is shown gives a count of 2 and returns false.
            if (!InUse)
                return true;

            int counter = 0;

            foreach (SystemTypeItemVM other in SystemTypesLcv)
            {
                string otherName = other.Name.ValueString.Trim(' ');
                string itemName = item.Name.ValueString.Trim(' ');

                if (otherName.Equals(itemName, StringComparison.CurrentCultureIgnoreCase))
                    counter++;
            }

            // the item itself is counted once, so a unique name gives 1
            if (counter > 1)
                return false;

            return true;
        }

        /// <summary>
        /// Gets selected item system classification
        /// </summary>
        /// <returns>systems classifications list</returns>
        List<int> GetSelectedSystemClassifications()
        {
            // Collects each distinct classification of the selected items that have a system type,
            // as its integer value; this list limits the choices in Item_AskClassification.
            List<int> systemClassifications = new List<int>();
            foreach (SystemTypeItemVM item in SystemTypesLcv)
            {
                if(item.IsSelected && item.SystemType != null)
                {
                    int classif = (int)item.SystemType.SystemClassification;
                    if (!systemClassifications.Contains(classif))
                        systemClassifications.Add(classif);
                }
            }

            return systemClassifications;
        }

        /// <summary>
        /// Ask system classification when classification button clicked
        /// </summary>
        /// <param name="item"></param>
        /// <returns>klassification found or not</returns>
        private bool Item_AskClassification(SystemTypeItemVM item)
        {
            // When InUse is false, the method reports success without opening anything.
            if (!InUse)
            
            return true;
            
            var systemClassifications = GetSelectedSystemClassifications();
            // With no selected item there is nothing to classify, so false is returned before any
            // selection starts.
            if (systemClassifications.Count == 0)
                return false;

            CRevDocument doc = CRevDocument.get(document);

            // The item's current values seed the selection and come back changed through the ref
            // arguments when selectSystemClassification succeeds.
            string classificationSel = item.Classification.Classification;
            string classSel = item.Classification.Class;
            string codeSel = item.Classification.Code;
            string typeSel = item.Classification.Type;
            string abbrSel = item.Classification.Abbreviation;

            CRevClassificationHandler.AdditionalErrorCodes errors;
            if (false == CRevClassificationHandler.selectSystemClassification(doc,
                systemClassifications,
                ref classificationSel,
                ref classSel,
                ref codeSel,
                ref typeSel,
                ref abbrSel,
                out errors))
            {
                // Only the missing active classification case gets a message; every other failure
                // returns false without one.
                if (errors == CRevClassificationHandler.AdditionalErrorCodes.NoActiveClassification)
                {
                    ErrorMessage = CRevString.localStr(71220, "There is no active classification available. Define active classification for the dataset.");
                    ShowErrorMessage = true;
                    ShowErrorMessage = false;
                }
                return false;
            }

            item.Classification.Classification = classificationSel;
            item.Classification.Class = classSel;
            item.Classification.Code = codeSel;
            item.Classification.Type = typeSel;
            item.Classification.Abbreviation = abbrSel;

            // Each selected item, including the clicked one if it is selected, receives its own
            // new SystemClassificationCodeItemVM built from the chosen values and rechecks its
            // edited state.
            foreach (SystemTypeItemVM checkItem in SystemTypesLcv)
            {
                if (checkItem.IsSelected)
                {
                    checkItem.Classification = new SystemClassificationCodeItemVM(item.Classification);
                    checkItem.CheckEdited();
                }
            }
            return true;
        }

        /// <summary>
        /// Maps each classification found during construction to its filter bit; Duplicate reads it
        /// to give copies the same bit.
        /// </summary>
        private Dictionary<MEPSystemClassification, int> usedClassifications;
        private List<SystemTypeItemVM> systemTypeItems;
        private List<SimpleItemVM> linePatterns;
        private List<SimpleItemVM> materialItems;
        private List<SimpleItemVM> systemClassItems;
        /// <summary>
        /// Null for HVAC lists.
        /// </summary>
        private List<CRevFluid> allFluids;
        /// <summary>
        /// True while a handler is copying a change to other selected items; every propagation
        /// handler checks it to stop re-entry.
        /// </summary>
        bool selfChange;
        Domain domain;
        Document document;
    }
}
