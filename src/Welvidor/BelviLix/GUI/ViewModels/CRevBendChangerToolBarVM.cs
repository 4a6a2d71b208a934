using System.Linq.Expressions;
using Welvidor.BelviLix.GUI.Interfaces.Markers;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.ViewModels;


namespace Welvidor.BelviLix.GUI.ViewModels // CRevBendChangerToolBarVM
{

    /// <summary>
    /// ViewModel for <see cref="CRevBendChangerUC"/> userControl 
    /// </summary>
    public class CRevBendChangerToolBarVM : CRevToolBarVM
    {
        /// <summary> Constructor </summary>
        /// <param name="title">tool bar title</param>
        /// <param name="templateName">WPF template name</param>
        /// <param name="pipeLength"><see cref="PipeLength"/> default value</param>
        /// <param name="pipeLengthThreshold"><see cref="PipeLengthThreshold"/> default value</param>
        /// <param name="inputFormatError">Error string message</param>
        public CRevBendChangerToolBarVM(string title, string templateName, int pipeLength, int pipeLengthThreshold, string inputFormatError) : base(title, templateName)
        {
            // These fields use the same inclusive 3 to 1000 validation as the settings dialog, but
            // they are separate instances, so the values are not shared automatically.
            PipeLength = new InputFieldVM<int>(inputFormatError, ValidatePipeLength, pipeLength);
            PipeLengthThreshold = new InputFieldVM<int>(inputFormatError, ValidatePipeLengthThreshold, pipeLengthThreshold);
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
        /// helping VM for <see cref="IRevBendChangerSettingsUC"/> 
        /// </summary>
        public CRevBendChangerSettingToolBarVM SettingsDlg
        {
            // The settings dialog view model keeps its own copies of both lengths.
            get => PropertyValue(() => SettingsDlg);
            set => SetPropertyValue(() => SettingsDlg, value);
        }

        /// <summary>
        /// Check <see cref="PipeLength"/> range (3 - 1000) 
        /// </summary>
        /// <param name="val">actual value in <see cref="PipeLength"/> field</param>
        /// <param name="str">allowed range hint when the value is out of range</param>
        /// <returns>if value is in range true</returns>
        private bool ValidatePipeLength(int val, ref string str)
        {
            // The bounds are inclusive, from 3 to 1000. Keep them in step with
            // CRevBendChangerSettingToolBarVM.
            if (val >= 3 && val <= 1000)
            {
                str = "";
                return true;
            }
            // This text is the allowed-range hint returned when the value is out of range.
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
            // The bounds are inclusive, from 3 to 1000, the same as PipeLength.
            if (val >= 3 && val <= 1000)
            {
                str = "";
                return true;
            }
            // This text is the allowed-range hint returned when the value is out of range.
            str = "3 ... 1000";
            return false;
        }
    }
}
