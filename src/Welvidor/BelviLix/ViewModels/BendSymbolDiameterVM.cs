/*
 * Backs a dialog for editing a list of diameter rows alongside a list of view scales. The
 * constructor wraps both input lists in ListCollectionViews; the scale view is filtered so a scale
 * whose Text1 matches any diameter row's Text1 is hidden, and it is refreshed each time the
 * diameter view's current item changes. Add, delete and OK are RelayCommands over the diameter
 * view. While InUse is set, OK is enabled only when every row has a Text1 and an integer Text3
 * from 1 to 999; Diameters returns the rows that have a Text1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Utils;
using System.Text.RegularExpressions;

namespace Welvidor.BelviLix.ViewModels
{
    public class BendSymbolDiameterVM : WindowVM
    {
        public BendSymbolDiameterVM(List<SimpleItemVM> diameters, List<SimpleItemVM> allViewScale)
        {
            // DiameterList is built before AllViewScaleList so that VisibilityFilter, which reads
            // DiameterList, finds it when the filtered scale view is created; the CurrentChanged
            // handler touches AllViewScaleList only later, once both exist.
            SetPropertyValue(() => DiameterList, CreateDiameterList(diameters));
            SetPropertyValue(() => AllViewScaleList, createAllViewScaleList(allViewScale));

            Action<object> addCmd = new Action<object>(AddDiameter);
            AddCmd = new RelayCommand(addCmd);
            Action<object> deleteCmd = new Action<object>(DeleteDiameter);
            Predicate<object> canDelete = new Predicate<object>(CanDeleteDiameterCommandExecute);
            DeleteCmd = new RelayCommand(deleteCmd, canDelete);
            // OkClicked has an empty body, so this command only contributes its can-execute check.
            OkButtonClickedCmd = new RelayCommand(new Action<object>(OkClicked), new Predicate<object>(CanOkClickedExecute));
        }

        public RelayCommand OkButtonClickedCmd { get; set; }
        public RelayCommand AddCmd { get; set; }
        public RelayCommand DeleteCmd { get; set; }

        public ListCollectionView AllViewScaleList
        { 
            get 
            {
                return PropertyValue(() => AllViewScaleList);
            }
            set
            {
                SetPropertyValue(() => AllViewScaleList, value);
            }
        }
        public ListCollectionView DiameterList
        {
            get 
            {
                return PropertyValue(() => DiameterList);
            }
            set
            {
                SetPropertyValue(() => DiameterList, value);
            }
        }
        /// <summary>
        /// Rebuilt on every get from the current view contents; non-SimpleItemVM items and rows
        /// with an empty Text1, such as a freshly added row left blank, are skipped.
        /// </summary>
        public List<SimpleItemVM> Diameters
        {
            get
            {
                List<SimpleItemVM> results = new List<SimpleItemVM>();
                foreach (object document in DiameterList)
                {
                    SimpleItemVM document_vm = document as SimpleItemVM;
                    if (null == document_vm)
                        continue;
                    if (String.IsNullOrEmpty(document_vm.Text1))
                        continue;
                    results.Add(document_vm);
                }
                return results;
            }
        }
        #region private members
        public override void OnWindowLoaded()
        {
            base.OnWindowLoaded();
        }
        public void AddDiameter(object buttonObj)
        {
            if (buttonObj == null)
            {
                return;
            }

            SimpleItemVM itemVM = new SimpleItemVM("", "", "100", -1);
            if (itemVM != null)
            {
                itemVM.IsEditable = true;
                // AddNewItem opens an add transaction on the view; it stays open until committed,
                // which the delete paths do before removing.
                DiameterList.AddNewItem(itemVM);
            }
        }
        public void DeleteDiameter(object buttonObj)
        {
            if (buttonObj == null)
            {
                return;
            }
            var obj = buttonObj as SimpleItemVM;
            // The last remaining row is never removed, so the list keeps at least one entry.
            if (obj != null && DiameterList.Count != 1)
            {
                if (DiameterList.IsAddingNew)
                {
                    DiameterList.CommitNew();
                }
                if (DiameterList.IsEditingItem)
                {
                    DiameterList.CommitEdit();
                }
                // Removal only happens once pending add or edit transactions are committed;
                // otherwise Remove would throw on the view.
                if (!DiameterList.IsAddingNew && !DiameterList.IsEditingItem)
                {
                    // Removes the item passed in.
                    DiameterList.Remove(obj);
                }
            }
        }
        /// <summary>
        /// Returns true outright when InUse is false; otherwise the first row missing Text1 or
        /// failing ValidateInput on Text3 disables OK, and ValidateProperties has the final say.
        /// </summary>
        private bool CanOkClickedExecute(object obj)
        {
            if (!InUse)
                return true;
            foreach (object document in DiameterList)
            {
                SimpleItemVM document_vm = document as SimpleItemVM;
                if (null == document_vm)
                    continue;
                if (String.IsNullOrEmpty(document_vm.Text1))
                    return false;
                if (!ValidateInput(document_vm.Text3))
                    return false;
            }

            return ValidateProperties();
        }
        /// <summary>
        /// Accepts only plain digit strings whose value is 1 to 999: "050" gives 50 and passes,
        /// "1000" fails the range, "-5" and "12a" fail the regex, and a digit string too long for
        /// int fails TryParse.
        /// </summary>
        private bool ValidateInput(string val)
        {
            bool isValid = true;

            if (string.IsNullOrEmpty(val))
            {
                return false;
            }
            //Only integer accepted.
            System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex("[^0-9]+");

            if (reg.IsMatch(val))
            {
                return false;
            }

            if (!int.TryParse(val, out int value))
            {
                return false;
            }

            if (value < 1 || value > 999)
            {
                return false;
            }
            return isValid;
        }
        private void OkClicked(object buttonObj)
        {
        }
        /// <summary>
        /// Besides answering, this commits any pending add or edit on DiameterList, so a
        /// can-execute query also closes an in-progress row edit; rows whose Id is 0 cannot be
        /// deleted.
        /// </summary>
        public bool CanDeleteDiameterCommandExecute(object buttonObj)
        {
            if(buttonObj == null)
            {
                return false;
            }
            var obj = buttonObj as SimpleItemVM;
            if (obj != null)
            {
                if (DiameterList.IsAddingNew)
                {
                    DiameterList.CommitNew();
                }
                if (DiameterList.IsEditingItem)
                {
                    DiameterList.CommitEdit();
                }
                if (!DiameterList.IsAddingNew && !DiameterList.IsEditingItem)
                {
                    if (obj.Id != 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return false;
        }
        private bool VisibilityFilter(object obj)
        {
            var item = obj as SimpleItemVM;

            if (item != null && DiameterList != null)
            {
                // The scale is hidden when any diameter row has the same Text1 under
                // SimpleItemVMComparer; for example a scale with Text1 "50" stays hidden while a
                // diameter row "50" exists.
                item.IsVisible = !DiameterList.SourceCollection.Cast<SimpleItemVM>().ToList().Contains(item, new SimpleItemVMComparer());
            }
            return item.IsVisible;
        }

        private ListCollectionView CreateDiameterList(List<SimpleItemVM> value)
        {
            ListCollectionView lcw = new ListCollectionView(value);
            lcw.CurrentChanged += new System.EventHandler((sender, eventArgs) =>
            {
                // Refresh reruns VisibilityFilter over every scale, so the scale list catches up
                // with diameter edits whenever the current row changes.
                AllViewScaleList.Refresh();
            });

            return lcw;
        }
        private ListCollectionView createAllViewScaleList(List<SimpleItemVM> value)
        {
            // Sorts the caller's list in place before wrapping it, so the caller sees the new
            // order too.
            value.Sort();
            ListCollectionView lcw = new ListCollectionView(value);
            lcw.Filter = new Predicate<object>(VisibilityFilter);
            return lcw;
        }        
        #endregion
    }
    /// <summary>
    /// Two items count as equal when their Text1 strings match.
    /// </summary>
    public class SimpleItemVMComparer : IEqualityComparer<SimpleItemVM>
    {
        public bool Equals(SimpleItemVM x, SimpleItemVM y)
        {
            return x.Text1 == y.Text1;
        }

        public int GetHashCode(SimpleItemVM obj)
        {
            return obj.Id.GetHashCode();
        }
    }
}
