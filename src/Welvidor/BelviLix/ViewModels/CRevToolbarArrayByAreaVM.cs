using System;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Array toolbar settings for installing products as an array by area.
    /// </summary>
    public class CRevToolbarArrayByAreaVM : CRevToolbarArrayBaseVM
    {
        public CRevToolbarArrayByAreaVM(String inputFormatError, Action<Boolean> validateAction)
            : base(inputFormatError, validateAction)
        {
        }

        /// <summary>True while the area is being defined, when the array direction can be shown.</summary>
        public Boolean CanShowDirection
        {
            get { return PropertyValue(() => this.CanShowDirection); }
            set { SetPropertyValue(() => this.CanShowDirection, value); }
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
            return "ArrayByAreaPanelTemplate";
        }

        public override Object Clone()
        {
            return MemberwiseClone();
        }
    }
}
