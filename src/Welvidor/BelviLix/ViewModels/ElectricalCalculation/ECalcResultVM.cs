/*
 * Builds the view models for an electrical-calculation results tab: a filterable result list, the
 * closeable tab that holds it, and a toolbar panel that picks an option template. ECalcResultVM
 * groups the result items by criticality and by type and creates one filter for each distinct
 * value. Whenever a filter's allow state changes, the view refreshes. A selected item is broadcast
 * through the messenger. The tab's close command either deactivates the tab itself or forwards the
 * close mode as a message.
 */
using Welvidor.BelviLix.GUI.ViewModels;
using Welvidor.WPFAPI.Message;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace Welvidor.BelviLix.ViewModels.ElectricalCalculation
{
    internal class ECalcResultVM : VMBase
    {
        public ListCollectionView ResultItems { get => PropertyValue(() => ResultItems); private set => SetPropertyValue(() => ResultItems, value); }
        public CRevFilterPanelVM FilterPanel { get => PropertyValue(() => FilterPanel); private set => SetPropertyValue(() => FilterPanel, value); }
        public RelayCommand ResultItemSelectedCommand { get; set; }

        public ECalcResultVM(List<ECalcResultItemVM> ritems)
        {
            this.ResultItems = new ListCollectionView(ritems);

            List<CRevFilterItemVM> filters = [];
            // Each group becomes one filter named after its key and carrying the group's item
            // count, so three items with criticality "High" give a filter "High" with count 3. Its
            // AllowChanged handler refreshes the view, which re-runs FilterResult over every item.
            Action<IGrouping<string, ECalcResultItemVM>> addFilterForUnique = (mt) =>
            {
                CRevFilterItemVM fvm = new(mt.Key, (uint)mt.Count());
                fvm.AllowChanged += (s, args) => this.ResultItems.Refresh();
                filters.Add(fvm);
            };
            //Create Filters for critecallity
            var grupedCriticalLevel = ritems.Where(ritem => !string.IsNullOrEmpty(ritem.Criticality)).GroupBy(ritem => ritem.Criticality).OrderBy(critGroup => critGroup.Key);
            // Criticality filters are added before type filters into the same list, so both kinds
            // sit in one panel.
            grupedCriticalLevel.ToList().ForEach(addFilterForUnique);

            //Create Filters for equipmentTypes
            var grupedType = ritems.Where(ritem => !string.IsNullOrEmpty(ritem.Type)).GroupBy(ritem => ritem.Type).OrderBy(typeGroup => typeGroup.Key);
            grupedType.ToList().ForEach(addFilterForUnique);
            this.FilterPanel = new(filters);

            // With no filters, no predicate is set and every item stays visible.
            if (this.FilterPanel.Filters.Count > 0)
                this.ResultItems.Filter = FilterResult;

            ResultItemSelectedCommand = new RelayCommand(ExecuteSelectResultCommand, CanExecuteSelectResultCommand);
        }

        bool FilterResult(object o)
        {
            if (o is not ECalcResultItemVM ritem)
                return false;

            // Matching is by name only, and FirstOrDefault takes the first filter whose name
            // equals the value. Items with a null or empty type or criticality match no filter,
            // because filter names come from non-empty keys.
            var typeFilter = this.FilterPanel.Filters.Cast<CRevFilterItemVM>().Where(f => string.Equals(f.Name, ritem.Type)).FirstOrDefault();
            var criticalFilter = this.FilterPanel.Filters.Cast<CRevFilterItemVM>().Where(f => string.Equals(f.Name, ritem.Criticality)).FirstOrDefault();

            // A missing filter counts as allowed, so an item is hidden only when a filter matching
            // its type or its criticality disallows it.
            return (typeFilter?.Allow ?? true) && (criticalFilter?.Allow ?? true);
        }

        bool CanExecuteSelectResultCommand(object param)
        {
            // The command stays disabled while InUse is false, whatever the parameter.
            if (!InUse)
                return false;
            if (param is not ECalcResultItemVM rItem)
                return false;

            return true;
        }

        void ExecuteSelectResultCommand(object param)
        {
            if (param is not ECalcResultItemVM rItem)
                return;

            // The message carries this view model as sender and the chosen item as content.
            Messenger.Default.Send(new GenericMessage<ECalcResultItemVM>(this, rItem));
        }
    }

    internal class EcalcResultsTabVM : CRevImageItemVM, ICloseableVM
    {
        public ECalcResultVM Result { get => PropertyValue(() => Result); set => SetPropertyValue(() => Result, value); }
        public RelayCommand CloseCommand { get; private set; }

        public EcalcResultsTabVM(string header) : base(header)
        {
            this.IsActive = true;

            this.CloseCommand = new RelayCommand(p => CloseButtonCmdExecute(p), p => true);
        }

        void CloseButtonCmdExecute(object para)
        {
            // Any parameter that is not a CloseMode, including null, leaves cmode empty.
            var cmode = para as CloseMode?;
            // A missing mode or a pointer close only deactivates the tab. Every other mode is sent
            // as a message with the tab as sender.
            if (!cmode.HasValue || cmode.Value.Equals(CloseMode.PointerClose))
                this.IsActive = false;
            else
                Messenger.Default.Send(new GenericMessage<CloseMode>(this, cmode.Value));
        }


    }

    internal class ECalcWindowToolPanelVM : CRevToolbarPanelVM
    {
        ToolPanelType type;
        public ECalcWindowToolPanelVM(ToolPanelType type)
        {
            this.type = type;
        }
        public ECalcWindowToolPanelVM(ToolPanelType type,bool calculationMethodCircuits)
        {
            this.type = type;
            this.CalculationMethodCircuits = calculationMethodCircuits;
        }
        public bool CalculationMethodCircuits { get => PropertyValue(() => CalculationMethodCircuits); set => SetPropertyValue(() => CalculationMethodCircuits, value); }

        public override string OptionTemplateName()
        {

            // Each tool panel type maps to a fixed template name, and an unlisted type throws.
            switch (type)
            {
                case ToolPanelType.Project:
                    return "EcodialProjectPanel";

                case ToolPanelType.Network:
                    return "EcodialNetworkPanel";
                case ToolPanelType.Export:
                    return "EcodialExportPanel";
                default:
                    throw new ArgumentOutOfRangeException();
            }

        }
    }
}
