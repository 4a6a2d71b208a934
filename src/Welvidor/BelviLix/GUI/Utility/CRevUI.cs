/*
 * Sets up the add-in's WPF UI and collects small helpers for it. Initialize installs a selector on
 * ModalWindow that picks a user control from the type of a modal dialog's DataContext, and it
 * passes the host window handle to WindowManager as owner. CRevInputWidget owns a
 * CRevInputWidgetVM, rounds the starting number into it and shows an InputWidgetWindow through
 * WindowManager under a view-model id. The remaining types are a resource-string lookup with
 * fallback, an inclusive integer range validation rule, UI extension methods, and a Freezable that
 * carries an object for bindings.
 */
using Welvidor.WPFAPI.Views.Utils;
using System;
using System.Windows;
using System.Windows.Controls;
using Func = System.Func<System.Windows.Controls.ContentControl, System.Windows.DataTemplate>;
using Welvidor.BelviLix.GUI.UserControls;
using Welvidor.BelviLix.GUI.UserControls.Ecodial;
using Welvidor.BelviLix.ViewModels;
using Welvidor.BelviLix.GUI.Interfaces.Markers;
using Welvidor.WPFAPI.Views.UserControls;
using Welvidor.WPFAPI.Views.Windows;
using System.Windows.Input;
using static System.Windows.Input.Mouse;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.GUI.Utility
{
    //******************************************************************
    public sealed class CRevUI
    {
        /// <summary>
        /// Static flag so that the content selector is assigned on the first Initialize call only,
        /// while later calls still update the owner handle.
        /// </summary>
        private static bool initialized = false;

        //------------------------------------------------------
        /// <summary>
        /// Initialize BelviLix's Revit UI
        /// </summary>
        /// <param name="parentWindow">Expected parent window's handle</param>
        /// <returns>true if succeeded</returns>
        public static bool Initialize(IntPtr parentWindow)
        {
            if (!initialized)
            {
                // The cast turns the method group into the ContentControl-to-DataTemplate delegate
                // type that the using alias names, which is what ContentSelectorFunc is assigned.
                ModalWindow.ContentSelectorFunc = (Func)SelectDialogContent;
                initialized = true;
            }
            // Runs on every call, so calling Initialize again with another handle moves later
            // windows under the new parent.
            WindowManager.Instance.OwnerHandle = parentWindow;
            // No step here can report failure, so the result is true on every call.
            return true;
        }

        //------------------------------------------------------
        // Return data template to be shown in MODAL window
        // depending on dialog's vm
        private static DataTemplate SelectDialogContent(ContentControl control)
        {
            // The type tests run top to bottom and the first match wins, so a view model that
            // matches more than one test gets the control of the earliest branch.
            if (control.DataContext is CRevMessageBoxVM)
            {
                // The template is built in code from a FrameworkElementFactory, and every call
                // creates a new template. The created user control sits inside the ContentControl
                // and so gets its DataContext as its view model.
                return new DataTemplate { VisualTree = new FrameworkElementFactory(typeof(MessageBoxUC)) };
            }
            else if (control.DataContext is CRevYesNoAllDlgVM)
            {
                return new DataTemplate { VisualTree = new FrameworkElementFactory(typeof(YesNoAllMsgBoxUC)) };
            }
            else if (control.DataContext is CRevItemCheckDlgVM)
            {
                return new DataTemplate { VisualTree = new FrameworkElementFactory(typeof(ItemCheckUC)) };
            }
            else if (control.DataContext is CRevStringInputDlgVM)
            {
                // The string, double and int input view models share SingleValueInputUC, so that
                // control has to cope with all three.
                return new DataTemplate { VisualTree = new FrameworkElementFactory(typeof(SingleValueInputUC)) };
            }
            else if (control.DataContext is CRevDoubleInputDlgVM)
            {
                return new DataTemplate { VisualTree = new FrameworkElementFactory(typeof(SingleValueInputUC)) };
            }
            else if (control.DataContext is CRevIntInputDlgVM)
            {
                return new DataTemplate { VisualTree = new FrameworkElementFactory(typeof(SingleValueInputUC)) };
            }
            else if (control.DataContext is IRevMergeParamFormulaDlgVM)
            {
                return new DataTemplate { VisualTree = new FrameworkElementFactory(typeof(ParameterFormulaInputUC)) };
            }
            else if (control.DataContext is IRevMergeImportParamConfsDlgVM)
            {
                return new DataTemplate { VisualTree = new FrameworkElementFactory(typeof(ParameterMergeConfigImportUC)) };
            }
            else if (control.DataContext is IRevMapImportParamConfsDlgVM)
            {
                return new DataTemplate { VisualTree = new FrameworkElementFactory(typeof(ParameterMapConfigImportUC)) };
            }
            else if (control.DataContext is IRevMergeParamConfigPropertiesDlgVM)
            {
                return new DataTemplate { VisualTree = new FrameworkElementFactory(typeof(NewMergeParamConfUC)) };
            }
            else if (control.DataContext is CRevItemSelectionVM)
            {
                return new DataTemplate { VisualTree = new FrameworkElementFactory(typeof(ItemSelectionUC)) };
            }
            else if (control.DataContext is CRevCommandSelectionVM)
            {
                return new DataTemplate { VisualTree = new FrameworkElementFactory(typeof(CommandSelectionUC)) };
            }
            else if (control.DataContext is IRevSetCircuitPropertiesDlgVM)
            {
                return new DataTemplate { VisualTree = new FrameworkElementFactory(typeof(SetCircuitPropertiesUC)) };
            }
            else if (control.DataContext is IRevModalReportDlgVM)
            {
                return new DataTemplate { VisualTree = new FrameworkElementFactory(typeof(ReportUC)) };
            }
            else if (control.DataContext is IRevModalBcfSettingsDlgVM)
            {
                return new DataTemplate { VisualTree = new FrameworkElementFactory(typeof(BCFManagerSettingsUC))};
            }
            else if (control.DataContext is IRevSymbolGroupDlgVM)
            {
                return new DataTemplate { VisualTree = new FrameworkElementFactory(typeof(SymbolGroupUC))};
            }
            else if (control.DataContext is IRevModalBcfExportSettingsDlgVM)
            {
                return new DataTemplate { VisualTree = new FrameworkElementFactory(typeof(BCFExportSettingsUC))};
            }
            else if (control.DataContext is IRevEcodialProjectPropertiesDlgVM)
            {
                return new DataTemplate { VisualTree = new FrameworkElementFactory(typeof(ProjectPropertiesUC))};
            }
            else if (control.DataContext is IRevEcodialSelectProtDeviceDlgVM)
            {
                return new DataTemplate { VisualTree = new FrameworkElementFactory(typeof(SelectProtDeviceUC))};
            }
            else if (control.DataContext is IRevProgressDlgBoxVM)
            {
                return new DataTemplate { VisualTree = new FrameworkElementFactory(typeof(ProgressMsgBoxUC))};
            }
            else if (control.DataContext is CustomMessageBoxVM)
            {
                return new DataTemplate { VisualTree = new FrameworkElementFactory(typeof(CustomMessageBoxUC)) };
            }
            else if (control.DataContext is CRevPressureDropByCategoryVM)
            {
                return new DataTemplate { VisualTree = new FrameworkElementFactory(typeof(PressureDropByCategoryUC)) };
            }
            else if (control.DataContext is IRevModalSheetManagerSettingsDlgVM)
            {
                return new DataTemplate { VisualTree = new FrameworkElementFactory(typeof(SheetManagerSettingsUC)) };
            }
            else if (control.DataContext is IRevDomesticWaterGroupTypesDlgVM)
            {
                return new DataTemplate { VisualTree = new FrameworkElementFactory(typeof(DomesticWaterGroupTypesUC)) };
            }
            else if (control.DataContext is IRevSelectElecConnNodeDlgVM)
            {
                return new DataTemplate { VisualTree = new FrameworkElementFactory(typeof(SelectElecConnNodeUC)) };
            }
            else if (control.DataContext is IRevModalConnectionToolSettingsDlgVM)
            {
                return new DataTemplate { VisualTree = new FrameworkElementFactory(typeof(ConnectionToolAnglesUC)) };
            }
            else if (control.DataContext is IRevBatchConfigItemEditDlgVM)
            {
                return new DataTemplate { VisualTree = new FrameworkElementFactory(typeof(BatchConfItemEditUC)) };
            }
            else if (control.DataContext is IRevEditClassificationDlgVM)
            {
                return new DataTemplate { VisualTree = new FrameworkElementFactory(typeof(EditClassificationUC)) };
            }
            else if (control.DataContext is IRevClassificationMapDlgVM)
            {
                // The classification map dialog reuses the generic tree selection control rather
                // than a dedicated one.
                return new DataTemplate { VisualTree = new FrameworkElementFactory(typeof(SelectTreeItemUC)) };
            }
            else if (control.DataContext is IRevMultiSelectionListVM)
            {
                return new DataTemplate { VisualTree = new FrameworkElementFactory(typeof(MultiSelectionListUC)) };
            }
            else if(control.DataContext is IRevFitlerRuleDlgVM)
            {
                return new DataTemplate { VisualTree = new FrameworkElementFactory(typeof(FilterRuleUC))};
            }
            else if(control.DataContext is IRevBendChangerSettingsUC)
            {
                return new DataTemplate { VisualTree = new FrameworkElementFactory(typeof(BendChangerSettingsUC))};
            }

            // Returned when no branch matches the DataContext type.
            return null;
        }
    }

    //******************************************************************
    public class CRevInputWidget
    {
        /// <summary>
        /// Each widget owns its own view model, and the same object goes to WindowManager each time
        /// Show is called.
        /// </summary>
        private CRevInputWidgetVM viewModel;

        /// <summary>
        /// If true, editor has a status box on right side to show current status.
        /// This value is needed to know editor height on Y-axis position calculations.
        /// </summary>
        public bool ShowStatus { get; private set; }

        /// <summary>
        /// Current value of the input widget
        /// </summary>
        public double InputValue
        {
            // Gives the value held by the view model, which SetValue has rounded unless the window
            // changed it.
            get { return viewModel.InputValue.Value; }
        }

        /// <summary>
        /// Show input widget in a local function instance (not static)
        /// </summary>
        public CRevInputWidget()
        {
            viewModel = new CRevInputWidgetVM();
            // Stays false until the ShowOnValue delegate first stores a Show result here.
            ShowStatus = false;
        }

        //------------------------------------------------------
        private static string commonVmId = Guid.NewGuid().ToString();

        //------------------------------------------------------
        /// <summary>
        /// Show input widget as static method
        /// </summary>
        /// <param name="value">Variable to set initial value and to get set value</param>
        /// <param name="position">Position where window is shown (left-right)</param>
        /// <param name="vmId">If null, reuses the common window. Reuses window if id is same as previous</param>
        /// <returns>True if Ok button is pressed</returns>
        public static bool Show(ref double value, System.Drawing.Point position, string vmId = null)
        {
            // A new widget is made per call, so its view model holds only this value. For example
            // 12.6 is shown as 13.
            var widget = new CRevInputWidget();
            widget.SetValue(value);

            bool result = widget.Show(position, vmId);
            // The caller's variable is written back only when Show returns true. On cancel it
            // keeps its original, unrounded value.
            if (result)
            {
                value = widget.viewModel.InputValue.Value;
            }
            return result;
        }

        //------------------------------------------------------
        /// <summary>
        /// Creates a function to to handle input shown at mouse position
        /// </summary>
        /// <param name="vmId">ViewModel ID for reusing existing WPF window. If null, the common window is reused</param>
        /// <param name="onExit">Optional void function to invoke on exit (any way from editor)</param>
        /// <returns>value: 
        ///      true - Ok pressed
        ///      false - Utilize provided value because cancel is pressed
        /// </returns>
        public Func<double, bool> ShowOnValue(string vmId = null, Action<bool> onExit = null)
        {
            // The delegate captures this instance, so every call shares the same view model and
            // overwrites ShowStatus with the latest result.
            return (value) =>
            {
                SetValue(value);
                // Windows Forms cursor position in screen pixels, moved 25 down so the window
                // opens just below the pointer.
                System.Drawing.Point loc = System.Windows.Forms.Cursor.Position;
                loc.Y += 25;
                ShowStatus = Show(loc, vmId);
                // onExit runs after the window returns, whichever way it was closed, and receives
                // the same result the delegate returns.
                onExit?.Invoke(ShowStatus);
                return ShowStatus;
            };
        }

        //------------------------------------------------------
        /// <summary>
        /// Shows input widget window.
        /// </summary>
        /// <param name="position">Position where window is shown (left-right)</param>
        /// <param name="vmId">If null, show new or reuses window between commands. Shows new or reuses window if id is same as previous</param>
        /// <returns>True if Ok button is pressed</returns>
        public bool Show(System.Drawing.Point position, string vmId = null)
        {
            // A null id falls back to the shared common id.
            string id = vmId ?? commonVmId;
            // A new window object is created on every call; WindowManager gets it together with
            // the view model and the id.
            var editor = new Welvidor.BelviLix.GUI.Views.InputWidgetWindow(false);
            editor.Left = position.X;
            editor.Top = position.Y;
            // The bool from WindowManager is passed straight to the caller.
            return WindowManager.Instance.ShowWindow(editor, viewModel, id);
        }

        //------------------------------------------------------
        private void SetValue(double val)
        {
            // Math.Round with no mode uses banker's rounding: 2.5 becomes 2, 3.5 becomes 4, and
            // 12.6 becomes 13.
            viewModel.InputValue.Value = Math.Round(val, 0);
        }
    }

    //*********************************************************
    /// <summary>
    /// LocalString class to wrap PMResourceDll PmResources functionality to
    /// reduce upper layer's external references
    /// </summary>
    public static class LocalString
    {
        public static string Get(int id, string defaultStr)
        {
            // A null default becomes empty, so Get never returns null.
            defaultStr = defaultStr ?? string.Empty;
            // Ids of zero or below skip the resource lookup.
            if (id <= 0) return defaultStr;

            // D6 pads to at least six digits: id 42 gives "QBASE_000042", while 1234567 gives
            // "QBASE_1234567" unpadded.
            string keyId = "QBASE_" + id.ToString("D6");
            string localString = global::PmResources.PmResources.getResText(keyId);
            // A null or empty resource text falls back to the default.
            if (string.IsNullOrEmpty(localString)) return defaultStr;

            return localString;
        }
    }

    //*********************************************************
    /// <summary>
    /// Reusable range validation rule for integer values
    /// </summary>
    public class RangeValidationRule : ValidationRule
    {
        /// <summary>
        /// Both bounds are inclusive and both default to 0, so a rule with no bounds set accepts
        /// only 0 or empty input.
        /// </summary>
        public int Min { get; set; }
        public int Max { get; set; }

        public RangeValidationRule()
        {
        }

        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            // Empty text leaves number at 0, which then faces the same range check. It passes only
            // when Min is at most 0 and Max is at least 0.
            int number = 0;

            try
            {
                // A null or non-string value throws inside the try and ends as an invalid result.
                // So does text that is not a number or is outside the Int32 range, such as
                // "99999999999".
                if (((string)value).Length > 0)
                    number = Int32.Parse((String)value);
            }
            catch (Exception e)
            {
                // The exception message is appended so the user sees why parsing failed.
                return new ValidationResult(false, "Illegal characters or " + e.Message);
            }

            // With Min 1 and Max 10, "0" and "11" fail while "1" and "10" pass.
            if ((number < Min) || (number > Max))
            {
                return new ValidationResult(false, $"Please enter an input in the range: {Min}-{Max}.");
            }
            return ValidationResult.ValidResult;
        }
    }

    //*********************************************************
    public static class CommonExtensionMethods
    {
        /// <summary>
        /// One shared no-op delegate, so Refresh does not allocate a new one per call.
        /// </summary>
        private static Action emptyDelegate = delegate () { };
        public static void Refresh(this UIElement uiElement)
        {
            // Invoke blocks until the no-op runs at Render priority, so work already queued at
            // that priority or higher, such as pending layout and rendering, is processed before
            // the call returns.
            uiElement.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, emptyDelegate);
        }

        /// <summary>
        /// Input string extension method to add keyboard accelerator (underscore)
        /// </summary>
        /// <param name="input">string to add</param>
        /// <returns>string with keyboard accelerator (underscore) added if does not exist</returns>
        public static string AddKeyboardAccellerator(this string input)
        {
            // Any underscore anywhere counts as an existing accelerator: "Save" becomes "_Save"
            // while "Save_As" is returned unchanged. A null string throws from Contains.
            if (input.Contains("_")) return input;
            return "_" + input;
        }
    }


    /// <summary>
    /// This class is used to proxy the view model object for the Navigate blade
    /// </summary>
    public class CRevBindingProxy : Freezable
    {
        /// <summary>
        /// Freezable needs this override to create new instances of this type when the object is
        /// cloned.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new CRevBindingProxy();
        }

        /// <summary>
        /// Backed by DataProperty so a binding can set it. A Freezable placed in resources can
        /// inherit the DataContext, which lets elements outside the visual tree bind to Data.
        /// </summary>
        public object Data
        {
            get
            {
                return GetValue(DataProperty);
            }
            set
            {
                SetValue(DataProperty, value);
            }
        }

        /// <summary>
        /// Registered with a null default, so Data is null until something is bound or assigned.
        /// </summary>
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(CRevBindingProxy), new UIPropertyMetadata(null));
    }
}
