/*
 * Provides a selectable list item for an electrical connection node template, with its symbol
 * image, family file name and system classification (kept in Role). Its two commands mark the item
 * selected and raise DatasetPropertiesRequested with an ElecConnNodeSelectionAction carrying a
 * copy flag, the role and the item itself.
 */
using System;
using System.Drawing;

using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Utils;
 
using CRevStr = Welvidor.BelviLix.CRevString;
using Welvidor.BelviLix.Features.Electrical;

namespace Welvidor.BelviLix.ViewModels
{
    class ElecConnNodeTemplateVM : SimpleItemVM
    {
        public ElecConnNodeTemplateVM(string userCode, string description, string name, string defaultSystem, Image nodeSymbol, int systemClassification, string rfaName)
            :base(userCode, description, name, defaultSystem)
        {
            NodeSymbol = nodeSymbol;
            Role = systemClassification;
            RfaName = rfaName;

            // The same local is reused for the second delegate; each command keeps the delegate it
            // was given.
            Action<object> editAction = new Action<object>(this.DatasetPropertiesCmdExecute);
            this.DatasetPropertiesCmd = new RelayCommand(editAction);

            editAction = new Action<object>(this.DatasetPropertiesCopyNewCmdExecute);
            this.DatasetPropertiesNewCopyCmd = new RelayCommand(editAction);
        }

        #region PROPERTIES that expose viewmodel datafields for GUI

        public string RfaName { get; set; }

        public Image NodeSymbol
        {
            get { return PropertyValue<Image>("NodeSymbol"); }
            set { SetPropertyValue<Image>("NodeSymbol", value); }
        }

        #endregion //PROPERTIES for GUI


        #region PUBLIC DataCmd Commands
        public RelayCommand DatasetPropertiesCmd { get; set; }

        public RelayCommand DatasetPropertiesNewCopyCmd { get; set; }
        #endregion

        #region Events
        public event Action<ElecConnNodeSelectionAction> DatasetPropertiesRequested;
        #endregion
        #region COMMAND METHODS
        private void DatasetPropertiesCmdExecute(object param)
        {
            // Selecting the item first means any listener tracking the selection sees this item
            // before the request arrives.
            if (!IsSelected)
            {
                IsSelected = true;
            }

            // The false flag marks a plain edit of this template; the new-copy command below sends
            // true instead.
            ElecConnNodeSelectionAction action = new ElecConnNodeSelectionAction(false, this.Role, this);
            this.DatasetPropertiesRequested(action);
        }

        private void DatasetPropertiesCopyNewCmdExecute(object param)
        {
            if (!IsSelected)
            {
                IsSelected = true;
            }

            ElecConnNodeSelectionAction action = new ElecConnNodeSelectionAction(true, this.Role, this);
            this.DatasetPropertiesRequested(action);
        }

        #endregion
    }
}
