/*
 * Holds the settings for adding bend symbols: a line weight chosen from 1 to 16, a line style
 * name, a pin-symbol flag, update settings and a diameter table. It also holds a BendSymbolGridVM
 * of the views to act on. The Update, Update current view, Define and Save commands wrap callbacks
 * supplied by the caller, and Update is enabled only once a view is checked and the properties
 * validate. GetDiameter turns the diameter rows into a map from key to size. ViewDataVM is one
 * view row: it reports each IsChecked assignment through its IsCheckedChanged callback and sorts
 * by elevation, sort priority and name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Welvidor.BelviLix.GUI;
using Welvidor.BelviLix.Features;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.BelviLix.Utils;
using System.Windows;

namespace Welvidor.BelviLix.ViewModels
{
    public class AddBendSymbolsVM : WindowVM
    {
        public AddBendSymbolsVM(List<ViewDataVM> views, BendSymbolDiameterVM diameterVM, string lineStyleName, int updateSettings, int lineWeight, bool isPinSymbol, Action<object> updateCurentView, Action<object> defineClicked, Action<object> saveClicked, Predicate<object> canSaveClicked)
        {
            string invalidFormat = CRevString.localStr(60554, "Invalid format");

            // Offers the weights 1 through 16.
            LineWeights = GenerateNumberList(16);

            IsPinSymbol = isPinSymbol;
            UpdateSettings = updateSettings;
            SymbolDiameter = diameterVM;
            LineStyleName = lineStyleName;
            LineWeight = lineWeight;
            // The grid starts without the on-sheet restriction.
            ViewList = new BendSymbolGridVM(false, views);

            UpdateCommand = new RelayCommand(OkClicked, CanOkClickedExecute);
            UpdateCurrentViewCommand = new RelayCommand(updateCurentView, CanUpdateCurrentViewExecute);
            DefineCommand = new RelayCommand(defineClicked);
            SaveCommand = new RelayCommand(saveClicked, canSaveClicked);
        }

        public int LineWeight
        {
            get { return PropertyValue(() => LineWeight); }
            set { SetPropertyValue(() => LineWeight, value); }
        }

        public List<int> LineWeights
        {
            get { return PropertyValue(() => LineWeights); }
            set { SetPropertyValue(() => LineWeights, value); }
        }

        public bool IsPinSymbol
        {
            get { return PropertyValue(() => IsPinSymbol); }
            set { SetPropertyValue(() => IsPinSymbol, value); }
        }

        public int UpdateSettings
        {
            get { return PropertyValue(() => UpdateSettings); }
            set { SetPropertyValue(() => UpdateSettings, value); }
        }

        public string LineStyleName
        {
            get { return PropertyValue(() => LineStyleName); }
            set { SetPropertyValue(() => LineStyleName, value); }
        }

        public BendSymbolDiameterVM SymbolDiameter
        {
            get { return PropertyValue(() => SymbolDiameter); }
            // A null value is replaced by an empty diameter table, so SymbolDiameter stays usable
            // by GetDiameter.
            set { SetPropertyValue(() => SymbolDiameter, value == null ? new BendSymbolDiameterVM(new List<SimpleItemVM>(), new List<SimpleItemVM>()) : value); }
        }

        public BendSymbolGridVM ViewList
        {
            get { return PropertyValue(() => ViewList); }
            // A null value is replaced by an empty grid, so CanOkClickedExecute can call
            // GetSelectedViews without a null check.
            set { SetPropertyValue(() => ViewList, value == null ? new BendSymbolGridVM(false, new List<ViewDataVM>()) : value); }
        }

        public RelayCommand UpdateCommand { get; set; }
        public RelayCommand DefineCommand { get; set; }
        public RelayCommand UpdateCurrentViewCommand { get; set; }
        public RelayCommand SaveCommand { get; set; }

        public override void OnWindowLoaded()
        {
            base.OnWindowLoaded();
        }

        public IDictionary<int, double> GetDiameter()
        {
            var items = SymbolDiameter.Diameters;
            // The first row is the default, so the table needs at least one row; an empty table
            // throws ArgumentOutOfRangeException.
            var def = items[0];
            // Diameters builds a new list on each call, so removing the default row here leaves
            // the bound rows as they are.
            items.Remove(def);

            // Keys come from the text after the first colon in Text1 and values from Text3, so a
            // row "Size:25" with "1.5" gives 25 -> 1.5. Without a colon, IndexOf returns -1 and
            // the whole of Text1 is parsed. Non-numeric text throws FormatException, and repeated
            // keys throw ArgumentException.
            var dict = items.ToDictionary(s => int.Parse(s.Text1.Substring(s.Text1.IndexOf(":") + 1)), s => double.Parse(s.Text3));
            // The default size goes under key 0, so a row whose key is also 0 makes Add throw.
            dict.Add(0, double.Parse(def.Text3));
            return dict;
        }

        protected bool CanOkClickedExecute(object obj)
        {
            if (!InUse)
            {
                return true;
            }

            // GetSelectedViews counts checked rows even when the filter hides them.
            if (ViewList.GetSelectedViews().Count == 0)
                return false;

            return ValidateProperties();
        }

        protected void OkClicked(object buttonObj)
        {
        }

        protected bool CanUpdateCurrentViewExecute(object obj)
        {
            return true;
        }

        private List<int> GenerateNumberList(int count)
        {
            List<int> list = new List<int>();
            // A count below 1 gives an empty list.
            for (int i = 1; i <= count; i++)
            {
                list.Add(i);
            }

            return list;
        }
    }

    public class ViewDataVM : SimpleItemVM, IComparable<ViewDataVM>
    {
        public ViewDataVM(long id, string uId, bool isChecked, string associatedLevel, int levelElevation, string name, string type, string template, string viewScale, string detailLevel, bool isViewOnSheet)
        : base(name, id)
        {
            UId = uId;
            // IsChecked is set before any IsCheckedChanged callback is attached, so construction
            // raises no notification.
            IsChecked = isChecked;
            AssociatedLevel = associatedLevel;
            LevelElevation = levelElevation;
            Name = name;
            Type = type;
            Template = template;
            ViewScale = viewScale;
            DetailLevel = detailLevel;
            IsViewOnSheet = isViewOnSheet;
        }

        public int SortPriority { get; set; }
        public string UId { get; set; }

        public string AssociatedLevel { get; set; }

        public int LevelElevation { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }

        public string Template { get; set; }

        public string ViewScale { get; set; }

        public string DetailLevel { get; set; }
        public bool IsViewOnSheet { get; set; }
        
        public bool IsChecked
        {
            get { return PropertyValue(() => IsChecked); }
            set
            {
                SetPropertyValue(() => IsChecked, value);
                // The callback runs on every assignment, even when the value is unchanged, and
                // receives this row.
                if (IsCheckedChanged != null)
                    IsCheckedChanged(this);
            }
        }

        /// <summary>
        /// A settable delegate rather than an event, so assigning it replaces every handler that +=
        /// had chained.
        /// </summary>
        public Action<ViewDataVM> IsCheckedChanged { get; set; }

        public int CompareTo(ViewDataVM other)
        {
            if (this == other)
                return 0;

            if (other == null)
                return 1;

            // Only the sign is used; priorities 2 and 5 give -3, so this row sorts first.
            int compareValue = SortPriority - other.SortPriority;
            if (compareValue != 0)
            {
                return (compareValue > 0) ? 1 : -1;
            }
            else
            {
                // When priorities tie, the order falls back to the culture-sensitive string order
                // of Name.
                return Name.CompareTo(other.Name);
            }
        }

        /// <summary>
        /// Collection sorting for ViewDataVMs by elevation + sorting priority + name
        /// </summary>
        /// <param name="item1">a view VM</param>
        /// <param name="item2">a view VM</param>
        /// <returns>sorting order</returns>
        public static int CompareByLevelElevation(ViewDataVM item1, ViewDataVM item2)
        {
            // Lower elevation sorts first, and equal elevations defer to CompareTo. The signature
            // fits Comparison<ViewDataVM>, so it can be passed to List.Sort, for example.
            if (item1.LevelElevation < item2.LevelElevation)
                return -1;
            else if (item1.LevelElevation > item2.LevelElevation)
                return 1;
            else return item1.CompareTo(item2);
        }
    }
}
