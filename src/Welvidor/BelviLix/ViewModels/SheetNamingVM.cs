/*
 * Holds a five-part sheet naming pattern: the first, third and fifth parts are free text, and the
 * second and fourth are choices from one shared option list. The constructor appends a "Not
 * defined" option to that list and copies a SchematicSheetNaming into the properties. MapValues
 * turns the current state back into a SchematicSheetNaming and stores option Ids as strings, which
 * SetSelectedSecondPart and SetSelectedFourthPart later match through ToString. GetName builds the
 * actual name by joining the parts and resolving the two options to the panel name or the page
 * number.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB.Electrical;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;

namespace Welvidor.BelviLix.ViewModels
{
    public class SheetNamingVM : VMBase
    {
        /// <summary>
        /// Cached "Not defined" option; IsUniqueName and IsEmpty recreate it when unset and compare
        /// by Text1, so any item with the same text counts as the default.
        /// </summary>
        private SimpleItemVM defaultSelectionOption;

        public SheetNamingVM(SchematicSheetNaming settings, List<SimpleItemVM> selectionOptions)
        {
            FirstPart = settings.FirstPart;
            ThirdPart = settings.ThirdPart;
            FifthPart = settings.FifthPart;
            // The default option is appended to the caller's list before the selections are made,
            // so it is offered for both parts and the caller's list is changed as well.
            AddDefaultSelectionOption(selectionOptions);
            SetSecondPartSelection(selectionOptions, settings.SecondPartId);
            SetFourthPartSelection(selectionOptions, settings.FourthPartId);
        }

        [RestorableProperty]
        public string FirstPart 
        { 
            get { return PropertyValue(() => FirstPart); } 
            set { SetPropertyValue(() => FirstPart, value); } 
        }

        /// <summary>
        /// Wraps the same list as FourthPartOptions, so both option parts offer identical choices.
        /// </summary>
        public System.Windows.Data.ListCollectionView SecondPartOptions
        {
            get { return PropertyValue(() => SecondPartOptions); }
            set { SetPropertyValue(() => SecondPartOptions, value); }
        }

        [RestorableProperty]
        public SimpleItemVM SelectedSecondPart
        {
            get { return PropertyValue(() => SelectedSecondPart); }
            set { SetPropertyValue(() => SelectedSecondPart, value); }
        }

        [RestorableProperty]
        public string ThirdPart 
        { 
            get { return PropertyValue(() => ThirdPart); } 
            set { SetPropertyValue(() => ThirdPart, value); } 
        }

        public System.Windows.Data.ListCollectionView FourthPartOptions
        {
            get { return PropertyValue(() => FourthPartOptions); }
            set { SetPropertyValue(() => FourthPartOptions, value); }
        }

        [RestorableProperty]
        public SimpleItemVM SelectedFourthPart
        {
            get { return PropertyValue(() => SelectedFourthPart); }
            set { SetPropertyValue(() => SelectedFourthPart, value); }
        }

        [RestorableProperty]
        public string FifthPart 
        { 
            get { return PropertyValue(() => FifthPart); } 
            set { SetPropertyValue(() => FifthPart, value); } 
        }

        public SchematicSheetNaming MapValues()
        {
            // An unselected option maps to a null id, which the selection setup treats as empty
            // and answers with the first option.
            return new SchematicSheetNaming(FirstPart,
                SelectedSecondPart == null ? null : SelectedSecondPart.Id.ToString(),
                ThirdPart,
                SelectedFourthPart == null ? null : SelectedFourthPart.Id.ToString(),
                FifthPart);
        }

        /// <summary>
        /// Parts are joined in order with no separator, and null or empty ones are skipped.
        /// Example: FirstPart "E-", second option Id 74822, ThirdPart "/", fourth option Id 74823,
        /// FifthPart empty, panelName "LP1" and pageNumber "2" give "E-LP1/2".
        /// </summary>
        public string GetName(string panelName, string pageNumber)
        {
            string sheetName = string.Empty;

            if (!string.IsNullOrEmpty(FirstPart))
            {
                sheetName += FirstPart;
            }
            var secondPart = GetNameFromSelectedOption(SelectedSecondPart, panelName, pageNumber);
            if (!string.IsNullOrEmpty(secondPart))
            {
                sheetName += secondPart;
            }
            if (!string.IsNullOrEmpty(ThirdPart))
            {
                sheetName += ThirdPart;
            }
            var fourthPart = GetNameFromSelectedOption(SelectedFourthPart, panelName, pageNumber);
            if (!string.IsNullOrEmpty(fourthPart))
            {
                sheetName += fourthPart;
            }
            if (!string.IsNullOrEmpty(FifthPart))
            {
                sheetName += FifthPart;
            }

            return sheetName;
        }

        /// <summary>
        /// Returns false only when neither selection differs from the default text, so the pattern
        /// has no option-driven part.
        /// </summary>
        public bool IsUniqueName()
        {
            if (defaultSelectionOption == null) defaultSelectionOption = GetDefaultSheetNamingOption();
            if (SelectedSecondPart.Text1 == defaultSelectionOption.Text1
                && SelectedFourthPart.Text1 == defaultSelectionOption.Text1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// True only when all three text parts are null or empty and both selections show the
        /// default text.
        /// </summary>
        public bool IsEmpty()
        {
            if (!string.IsNullOrEmpty(FirstPart)) return false;
            if (!string.IsNullOrEmpty(ThirdPart)) return false;
            if (!string.IsNullOrEmpty(FifthPart)) return false;
            if (defaultSelectionOption == null) defaultSelectionOption = GetDefaultSheetNamingOption();
            if (SelectedSecondPart.Text1 != defaultSelectionOption.Text1) return false;
            if (SelectedFourthPart.Text1 != defaultSelectionOption.Text1) return false;
            return true;
        }

        /// <summary>
        /// Null settings leave everything as it was. Unlike the constructor, an empty or unmatched
        /// id keeps the current selection instead of falling back to the first option.
        /// </summary>
        public void UpdateSelection(SchematicSheetNaming settings)
        {
            if (settings == null) return;

            FirstPart = settings.FirstPart;
            ThirdPart = settings.ThirdPart;
            FifthPart = settings.FifthPart;
            SetSelectedSecondPart(settings.SecondPartId);
            SetSelectedFourthPart(settings.FourthPartId);
        }

        private void SetSecondPartSelection(List<SimpleItemVM> selectionOptions, string selectedId)
        {
            SecondPartOptions = new System.Windows.Data.ListCollectionView((System.Collections.IList)selectionOptions);
            if (selectionOptions.Count < 1) return;

            // An empty id and an id not found both fall back to the first list item, which is the
            // "Not defined" entry only if the list was empty before it was appended.
            if (string.IsNullOrEmpty(selectedId))
            {
                SelectedSecondPart = selectionOptions[0];
            }
            else
            {
                SetSelectedSecondPart(selectedId);
                if (SelectedSecondPart == null) SelectedSecondPart = selectionOptions[0];
            }
        }
        private void SetSelectedSecondPart(string selectedId)
        {
            if (string.IsNullOrEmpty(selectedId)) return;
            if (SecondPartOptions == null) return;
            // Linear search comparing Id.ToString() with the stored string, the same format
            // MapValues writes; the first match wins, and no match leaves the selection unchanged.
            foreach (SimpleItemVM sio in SecondPartOptions)
            {
                if (sio.Id.ToString() == selectedId)
                {
                    SelectedSecondPart = sio;
                    return;
                }
            }
        }
        /// <summary>
        /// Same rules as SetSecondPartSelection, applied to the fourth part.
        /// </summary>
        private void SetFourthPartSelection(List<SimpleItemVM> selectionOptions, string selectedId)
        {
            FourthPartOptions = new System.Windows.Data.ListCollectionView((System.Collections.IList)selectionOptions);
            if (selectionOptions.Count < 1) return;

            if (string.IsNullOrEmpty(selectedId))
            {
                SelectedFourthPart = selectionOptions[0];
            }
            else
            {
                SetSelectedFourthPart(selectedId);
                if (SelectedFourthPart == null) SelectedFourthPart = selectionOptions[0];
            }
        }
        private void SetSelectedFourthPart(string selectedId)
        {
            if (string.IsNullOrEmpty(selectedId)) return;
            if (FourthPartOptions == null) return;
            foreach (SimpleItemVM sio in FourthPartOptions)
            {
                if (sio.Id.ToString() == selectedId)
                {
                    SelectedFourthPart = sio;
                    return;
                }
            }
        }
        private void AddDefaultSelectionOption(List<SimpleItemVM> selectionOptions)
        {
            if (selectionOptions == null) selectionOptions = new List<SimpleItemVM>();
            defaultSelectionOption = GetDefaultSheetNamingOption();
            selectionOptions.Add(defaultSelectionOption);
        }
        private SimpleItemVM GetDefaultSheetNamingOption()
        {
            // Returns a new instance on each call, so callers compare Text1 rather than object
            // identity.
            return new SimpleItemVM(CRevString.localStr(42020, "Not defined"), 42020L);
        }

        private string GetNameFromSelectedOption(SimpleItemVM selectedOption, string panelName, string pageNumber)
        {
            if (selectedOption == null) return null;
            // Only Id 74822 yields the panel name and only 74823 yields the page number; any other
            // option, including the default, gives null and is skipped by GetName.
            switch (selectedOption.Id)
            {
                case 74822L:
                    {
                        return panelName;
                    }
            }
            switch (selectedOption.Id)
            {
                case 74823L:
                    {
                        return pageNumber;
                    }
            }
            return null;
        }

    }
}
