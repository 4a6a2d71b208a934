/*
 * View model for a wire-type editing window. It wraps the given wire-type view models in a
 * filterable multi-select collection view and connects each item's column-change events to
 * handlers on this view model. It offers OK and change-settings commands that are enabled under
 * the same condition. Most properties are kept in WindowVM's property store under string keys
 * equal to their names. After editing, callers use changedWireTypes to collect the edited items
 * and revitElecSettingsRequested to tell which command ran.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.ComponentModel.DataAnnotations;

using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.BelviLix.Electrical.Element;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.WPFAPI.ViewModels.Interfaces;

namespace Welvidor.BelviLix.ViewModels
{
    /////////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////////
    internal partial class CRevWireTypeManagementVM : WindowVM, IConfirmOnExitVM, IFilterableVM<string>
    {
        /// <summary>
        /// The filter text is stored on the collection view itself, so it works only after the
        /// constructor has stored wireTypeList.
        /// </summary>
        public virtual String FilterCondition
        {
            get { return wireTypeList.FilterCondition; }
            set { wireTypeList.FilterCondition = value; }
        }

        public CRevWireTypeManagementVM(List<CRevWireTypeVM> wtList)
        {
            // The Revit settings request starts cleared; only the change-settings command sets it.
            m_selfChange = false;
            revitElecSettingsRequested = false;

            // tämä MVVM-pattern metodi sallii komentojen määrityksen viewmodelissa.

            Action<object> okCmdExec = this.okCmdExecute;
            Predicate<object> canOkCmdExec = this.canOkCmdExecute;
            // Enabling is driven by canOkCmdExecute, so OK is disabled whenever the window is not
            // in use or any item is invalid.
            okCommand = new RelayCommand(okCmdExec, canOkCmdExec);

            // This command reuses the OK can-execute method, so it is enabled under
            // exactly the same conditions as OK.
            Action<object> changeSettingsCmdExec = param => { revitElecSettingsRequested = true; this.okCmdExecute(param); };
            Predicate<object> canChangeSettingsCmdExec = this.canOkCmdExecute;
            changeSettingsCommand = new RelayCommand(changeSettingsCmdExec, canChangeSettingsCmdExec);

            // muissa kun on "taulukko", missä sarakkeiden avulla halutaan muokkailla objektien dataa,
            // on järkevää luoda jokaiselle sarakkeelle event-handleri, jonka avulla listassa olevat itemit saavat tiedon siitä muutoksesta.

            var changeDoubleColumnValuesHandler = new System.EventHandler(this.changeDoubleColumnValues);
            var changeIntColumnValuesHandler = new System.EventHandler(this.changeIntColumnValues);
            var changeBoolColumnValuesHandler = new System.EventHandler(this.changeBoolColumnValues);
            var changeStringColumnValuesHandler = new System.EventHandler(this.changeStringColumnValues);

            var onListColumnValueCHangeHandler = new System.EventHandler(this.onListColumnValueChange);
            var onPEListColumnValueCHangeHandler = new System.EventHandler(this.onPEListColumnValueChange);

            // Handlers are attached before the items are wrapped in the view. A null wtList throws
            // here.
            foreach ( var wt in wtList) {
                // column change event

                wt.setColumnChangeHandlers(changeDoubleColumnValuesHandler, changeIntColumnValuesHandler, changeBoolColumnValuesHandler, changeStringColumnValuesHandler);
                wt.setConductorColumnChangeHandlers(onListColumnValueCHangeHandler, onPEListColumnValueCHangeHandler);
            }

            var viewWl = new CRevMultiSelListCollectionView<CRevWireTypeVM>(wtList);
            (viewWl as System.Windows.Data.ListCollectionView).Filter = SimpleItemVM.IsItemVisible;

            // wireTypeList has no setter, so this is the only place the collection is stored under
            // the "wireTypeList" key.
            SetPropertyValue("wireTypeList", viewWl);

            // Defaults to true for every new window.
            calculationSpecific = true;

        } // end of CRevWireTypeManagementVM


        /////////////////////////////////////////////////////////////////////////
        public virtual CRevMultiSelListCollectionView<CRevWireTypeVM> wireTypeList
        {
            get
            {
                return PropertyValue<CRevMultiSelListCollectionView<CRevWireTypeVM>>("wireTypeList");
            }
        }

        /////////////////////////////////////////////////////////////////////////
        public virtual bool askLoseChangesOnCancel
        {
            get
            {
                return PropertyValue<bool>("askLoseChangesOnCancel");
            }
            set
            {
                SetPropertyValue("askLoseChangesOnCancel", value);
            }
        }

        /////////////////////////////////////////////////////////////////////////
        public virtual bool askOnExitToRevitSettings
        {
            get
            {
                return PropertyValue<bool>("askOnExitToRevitSettings");
            }
            set
            {
                SetPropertyValue("askOnExitToRevitSettings", value);
            }
        }

        /////////////////////////////////////////////////////////////////////////
        public virtual DataGridColumn currentColumn
        {
            get
            {
                return PropertyValue<DataGridColumn>("currentColumn");
            }
            set
            {
                SetPropertyValue("currentColumn", value);
            }
        }


        /////////////////////////////////////////////////////////////////////////
        [RestorableProperty]
        public virtual bool calculationSpecific
        {
            get
            {
                return PropertyValue<bool>("calculationSpecific");
            }
            set
            {
                SetPropertyValue("calculationSpecific", value);
            }
        }

        /////////////////////////////////////////////////////////////////////////
        public virtual MessageBoxResult cancelWarningResult
        {
            get
            {
                return PropertyValue<MessageBoxResult>("cancelWarningResult");
            }
            set
            {
                SetPropertyValue("cancelWarningResult", value);
            }
        }

        /////////////////////////////////////////////////////////////////////////
        public virtual MessageBoxResult saveChangesWarningResult
        {
            get
            {
                return PropertyValue<MessageBoxResult>("saveChangesWarningResult");
            }
            set
            {
                SetPropertyValue("saveChangesWarningResult", value);
            }
        }

        /////////////////////////////////////////////////////////////////////////
        public RelayCommand okCommand { get; set; }

        public RelayCommand changeSettingsCommand { get; set; }

        private bool m_selfChange;

        public bool revitElecSettingsRequested { get; set; }
        /////////////////////////////////////////////////////////////////////////
        public override void OnWindowLoaded()
        {
            base.OnWindowLoaded();
        } // OnWindowLoaded

        /// <summary>
        /// Walks the collection view and returns a new list of the items with changesDone set, in
        /// the order the view yields them, skipping null entries. For example, 5 items with 2
        /// edited give a list of 2. A missing collection gives an empty list instead of an
        /// exception.
        /// </summary>
        public List<CRevWireTypeVM> changedWireTypes()
        {
            var ret = new List<CRevWireTypeVM>();

            if (wireTypeList == null)
                return ret;

            foreach (CRevWireTypeVM wt in wireTypeList)
            {
                if (wt == null)
                    continue;

                if (wt.changesDone)
                    ret.Add(wt);
            }

            return ret;
        }
        /////////////////////////////////////////////////////////////////////////
        private bool modifiedItemsExist()
        {
            foreach (CRevWireTypeVM w in wireTypeList)
            {
                if (w.changesDone)
                    return true;
            }
            return false;
        }

        /////////////////////////////////////////////////////////////////////////
        private void okCmdExecute(object param)
        {
            // nothing to do here
        }


        /////////////////////////////////////////////////////////////////////////
        private bool canOkCmdExecute(Object param)
        {
            if (!this.InUse)
                return false;

            foreach (CRevWireTypeVM w in wireTypeList)
            {
                if (!w.isValid)
                    return false;
            }

            return true;

        } // canOkCmdExecute


    } // end class

} // end of namespace Welvidor.BelviLix.ViewModels
