/*
 * Edits the list of sheet parameters the sheet manager uses. The constructor wraps each available
 * parameter once as a pickable item and builds one row per saved reference through initParameters.
 * The add and delete commands then change the rows. On OK, each row's picked parameter and its
 * auto copy flag become a new reference list, which replaces the saved one before the dialog
 * closes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.WPFAPI.Utils;

namespace Welvidor.BelviLix.ViewModels
{
    public partial class CRevSheetManagerSettingsVM
    {
        /// <summary>
        /// Offers each available parameter once as a pickable item, and one row per saved reference.
        /// </summary>
        public CRevSheetManagerSettingsVM(List<SheetManagerParameterReference> parameters, List<Parameter> availableParameters)
        {
            allParametersItems = new List<CRevSheetManagerParameterItemVM>();
            foreach (Parameter p in availableParameters)
            {
                CRevSheetManagerParameterItemVM item = new CRevSheetManagerParameterItemVM(p.Definition.Name);
                // Auto copy is false here only as a placeholder. On OK the row's own flag replaces
                // it.
                item.Model = new SheetManagerParameterReference(ParameterReference.FromRevitParameter(p), false);
                allParametersItems.Add(item);
            }
            // Holds the caller's references until OK replaces them with the rows' picks.
            selectedParametersReference = parameters;
            parametersData = new ObservableCollection<CRevParameterInfoVM>();
            initParameters(parameters);

            addParametersCmd = new RelayCommand(o =>
            {
                CRevParameterInfoVM row = new CRevParameterInfoVM();
                row.parameters = newRowParameters();
                parametersData.Add(row);
            });
            deleteParametersCmd = new RelayCommand(o =>
            {
                // A command parameter that is not a row is ignored.
                if (o is CRevParameterInfoVM row)
                    parametersData.Remove(row);
            });
        }

        /// <summary>
        /// The rows' picked parameters, with their auto copy choice, become the selected references.
        /// </summary>
        protected override void ExecuteOKCloseCommand()
        {
            List<SheetManagerParameterReference> selected = new List<SheetManagerParameterReference>();
            foreach (CRevParameterInfoVM row in parametersData)
            {
                // Only the current item of a row's first parameter view counts. Rows with no view
                // or no pick are skipped.
                if (row.parameters != null && row.parameters.Count > 0
                    && row.parameters[0].CurrentItem is CRevSheetManagerParameterItemVM item
                    && item.Model is SheetManagerParameterReference reference)
                {
                    selected.Add(new SheetManagerParameterReference(reference.ParameterReference, row.isAutoCopyEnabled));
                }
            }
            // Set before the base close so the result is in place when the dialog closes.
            selectedParametersReference = selected;
            base.ExecuteOKCloseCommand();
        }
    }
}
