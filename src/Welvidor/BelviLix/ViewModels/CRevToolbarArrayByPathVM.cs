using System;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Array toolbar settings for installing products as an array by path.
    /// </summary>
    public class CRevToolbarArrayByPathVM : CRevToolbarArrayBaseVM
    {
        public CRevToolbarArrayByPathVM(String inputFormatError, Action<Boolean> validateAction)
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
            return "ArrayByPathPanelTemplate";
        }

        public override Object Clone()
        {
            return MemberwiseClone();
        }
    }
}
