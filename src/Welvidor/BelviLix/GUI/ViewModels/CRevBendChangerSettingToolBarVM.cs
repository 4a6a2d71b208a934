using System.Linq.Expressions;
using Welvidor.BelviLix.GUI.Interfaces.Markers;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.GUI.ViewModels // CRevBendChangerSettingToolBarVM
{
    /// <summary>
    /// ViewModel for <see cref="CRevBendChangerToolBarVM"/> userControl 
    /// </summary>
    /// <remarks>
    /// This one is separated from <see cref="CRevBendChangerToolBarVM"/> cause we can set <see cref="OkEnabled"/> property to false and CanExecuteCommand return false also
    /// </remarks>
    public class CRevBendChangerSettingToolBarVM : ModalDlgVM, IRevBendChangerSettingsUC
    {
        /// <summary> Constructor </summary>
        /// <param name="pipeLength"><see cref="PipeLength"/> default value</param>
        /// <param name="pipeLenthThreshold"><see cref="PipeLengthThreshold"/> default value</param>
        /// <param name="inputFormatError">Error string message</param>
        public CRevBendChangerSettingToolBarVM(int pipeLength, int pipeLenthThreshold, string inputFormatError)
        {
            // Both fields share one format error text, and each gets its own range check of 3 to
            // 1000.
            PipeLength = new InputFieldVM<int>(inputFormatError, ValidatePipeLength, pipeLength);
            PipeLengthThreshold = new InputFieldVM<int>(inputFormatError, ValidatePipeLengthThreshold, pipeLenthThreshold);
        }

        /// <summary>
        /// Default straight length before and after first and last bend
        /// </summary>
        public InputFieldVM<int> PipeLength
        {
            get => PropertyValue(() => PipeLength);
            set => SetPropertyValue(() => PipeLength, value);
        }
        /// <summary>
        /// AKA Parallel distance limit
        /// </summary>
        public InputFieldVM<int> PipeLengthThreshold
        {
            get => PropertyValue(() => PipeLengthThreshold);
            set => SetPropertyValue(() => PipeLengthThreshold, value);
        }

        /// <summary>
        /// Enable OK button; <see cref="CanExecuteOKCloseCOmmand"/>
        /// </summary>
        public bool OkEnabled
        {
            get => PropertyValue(() => OkEnabled);
            set => SetPropertyValue(() => OkEnabled, value);
        }

        // Overrides

        /// <summary>
        /// Check if <see cref="PipeLength"/> and <see cref="PipeLengthThreshold"/> are both valid
        /// </summary>
        /// <returns>if values are valid returns true</returns>
        protected override bool CanExecuteOKCloseCOmmand()
        {
            // OK stays disabled while either field is out of range or cannot be parsed, so both
            // must be valid before the dialog can close with OK.
            if (PipeLength.IsValueValid && PipeLengthThreshold.IsValueValid)
                return true;

            return false;
        }

        // Validations

        /// <summary>
        /// Check <see cref="PipeLength"/> range (3 - 1000) 
        /// </summary>
        /// <param name="val">actual value in <see cref="PipeLength"/> field</param>
        /// <param name="str">allowed range hint when the value is out of range</param>
        /// <returns>if value is in range true</returns>
        private bool ValidatePipeLength(int val, ref string str)
        {
            // The bounds are inclusive, so 3 and 1000 pass and 2 or 1001 fail. The same bounds
            // appear in the toolbar view model, so change both together.
            if (val >= 3 && val <= 1000)
            {
                str = "";
                return true;
            }
            // This range text is handed back as the hint shown beside the invalid value.
            str = "3 ... 1000";
            return false;
        }
        /// <summary>
        /// Check <see cref="PipeLengthThreshold"/> range (3 - 1000) 
        /// </summary>
        /// <param name="val">actual value in <see cref="PipeLengthThreshold"/> field</param>
        /// <param name="str">allowed range hint when the value is out of range</param>
        /// <returns>if value is in range true</returns>
        private bool ValidatePipeLengthThreshold(int val, ref string str)
        {
            // This check matches ValidatePipeLength, with inclusive bounds of 3 to 1000.
            if (val >= 3 && val <= 1000)
            {
                str = "";
                return true;
            }
            // This range text is handed back as the hint shown beside the invalid value.
            str = "3 ... 1000";
            return false;
        }
    }
}
