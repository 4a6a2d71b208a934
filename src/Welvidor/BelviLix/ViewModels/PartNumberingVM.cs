/*
 * Holds the state of a part-numbering dialog and decides when its OK command may run. The
 * constructor sets up a range selector with four range kinds and gives three option pickers
 * separate views over one format-option list. It also sets the default method, mode, series and
 * start number, and keeps the raw category list. OnWindowLoaded turns that list into the
 * Categories container and then picks the starting range. CanOkClickedExecute enables OK only when
 * the start-number rule from ValidateInput, the part-number option check, at least one selected
 * category and the base property validation all pass.
 */
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Data;

namespace Welvidor.BelviLix.ViewModels
{
    public class PartNumberingVM : WindowVM
    {
        /// <summary>
        /// This enumeration needs to match the Combobox selections in the UI - don't change!
        /// </summary>
        public enum NumberMethod
        {
            None = 0,
            SameNumberToSameProduct = 1,
            UniqueNumberToEveryPart = 2,
        }

        /// <summary>
        /// This enumeration needs to match the Combobox selections in the UI - don't change!
        /// </summary>
        public enum NumberSeries
        {
            None = 0,
            SameNumberSeriesForAllSystems = 1,
            OneNumberSeriesForEachSystem = 2,
        }

        /// <summary>
        /// This enumeration needs to match the Combobox selections in the UI - don't change!
        /// </summary>
        public enum NumberMode
        {
            /// <summary>
            /// Values begin at 1. CanOkClickedExecute compares SelNumberMode only with Clear, so
            /// any other stored value, Overwrite and Add included, also requires a valid start
            /// number and a part-number option.
            /// </summary>
            Clear = 0x1,
            Overwrite = 0x2,
            Add = 0x3,
        }

        /// <summary>
        /// IsCheked looks each value up as a category item's Id, so a category is found only when
        /// an item passed to the constructor carries the same number.
        /// </summary>
        public enum CategoryOption
        {
            None = 0x0,
            RoundDucts = 0x1,
            RectangularDucts = 0x2,
            AirDevices = 0x3,
            Piping = 0x4,
            PipeDevices = 0x5,
            PipeAccessories = 0x6,
        }

        /// <summary>
        /// Compared with SimpleItemVM.Role, and only PartNumber (3) is tested, in
        /// IsPartNumberSelected.
        /// </summary>
        public enum OptionType
        {
            None = 0,
            BuiltInParam = 1,
            SharedParam = 2,
            PartNumber = 3,
        }

        /// <summary>
        /// Raw category list from the constructor. It is not read until OnWindowLoaded builds or
        /// updates Categories from it.
        /// </summary>
        private List<SimpleItemVM> categories;
        /// <summary>
        /// True when a pre-selection exists. It enables the PreSelected range in the constructor
        /// and forces that range in OnWindowLoaded.
        /// </summary>
        private bool preSelection;

        public PartNumberingVM(List<SimpleItemVM> levelItems, List<SimpleItemVM> formatOptions, List<SimpleItemVM> categories, bool preSelection)
        {
            // The range kinds are combined as flags into the set this selector offers, and Levels
            // gets its items on the next line.
            RangeVm = new CRevRangeVM(RangeType.All | RangeType.Selection | RangeType.PreSelected | RangeType.Levels);

            RangeVm.SetItemsForRange(RangeType.Levels, levelItems);
            // PreSelected is enabled only when a pre-selection was passed in, which matches the
            // forced choice in OnWindowLoaded.
            RangeVm.SetEnableStateOfRanges(RangeType.PreSelected, preSelection);

            SelNumberMethod = (int)NumberMethod.UniqueNumberToEveryPart;
            SelNumberMode = (int)NumberMode.Add;
            SelNumberSeries = (int)NumberSeries.SameNumberSeriesForAllSystems;
            StartNumberStr = "1";

            this.preSelection = preSelection;

            // Each picker gets its own ListCollectionView over the same list, so each keeps its
            // own current item while sharing the items.
            Options1 = CreateOptions(formatOptions);
            Options2 = CreateOptions(formatOptions);
            Options3 = CreateOptions(formatOptions);
            this.categories = categories;
            string warningMsg = CRevString.localStr(60554, "Invalid format");

            OkButtonClickedCmd = new RelayCommand(OkClicked, CanOkClickedExecute);
        }

        [RestorableProperty(IsNested = true)]
        public CRevRangeVM RangeVm
        {
            get { return PropertyValue(() => RangeVm); }
            private set { SetPropertyValue(() => RangeVm, value); }
        }

        [RestorableProperty]
        public string PartNumberPrefix
        {
            get { return PropertyValue(() => PartNumberPrefix); }
            set { SetPropertyValue(() => PartNumberPrefix, value); }
        }

        [RestorableProperty]
        public string PartNumberSuffix
        {
            get { return PropertyValue(() => PartNumberSuffix); }
            set { SetPropertyValue(() => PartNumberSuffix, value); }
        }

