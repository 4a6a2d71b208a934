/*
 * Shows a WPF window over a view model of piping and ventilation system types for one domain, then
 * writes the user's changes back to the Revit document. Do creates the view model, wires the
 * colour callback and shows the window. If the window is confirmed, SaveSettings gathers the
 * edited or deleted items from both lists and applies them: edits first, with new types created by
 * duplication, then deletions. Each change runs in its own transaction inside one transaction
 * group. The window calls ShowColorChange to pick a colour for several selected items at once. The
 * managerVm field is shared state: Do assigns it, and both SaveSettings and ShowColorChange read
 * it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Media;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Welvidor.WPFAPI.Views.Utils;
using Welvidor.WPFAPI.ViewModels;
using Color = Autodesk.Revit.DB.Color;

namespace Welvidor.BelviLix.Features.Common
{
    /// <summary>
    /// This class implements the BelviLix Ribbon button's command
    /// </summary>
    public class SystemTypeManager : GuiFeatureImplementationBase
    {
        #region Fields
        /// <summary>
        /// Store an VM Identifier which is sent out of the base class
        /// This will exposed out of this class as main viewmodel identifier of this functionality
        /// </summary>
        private static readonly string VmIdentifier = Guid.NewGuid().ToString();

        /// <summary>
        /// Model view
        /// </summary>
        private SystemTypeManagerVM managerVm;

        /// <summary>
        /// Discipline passed to the view model constructor in Do.
        /// </summary>
        private Domain domain;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Constructor, needs to be FeatureImplementationBase compatible
        /// </summary>
        /// <param name="uiApp">The uiApplication proxy</param>
        public SystemTypeManager(UIApplication uiApp, Domain discipline)
            : base(uiApp)
        {
            this.domain = discipline;
        }

        #endregion
        #region Propreties

        /// <summary>
        /// The identifier is a static GUID, so it is generated once per process and shared by every
        /// instance.
        /// </summary>
        public override string MainVMIdentifier
        {
            get
            {
                return VmIdentifier;
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Will be called by UICore, running within IExternalCommand.Execute context
        /// </summary>
        /// <returns>true if operation succeed, false if operation was not done for any reason.</returns>
        public override bool Do()
        {
            using MTraceFunc mtf = new MTraceFunc(MethodInfo.GetCurrentMethod());

            // The view model is disposed when this block ends, so SaveSettings must run inside it.
            // After Do returns, the field still refers to the disposed object.
            using (this.managerVm = new SystemTypeManagerVM(this.Document, this.domain))
            {
                // Create a WPF Window ...
                SystemTypeManagerWindow dlg = new SystemTypeManagerWindow();
                // Lets the window open the colour dialog through ShowColorChange, passing the item
                // clicked as the parameter.
                dlg.ExternalUICallback = this.ShowColorChange;

                // ... and show it whether modally or non modally
                bool dialogOk = WindowManager.Instance.ShowWindow(dlg, CreateDefaultWindowConfiguration(this.managerVm));

                // A cancelled window writes nothing to the document.
                if (!dialogOk)
                {
                    return false;
                }

                bool result = this.SaveSettings();
                return result;
            }
        }

        /// <summary>
        /// Reads managerVm, so it needs Do to have assigned it. It returns true whenever it
        /// finishes without an exception.
        /// </summary>
        public bool SaveSettings() {
            using MTraceFunc mtf = new MTraceFunc(MethodInfo.GetCurrentMethod());
            using TransactionGroup tg = new TransactionGroup(this.Document, CRevString.localStr(72608, "System type modified"));
            // The group gathers the per-type transactions below. Assimilate at the end merges them
            // into a single undo entry named by the group.
            tg.Start();

            // Candidates are gathered first so the progress bar knows the total. An item that is
            // only deleted is skipped by the edit pass and handled by the delete pass.
            List<SystemTypeItemVM> editedTypes = new List<SystemTypeItemVM>();
            foreach (SystemTypeItemVM type in this.managerVm.PipingSystemTypes.SystemTypesLcv) {
                if (type.IsEdited || type.IsDeleted) {
                    editedTypes.Add(type);
                }
            }

            foreach (SystemTypeItemVM type in this.managerVm.VentilationSystemTypes.SystemTypesLcv) {
                if (type.IsEdited || type.IsDeleted) {
                    editedTypes.Add(type);
                }
            }

            // The range runs from 0 to the number of gathered items, in steps of 1, and each
            // processed change advances it once.
            CRevThreadedProgressBar progress = new CRevThreadedProgressBar();
            progress.start(0, editedTypes.Count, 1, CRevString.localStr(72612, "System Type Manager"), CRevString.localStr(72610, "System type modifying. This may take a while."), false);

            foreach (SystemTypeItemVM typeVm in editedTypes) {
                if (typeVm.IsEdited) {
                    using Transaction trans = new Transaction(this.Document, "System type changed");
                    trans.Start();

                    MEPSystemType type = typeVm.SystemType;

                    // A new item is created by duplicating its SystemType under the edited name.
                    // For that reason, renaming applies only to types that already exist.
                    if (typeVm.IsNew) {
                        ElementType systemType = typeVm.SystemType.Duplicate(typeVm.Name.Value);
                        if (systemType != null) {
                            type = (MEPSystemType)systemType;
                        }
                    }
                    else if (typeVm.HasNameChanged())
                    {
                        type.Name = typeVm.Name.Value;
                    }

                    // The same pattern repeats below: a new type gets every property written,
                    // while an existing type gets only the properties whose change check is true.
                    if (typeVm.IsNew || typeVm.HasCalculationModeChanged())
                    {
                        SimpleItemVM item = (SimpleItemVM)typeVm.CalculationModeList.CurrentItem;
                        CRevSystem.changeCalculationMode(type, (int)item.Id);
                    }

                    // Fluid and temperature are written for new types only when the item is a
                    // piping system. A null current item in the list skips the write.
                    if ((typeVm.IsNew && typeVm.IsPipingSystem()) || typeVm.HasFluidChanged())
                    {
                        SimpleItemVM item = (SimpleItemVM)typeVm.FluidList?.CurrentItem;
                        if (item != null) {
                            type.setValue<ElementId>(BuiltInParameter.RBS_PIPE_FLUID_TYPE_PARAM, ElemId.Create(item.Id));
                        }
                    }

                    if ((typeVm.IsNew && typeVm.IsPipingSystem()) || typeVm.HasTemperatureChanged())
                    {
                        SimpleItemVM item = (SimpleItemVM)typeVm.TemperatureList?.CurrentItem;
                        if (item != null)
                        {
                            // The list holds temperatures in Celsius. They are converted to Revit
                            // internal units before being stored.
                            double internalTemperature = UnitUtils.ConvertToInternalUnits(item.ValueDouble, UnitTypeId.Celsius);
                            type.setValue(BuiltInParameter.RBS_PIPE_FLUID_TEMPERATURE_PARAM, internalTemperature);
                        }
                    }

                    if (typeVm.IsNew || typeVm.HasAbbreviationChanged())
                    {
                        type.setValue(BuiltInParameter.RBS_SYSTEM_ABBREVIATION_PARAM, typeVm.Abbreviation);
                    }

                    if (typeVm.IsNew || typeVm.HasClassificationChanged())
                    {
                        // The five shared parameters are all written together from the one
                        // classification object.
                        type.setValue(CSharedParamId.SYSTEM_CLASSIFICATION, typeVm.Classification.Classification);
                        type.setValue(CSharedParamId.SYSTEM_CLASS, typeVm.Classification.Class);
                        type.setValue(CSharedParamId.SYSTEM_TYPE, typeVm.Classification.Type);
                        type.setValue(CSharedParamId.DISCIPLINE, typeVm.Classification.Code);
                        type.setValue(CSharedParamId.SYSTEM_ABBREVIATION, typeVm.Classification.Abbreviation);
                    }

                    if (typeVm.IsNew || typeVm.HasColorChanged()) {
                        // With the override off, InvalidColorValue is written in place of a
                        // colour. With it on, the R, G and B of the item's brush are copied.
                        if (!typeVm.IsColorOverride) {
                            type.LineColor = Color.InvalidColorValue;
                        } else {
                            type.LineColor = new Color(typeVm.Color.Color.R, typeVm.Color.Color.G, typeVm.Color.Color.B);
                        }
                    }

                    if (typeVm.IsNew || typeVm.HasWeightChanged()) {
                        SimpleItemVM item = (SimpleItemVM)typeVm.WeightList.CurrentItem;
                        // For weights, the list item's Id is used directly as the line weight
                        // number. For patterns and materials below, it is turned into an
                        // ElementId.
                        type.LineWeight = (int)item.Id;
                    }

                    if (typeVm.IsNew || typeVm.HasPatternChanged()) {
                        SimpleItemVM item = (SimpleItemVM)typeVm.PatternList.CurrentItem;
                        type.LinePatternId = ElemId.Create(item.Id);
                    }

                    if (typeVm.IsNew || typeVm.HasMaterialChanged()) {
                        SimpleItemVM item = (SimpleItemVM)typeVm.MaterialList.CurrentItem;
                        type.MaterialId = ElemId.Create(item.Id);
                    }

                    // Committing per type inside the group means each type's changes are applied
                    // in turn before the next type is processed.
                    trans.Commit();
                    progress.step();
                }
            }

            // Deletions run only after all edits, so any type used as a duplication source above
            // still existed when it was duplicated.
            foreach (SystemTypeItemVM typeVm in editedTypes)
            {
                if (typeVm.IsDeleted)
                {
                    using Transaction trans = new Transaction(this.Document, "System type deleted");
                    trans.Start();
                    MEPSystemType type = typeVm.SystemType;
                    // The type deleted is the item's SystemType.
                    this.Document.Delete(type.Id);

                    trans.Commit();
                    progress.step();
                }
            }

            // Merges all committed transactions into the group's single undo entry before the
            // progress bar is closed.
            tg.Assimilate();
            progress.stop();
            progress.Dispose();

            return true;
        }

        /// <summary>
        /// Callback for the window. The param must be a SystemTypeItemVM or the cast throws. The
        /// owner handle is not used, and the method always returns 0.
        /// </summary>
        private int ShowColorChange(IntPtr owner, object param)
        {
            using var mtf = new MTraceFunc(MethodInfo.GetCurrentMethod());

            SystemTypeItemVM vm = (SystemTypeItemVM)param;

            ColorSelectionDialog dlg = new ColorSelectionDialog();
            // The dialog is preset with the item's colour only when the item has one.
            if (vm.Color != null) {
                dlg.OriginalColor = new Color(vm.Color.Color.R, vm.Color.Color.G, vm.Color.Color.B);
            }

            ItemSelectionDialogResult result = dlg.Show();

            if (result == ItemSelectionDialogResult.Confirmed) {
                List<SystemTypeItemVM> selectedTypes = new List<SystemTypeItemVM>();
                // The list is chosen by whether the clicked item is a piping system. The colour
                // then goes to every selected item in that list, so the clicked item itself
                // changes only if it is selected.
                if (vm.IsPipingSystem()) {
                    foreach (SystemTypeItemVM item in this.managerVm.PipingSystemTypes.SystemTypesLcv)
                    {
                        if (item.IsSelected)
                        {
                            selectedTypes.Add(item);
                        }
                    }
                }
                else {
                    foreach (SystemTypeItemVM item in this.managerVm.VentilationSystemTypes.SystemTypesLcv)
                    {
                        if (item.IsSelected)
                        {
                            selectedTypes.Add(item);
                        }
                    }
                }

                foreach (SystemTypeItemVM item in selectedTypes) {
                    // The dialog's colour is turned into a WPF brush, and CheckEdited runs after
                    // each assignment.
                    item.Color = new SolidColorBrush(System.Windows.Media.Color.FromRgb(dlg.SelectedColor.Red, dlg.SelectedColor.Green, dlg.SelectedColor.Blue));
                    item.CheckEdited();
                }
            }

            return 0;
        }

        #endregion
    }
}
