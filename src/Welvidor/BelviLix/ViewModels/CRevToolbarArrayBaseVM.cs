/*
 * Forms the abstract base for toolbar array view models: a derived class supplies its view
 * template name, a validation result and cloning, while this class holds the shared layout,
 * alignment and rotation state as notifying properties. The constructor stores an error text and a
 * callback, sets every layout option to Undefined, and builds a Rotation input field that starts
 * at "0" and is checked by ValidateInput. The three protected validators share one pattern: with
 * no callback they accept anything; otherwise they parse an Int32, set the error string to
 * InputErrorText on rejection, and report the result to the callback unless ValidationSelfChange
 * is true.
 */
using Welvidor.WPFAPI.ViewModels;
using System;

namespace Welvidor.BelviLix.ViewModels
{
    public abstract class CRevToolbarArrayBaseVM : VMBase, ICloneable
    {
        #region abstract properties
        public abstract Boolean ValidationResult 
        {
            get;
        }
        #endregion

        #region abstract methods
        public abstract String GetViewTemplateName();

        public abstract Object Clone();
        #endregion

        #region ctor
        public CRevToolbarArrayBaseVM(String inputFormatError, Action<Boolean> validateAction)
        {
            InputErrorText = inputFormatError;
            UpdateValidationResult = validateAction;
            ValidationSelfChange = false;
            UpdateLayout = false;

            // GetViewTemplateName is abstract and runs here, before the derived constructor body,
            // so an override must not depend on state that the derived constructor sets.
            TemplateName = GetViewTemplateName();

            ArrayLayout = ArrayLayoutOption.Undefined;
            AlignmentPoint = ArrayLayoutOption.Undefined;
            Alignment = ArrayAlignmentOption.Undefined;

            // ValidateInput reads UpdateValidationResult and InputErrorText, which are both
            // assigned above.
            Rotation = new InputFieldVM<String>(inputFormatError, ValidateInput);
            Rotation.Value = Convert.ToString(0);
        }
        #endregion

        #region properties
        public Action<Boolean> UpdateValidationResult { get; set; }

        public Boolean UpdateLayout { get; set; }

        public String TemplateName
        {
            get
            {
                return PropertyValue(() => this.TemplateName);
            }
            set
            {
                SetPropertyValue(() => this.TemplateName, value);
            }
        }

        public Boolean IsVisible
        {
            get
            {
                return PropertyValue(() => this.IsVisible);
            }
            set
            {
                SetPropertyValue(() => this.IsVisible, value);
            }
        }

        public ArrayLayoutOption ArrayLayout
        {
            get
            {
                return PropertyValue(() => this.ArrayLayout);
            }
            set
            {
                SetPropertyValue(() => this.ArrayLayout, value);
            }
        }

        public ArrayLayoutOption AlignmentPoint
        {
            get
            {
                return PropertyValue(() => this.AlignmentPoint);
            }
            set
            {
                SetPropertyValue(() => this.AlignmentPoint, value);
            }
        }

        public ArrayAlignmentOption Alignment
        {
            get
            {
                return PropertyValue(() => this.Alignment);
            }
            set
            {
                SetPropertyValue(() => this.Alignment, value);
            }
        }

        public InputFieldVM<String> Rotation
        {
            get
            {
                return PropertyValue(() => this.Rotation);
            }
            set
            {
                SetPropertyValue(() => this.Rotation, value);
            }
        }
        #endregion

        #region protected properties
        protected String InputErrorText { get; set; }
        /// <summary>
        /// When true, the validators still return their result and set the error text but do not
        /// call UpdateValidationResult.
        /// </summary>
        protected Boolean ValidationSelfChange { get; set; }
        #endregion

        #region protected methods
        /// <summary>
        /// Validates the rotation value.
        /// </summary>
        /// <param name="val">The rotation value.</param>
        /// <param name="str">The error string of a validation error.</param>
        /// <returns>Whether the given value is acceptable.</returns>
        protected Boolean ValidateInput(String val, ref String str)
        {
            str = String.Empty;
            Boolean result = true;

            // Without a callback the value is accepted without parsing, so even "abc" returns true
            // with an empty error string.
            if (UpdateValidationResult == null)
            {
                return result;
            }

            Int32 number;
            // Any Int32 passes, including negatives: "-3" is accepted, while "2.5" or "" is
            // rejected.
            if (!Int32.TryParse(val, out number))
            {
                result = false;
                str = InputErrorText;
            }

            // The result goes to the callback only when ValidationSelfChange is false; it is
            // returned either way.
            if (!ValidationSelfChange)
            {
                UpdateValidationResult(result);
            }

            return result;
        }

        protected Boolean ValidateNonZeroInput(String val, out String str)
        {
            str = String.Empty;
            Boolean result = true;

            if (UpdateValidationResult == null)
            {
                return result;
            }

            Int32 number;
            // Zero and negatives fail here, so "0" is rejected and "1" is accepted.
            if (!Int32.TryParse(val, out number) || number < 1)
            {
                result = false;
                str = InputErrorText;
            }

            if (!ValidationSelfChange)
            {
                UpdateValidationResult(result);
            }

            return result;
        }

        protected Boolean ValidateNonNegativeInput(String val, out String str)
        {
            str = String.Empty;
            Boolean result = true;

            if (UpdateValidationResult == null)
            {
                return result;
            }

            Int32 number;
            // Unlike ValidateNonZeroInput, "0" passes here, while "-1" is rejected.
            if (!Int32.TryParse(val, out number) || number < 0)
            {
                result = false;
                str = InputErrorText;
            }

            if (!ValidationSelfChange)
            {
                UpdateValidationResult(result);
            }

            return result;
        }
        #endregion
    }
}