        /// <summary>
        /// Parsed start number, or 0 when StartNumberStr fails ValidateInput. That check lets
        /// through only digits in the range 1 to 999999, so Convert.ToInt32 cannot overflow here:
        /// "0042" gives 42, while "abc", "" and "1000000" give 0.
        /// </summary>
        public int StartNumber
        {
            get
            {
                string val = string.Empty;

                if (!ValidateInput(StartNumberStr, out val))
                {
                    return 0;
                }

                return Convert.ToInt32(StartNumberStr);
            }
        }

        [RestorableProperty]
        public string StartNumberStr
        {
            get { return PropertyValue(() => StartNumberStr); }
            set { SetPropertyValue(() => StartNumberStr, value); }
        }

        public int CategoriesColumnCount
        {
            get { return PropertyValue(() => CategoriesColumnCount); }
            private set { SetPropertyValue(() => CategoriesColumnCount, value); }
        }

        [RestorableProperty]
        public SimpleItemVM SelectedOption1
        {
            get { return PropertyValue(() => SelectedOption1); }
            set { SetPropertyValue(() => SelectedOption1, value); }
        }

        [RestorableProperty]
        public SimpleItemVM SelectedOption2
        {
            get { return PropertyValue(() => SelectedOption2); }
            set { SetPropertyValue(() => SelectedOption2, value); }
        }

        [RestorableProperty]
        public SimpleItemVM SelectedOption3
        {
            get { return PropertyValue(() => SelectedOption3); }
            set { SetPropertyValue(() => SelectedOption3, value); }
        }

        [RestorableProperty]
        public string SelectedOptionStr1
        {
            get { return PropertyValue(() => SelectedOptionStr1); }
            set { SetPropertyValue(() => SelectedOptionStr1, value); }
        }

        [RestorableProperty]
        public string SelectedOptionStr2
        {
            get { return PropertyValue(() => SelectedOptionStr2); }
            set { SetPropertyValue(() => SelectedOptionStr2, value); }
        }

        [RestorableProperty]
        public string SelectedOptionStr3
        {
            get { return PropertyValue(() => SelectedOptionStr3); }
            set { SetPropertyValue(() => SelectedOptionStr3, value); }
        }

        [RestorableProperty]
        public CRevSimpleItemContainerVM Categories
        {
            get { return PropertyValue(() => Categories); }
            private set { SetPropertyValue(() => Categories, value); }
        }

        public ListCollectionView Options1
        {
            get { return PropertyValue(() => Options1); }
            private set { SetPropertyValue(() => Options1, value); }
        }

        public ListCollectionView Options2
        {
            get { return PropertyValue(() => Options2); }
            private set { SetPropertyValue(() => Options2, value); }
        }

        public ListCollectionView Options3
        {
            get { return PropertyValue(() => Options3); }
            private set { SetPropertyValue(() => Options3, value); }
        }

        [RestorableProperty]
        public int SelNumberMethod
        {
            get { return PropertyValue(() => SelNumberMethod); }
            set { SetPropertyValue(() => SelNumberMethod, value); }
        }

        [RestorableProperty]
        public int SelNumberSeries
        {
            get { return PropertyValue(() => SelNumberSeries); }
            set { SetPropertyValue(() => SelNumberSeries, value); }
        }

        [RestorableProperty]
        public int SelNumberMode
        {
            get { return PropertyValue(() => SelNumberMode); }
            set { SetPropertyValue(() => SelNumberMode, value); }
        }

        public RelayCommand OkButtonClickedCmd { get; private set; }

        /// <summary>
        /// Returns the IsSelected state of the first category item whose Id equals the option's
        /// value. It returns false before OnWindowLoaded has built Categories, or when no item has
        /// that Id.
        /// </summary>
        public bool IsCheked(CategoryOption option)
        {
            bool cheked = false;

            if (Categories == null)
            {
                return cheked;
            }

            SimpleItemVM it = Categories.Items.Where(i => i.Id == (int)option).FirstOrDefault();

            if (it != null)
            {
                cheked = it.IsSelected;
            }

            return cheked;
        }

        public override void OnWindowLoaded()
        {
            base.OnWindowLoaded();

            CreateCategories();

            // With a pre-selection the range is set to PreSelected, whatever value it held before.
            if (preSelection)
            {
                RangeVm.Range = RangeType.PreSelected;
            }
            else
            {
                // Without one, an unset range and a PreSelected range (disabled by the constructor
                // in this case) both fall back to All, and any other range is kept.
                if (RangeVm.Range == RangeType.None)
                {
                    RangeVm.Range = RangeType.All;
                }
                else if ((RangeVm.Range == RangeType.PreSelected) && (!preSelection))
                {
                    RangeVm.Range = RangeType.All;
                }
            }
        }

