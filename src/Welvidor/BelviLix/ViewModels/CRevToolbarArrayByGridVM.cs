using System;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Array toolbar settings for installing products as an array by grid.
    /// </summary>
    public class CRevToolbarArrayByGridVM : CRevToolbarArrayBaseVM
    {
        public CRevToolbarArrayByGridVM(String inputFormatError, Action<Boolean> validateAction)
            : base(inputFormatError, validateAction)
        {
        }

        /// <summary>True when the rotation is a whole number.</summary>
        public override Boolean ValidationResult
        {
            get
            {
                Int32 number;
                return Int32.TryParse(Rotation.Value, out number);
            }
        }

        public override String GetViewTemplateName()
        {
            return "ArrayByGridPanelTemplate";
        }

        public override Object Clone()
        {
            return MemberwiseClone();
        }
    }
}
