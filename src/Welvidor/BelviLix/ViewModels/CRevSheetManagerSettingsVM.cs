/*
 * Builds the rows of the sheet manager settings grid from saved parameter references. Each row is
 * a CRevParameterInfoVM whose parameters collection holds one sorted, filtered view over the
 * shared allParametersItems list. initParameters matches each saved reference to an item and makes
 * that item the row's current selection, along with its auto-copy flag. allParametersItems and
 * parametersData must both be set before initParameters runs, since it reads the first and adds to
 * the second. If there are no saved references, one empty row is added.
 */
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.GUI.Interfaces.Markers;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Revit: GUI - Revit Sheet Manager Settings View Model.
    /// </summary>
    [DefaultMember("Item")]
    public partial class CRevSheetManagerSettingsVM : ModalDlgVM, IRevModalSheetManagerSettingsDlgVM
    {
        //-------------------------------------------------------------------------------------------------------
        /// <summary>
        /// Add rows.
        /// </summary>
        public RelayCommand addParametersCmd { get; set; } = null;
        /// <summary>
        /// Delete rows.
        /// </summary>
        public RelayCommand deleteParametersCmd { get; set; } = null;

        /// <summary>
        /// All parameters items.
        /// </summary>
        public List<CRevSheetManagerParameterItemVM> allParametersItems { get; set; } = null;
        /// <summary>
        /// Selected parameters references
        /// </summary>
        public List<SheetManagerParameterReference> selectedParametersReference { get; set; } = null;

        /// <summary>
        /// Settings view model id.
        /// </summary>
        private static string m_settingsVmId;

        /// <summary>
        /// Static constructor.
        /// </summary>
        static CRevSheetManagerSettingsVM()
        {
            // Runs once, when the type is first used, so every instance of this view model shares
            // the same random id string.
            m_settingsVmId = Guid.NewGuid().ToString();
        }

        //-------------------------------------------------------------------------------------------------------
        /// <summary>
        /// Parameters data. Used for binding with GUI.
        /// </summary>
        public virtual ObservableCollection<CRevParameterInfoVM> parametersData
        {
            get => PropertyValue<ObservableCollection<CRevParameterInfoVM>>(nameof(parametersData));
            set => SetPropertyValue<ObservableCollection<CRevParameterInfoVM>>(nameof(parametersData), value);
        }

        /// <summary>
        /// All parameters. Used for binding with GUI.
        /// </summary>
        public virtual ObservableCollection<CRevFilteredListCollectionView<CRevSheetManagerParameterItemVM>> allParameters
        {
            get => PropertyValue<ObservableCollection<CRevFilteredListCollectionView<CRevSheetManagerParameterItemVM>>>(nameof(allParameters));
            set => SetPropertyValue<ObservableCollection<CRevFilteredListCollectionView<CRevSheetManagerParameterItemVM>>>(nameof(allParameters), value);
        }

        //-------------------------------------------------------------------------------------------------------
        /// <summary>
        /// Create new row - parameters.
        /// </summary>
        /// <returns>Returns filtered view.</returns>
        protected ObservableCollection<CRevFilteredListCollectionView<CRevSheetManagerParameterItemVM>> newRowParameters()
        {
            CRevFilteredListCollectionView<CRevSheetManagerParameterItemVM> item1 = null;
            ObservableCollection<CRevFilteredListCollectionView<CRevSheetManagerParameterItemVM>> items = new ObservableCollection<CRevFilteredListCollectionView<CRevSheetManagerParameterItemVM>>();

            // Each call creates a new view object over the same shared item list, so the rows
            // share their items while MoveCurrentTo on one row acts only on that row's view.
            item1 = new CRevFilteredListCollectionView<CRevSheetManagerParameterItemVM>(true, allParametersItems);
            // Sorting is applied per view, so every row lists the items in the order set by
            // CRevSimpleItemByText1Comparer.
            item1.CustomSort = new CRevSimpleItemByText1Comparer();
            // Exactly one view is added, which is why initParameters can address it as
            // parameters[0].
            items.Add(item1);
            return items;
        }

        /// <summary>
        /// Init parameters.
        /// </summary>
        /// <param name="parameters">Parameters info.</param>
        protected void initParameters(List<SheetManagerParameterReference> parameters)
        {
            CRevParameterInfoVM item0 = null;
            CRevSheetManagerParameterItemVM view = null;
            CRevParameterInfoVM gui = null;
            SheetManagerParameterReference parameter = null;

            // One row is added for each saved reference, in input order, even when no item matches
            // it; such a row keeps its view's initial current item and the default
            // isAutoCopyEnabled.
            foreach (var p in parameters)
            {
                //. Row item.
                item0 = new CRevParameterInfoVM();
                item0.parameters = newRowParameters();

                foreach (var t in allParametersItems)
                {
                    view = (CRevSheetManagerParameterItemVM)t;
                    // Items with no Model hold no reference to compare, so they are skipped
                    // instead of failing the cast below.
                    if (view.Model == null) continue;

                    parameter = (SheetManagerParameterReference)view.Model;
                    // Matching uses IdentifierString rather than object identity, so a reference
                    // read back from stored settings still finds its item; the break keeps the
                    // first match if two items share an identifier.
                    if (parameter.ParameterReference.IdentifierString == p.ParameterReference.IdentifierString)
                    {
                        item0.isAutoCopyEnabled = p.AutoCopyParameterValue;
                        item0.parameters[0].MoveCurrentTo(view);
                        break;
                    }
                }
                parametersData.Add(item0);
            }
            //. Create empty row.
            if (parameters.Count == 0)
            {
                // With no saved references the grid would be empty, so a single unselected row is
                // added for the user to fill in.
                gui = new CRevParameterInfoVM();
                gui.parameters = newRowParameters();

                parametersData.Add(gui);
            }
        }
    }
}
