using System;
using System.Collections.Generic;
using System.Linq;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ParameterMapperUI
{
    /// <summary>
    /// Editor of one parameter mapping: the part types picked in CategoryList and the current
    /// parameters of the local and remote selections. Commit hands the item to CommitFunc, which
    /// says whether it was taken; only then the editor closes.
    /// </summary>
    public class ParameterMappingEditVM : VMBase
    {
        readonly Func<MapItemEditMode, ParameterMapItemVM> itemOnEdit;
        MapItemEditMode mode;

        public ParameterMappingEditVM(CRevMultiSelListCollectionView<SimpleItemVM> categoryList, ParameterSelectionVM localSelection,
                                      ParameterSelectionVM remoteSelection, Func<MapItemEditMode, ParameterMapItemVM> itemOnEdit)
        {
            CategoryList = categoryList;
            LocalSelection = localSelection;
            RemoteSelection = remoteSelection;
            this.itemOnEdit = itemOnEdit;

            Commit = new RelayCommand(o => CommitItem(), o => IsOpen);
            Cancel = new RelayCommand(o => IsOpen = false, o => IsOpen);
        }

        public CRevMultiSelListCollectionView<SimpleItemVM> CategoryList { get; }

        public ParameterSelectionVM LocalSelection { get; }

        public ParameterSelectionVM RemoteSelection { get; }

        /// <summary>Takes the edited item in the given mode; false keeps the editor open.</summary>
        public Func<ParameterMapItemVM, MapItemEditMode, bool> CommitFunc { get; set; }

        public bool IsOpen
        {
            get { return PropertyValue(() => IsOpen); }
            set { SetPropertyValue(() => IsOpen, value); }
        }

        /// <summary>The item being edited.</summary>
        public ParameterMapItemVM Item
        {
            get { return PropertyValue(() => Item); }
            private set { SetPropertyValue(() => Item, value); }
        }

        public RelayCommand Commit { get; }

        public RelayCommand Cancel { get; }

        /// <summary>Closes the editor and drops its item and category selection.</summary>
        public void Reset()
        {
            IsOpen = false;
            Item = null;
            CategoryList.SetSelectedItems(new List<SimpleItemVM>(), false);
        }

        /// <summary>Opens the editor on the item the owner gives for the mode, with its part types selected.</summary>
        public void Open(MapItemEditMode editMode)
        {
            mode = editMode;
            Item = itemOnEdit(editMode);
            CategoryList.SetSelectedItems(Item.Categories, false);
            IsOpen = true;
        }

        /// <summary>Takes an imported item that is already in the owner's list as the current edit, so the owner records the change.</summary>
        public void ImportMap(ParameterMapItemVM item)
        {
            mode = MapItemEditMode.Edit;
            Item = item;
            CommitFunc?.Invoke(item, mode);
        }

        void CommitItem()
        {
            Item.Categories = CategoryList.SelectedItems.ToList();
            Item.LocalParameter = LocalSelection.ParameterListVm.Items.CurrentItem as CRevParameterItemVM;
            Item.RemoteParameter = RemoteSelection.ParameterListVm.Items.CurrentItem as CRevParameterItemVM;

            if (CommitFunc == null || CommitFunc(Item, mode))
            {
                IsOpen = false;
            }
        }
    }
}