        protected bool CanOkClickedExecute(object obj)
        {
            // Debug mode: Let the user do whatever he wants
            if (!InUse)
            {
                return true;
            }

            string errors = string.Empty;

            // Clear mode needs no start number and no part-number option, so only the category and
            // property checks below apply to it.
            if (SelNumberMode != (int)NumberMode.Clear)
            {
                bool ok = ValidateInput(StartNumberStr, out errors);

                if (!ok)
                {
                    // Start number invalid
                    return false;
                }

                // At least one of the three selected options must have the PartNumber role.
                bool sel = IsPartNumberSelected();

                if (!sel)
                {
                    // Nothing selected
                    return false;
                }
            }

            // OnWindowLoaded creates Categories. Before that, Categories is null here and no
            // category counts as selected.
            bool anySelected = Categories != null && Categories.Items.Where(i => i.IsSelected).Any();

            if (!anySelected)
            {
                return false;
            }

            return ValidateProperties();
        }

        protected void OkClicked(object buttonObj)
        {
        }

        public override string OnValidate(string propertyName)
        {
            string res = string.Empty;

            if (propertyName == nameof(StartNumberStr))
            {
                // An empty field shows no error here even though ValidateInput rejects it. In
                // modes other than Clear, OK therefore stays disabled without a message.
                if (string.IsNullOrEmpty(StartNumberStr))
                {
                    return string.Empty;
                }

                bool ok = ValidateInput(StartNumberStr, out res);

                if (!ok)
                {
                    return string.Empty + res;
                }

                return string.Empty;
            }

            return base.OnValidate(propertyName);
        }

        /// <summary>
        /// Accepts only a non-empty string of decimal digits whose value lies in 1 to 999999. Each
        /// failure puts the same range message in str and returns false.
        /// </summary>
        private static bool ValidateInput(string val, out string str)
        {
            bool valid = true;
            str = string.Empty;

            if (string.IsNullOrEmpty(val))
            {
                valid = false;
                str = "1 ... 999999";
                return valid;
            }

            // Any non-digit character fails, so signs, spaces and decimal points are all rejected:
            // "-5", " 5" and "5.0" each fail here.
            Regex regex = new Regex("[^0-9]+");

            if (regex.IsMatch(val))
            {
                valid = false;
                str = "1 ... 999999";
                return valid;
            }

            int startNumber;

            // TryParse catches digit strings too long for int, such as "99999999999". "0" and
            // "1000000" parse but fall outside the range.
            if (!int.TryParse(val, out startNumber) || startNumber < 1 || startNumber > 999999)
            {
                valid = false;
                str = "1 ... 999999";
            }

            return valid;
        }

        /// <summary>
        /// Rejects strings longer than 20 characters before looking at their content. Otherwise it
        /// reports the first forbidden character in list order, not string order, so "a-b(" reports
        /// "(" because "(" comes before "-" in the list.
        /// </summary>
        private bool ValidateInputStr(string val, out string str)
        {
            str = string.Empty;
            bool valid = true;
            List<string> invalidStringList = new List<string>()
            {
                "!", "@", "#", "$", "%", "^", "&", "*", "(", ")", "-"
            };

            if (val.Length > 20)
            {
                str = "String too Long";
                valid = false;
            }
            else
            {
                foreach (string s in invalidStringList)
                {
                    if (val.Contains(s))
                    {
                        str = "String contains invalid character: " + s;
                        valid = false;
                        break;
                    }
                }
            }

            return valid;
        }

        /// <summary>
        /// True when any of the three selected options has the PartNumber role. They are checked in
        /// the order 1, 2, 3, stopping at the first match.
        /// </summary>
        private bool IsPartNumberSelected()
        {
            bool res = false;

            if (IsPartNumberSelected(SelectedOption1))
            {
                res = true;
            }
            else if (IsPartNumberSelected(SelectedOption2))
            {
                res = true;
            }
            else if (IsPartNumberSelected(SelectedOption3))
            {
                res = true;
            }

            return res;
        }

        /// <summary>
        /// A null selection, or any role other than PartNumber, counts as not selected.
        /// </summary>
        private bool IsPartNumberSelected(SimpleItemVM itemVM)
        {
            bool ok = true;

            if (itemVM == null)
            {
                ok = false;
                return ok;
            }

            if (itemVM.Role != (int)OptionType.PartNumber)
            {
                return false;
            }

            return ok;
        }

        /// <summary>
        /// A null list becomes an empty view, so each picker has a source.
        /// </summary>
        private ListCollectionView CreateOptions(List<SimpleItemVM> items)
        {
            if (items == null)
            {
                return new ListCollectionView(new List<SimpleItemVM>());
            }

            return new ListCollectionView(items);
        }

        /// <summary>
        /// On first load the container is built from the constructor's list. If Categories already
        /// exists, the list is passed to CombineSelections on that container instead of replacing
        /// it.
        /// </summary>
        private void CreateCategories()
        {
            if (Categories == null)
            {
                Categories = new CRevSimpleItemContainerVM(categories);
            }
            else
            {
                Categories.CombineSelections(categories);
            }
        }
    }
}
