// Replaces Welvidor.WPFAPI's InputFieldVM<T> (maker's WPF library): an edited value and its text (ValueString), parsed and checked by a validation delegate and an optional min/max rule.
using System;
using System.ComponentModel;
using System.Globalization;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels.Utils;

namespace Welvidor.WPFAPI.ViewModels
{
    public partial class InputFieldVM<T> : VMBase, IRestorableValueHolder, ICloneable
    {
        /// <summary>Checks a value; false with a message in err when it is not accepted.</summary>
        public delegate bool ValidationDelegate(T val, ref string err);

        public InputFieldVM(string inputFormatError) : this(inputFormatError, null, default(T)) { }

        public InputFieldVM(string inputFormatError, ValidationDelegate validation) : this(inputFormatError, validation, default(T)) { }

        public InputFieldVM(string inputFormatError, T defaultValue) : this(inputFormatError, null, defaultValue) { }

        public InputFieldVM(string inputFormatError, ValidationDelegate validation, T defaultValue)
        {
            FormatErrorMessage = inputFormatError;
            ValueValidation = validation;
            IsEnabled = true;
            DefaultValue = defaultValue;
            SetValueInternal(defaultValue);
        }

        /// <summary>A double field that accepts values from min to max.</summary>
        public static InputFieldVM<T> CreateForDouble(string inputFormatError, double min, double max)
        {
            return new InputFieldVM<T>(inputFormatError) { ValidationRule = new MinMaxValidationRule(min, max) };
        }

        public event EventHandler ValueChanged;

        public string FormatErrorMessage { get; protected set; }

        public ValidationDelegate ValueValidation { get; set; }

        public MinMaxValidationRule ValidationRule { get; set; }

        public T DefaultValue { get; set; }

        public T PreviousValue { get; protected set; }

        /// <summary>Format the value is written with (for numbers, e.g. "F2").</summary>
        public string StringRepresentationFormat { get; set; }

        /// <summary>When set, text that does not parse shows the format error.</summary>
        public bool InformFormatError { get; set; }

        public string LabelString { get { return PropertyValue<string>(); } set { SetPropertyValue(value); } }

        public bool IsEnabled { get { return PropertyValue<bool>(); } set { SetPropertyValue(value); } }

        /// <summary>The value; setting it rewrites the text, validates and raises ValueChanged.</summary>
        public T Value
        {
            get { return PropertyValue<T>(); }
            set
            {
                SetValueInternal(value);
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>The text as edited; text that parses becomes the value.</summary>
        public string ValueString
        {
            get { return PropertyValue<string>(); }
            set
            {
                StoreValue(nameof(ValueString), value);
                T parsed;
                try
                {
                    parsed = ConvertFromString(value);
                }
                catch (Exception)
                {
                    SetError(InformFormatError || !string.IsNullOrEmpty(FormatErrorMessage) ? FormatErrorMessage : string.Empty);
                    return;
                }
                PreviousValue = Value;
                StoreValue(nameof(Value), parsed);
                Validate(parsed);
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool IsValueValid { get { return PropertyValue<bool>(); } private set { SetPropertyValue(value); } }

        public string ErrorMessage { get { return PropertyValue<string>(); } private set { SetPropertyValue(value); } }

        /// <summary>Sets the value and its text without raising ValueChanged.</summary>
        public void SetValueInternal(T value)
        {
            PreviousValue = Value;
            StoreValue(nameof(Value), value);
            UpdateValueString();
            Validate(value);
        }

        /// <summary>Writes the text again from the value.</summary>
        public void UpdateValueString()
        {
            StoreValue(nameof(ValueString), ConvertToString(Value));
        }

        /// <summary>Validates the current text and value again; true when valid.</summary>
        public bool ForceValidation()
        {
            try
            {
                return Validate(ConvertFromString(ValueString));
            }
            catch (Exception)
            {
                return SetError(FormatErrorMessage);
            }
        }

        protected virtual string ConvertToString(T val)
        {
            if (val is IFormattable formattable)
                return formattable.ToString(StringRepresentationFormat, CultureInfo.CurrentCulture);
            return val?.ToString() ?? string.Empty;
        }

        /// <summary>Parses the text (throws when it does not parse).</summary>
        protected virtual T ConvertFromString(string valStr)
        {
            if (typeof(T) == typeof(string))
                return (T)(object)(valStr ?? string.Empty);
            string text = (valStr ?? string.Empty).Trim();
            if (typeof(T) == typeof(double) || typeof(T) == typeof(float))
                text = text.Replace(',', '.');
            CultureInfo culture = typeof(T) == typeof(double) || typeof(T) == typeof(float) ? CultureInfo.InvariantCulture : CultureInfo.CurrentCulture;
            return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(null, culture, text);
        }

        private bool Validate(T value)
        {
            string error = null;
            if (ValidationRule != null && value is IConvertible number && !(value is string) && !(value is bool)
                && !ValidationRule.Validate(number.ToDouble(CultureInfo.InvariantCulture), out error))
                return SetError(error);
            if (ValueValidation != null && !ValueValidation(value, ref error))
                return SetError(error ?? string.Empty);
            return SetError(null);
        }

        private bool SetError(string error)
        {
            IsValueValid = error == null;
            ErrorMessage = error;
            return IsValueValid;
        }

        public virtual object Clone()
        {
            InputFieldVM<T> clone = new InputFieldVM<T>(FormatErrorMessage, ValueValidation, DefaultValue)
            {
                ValidationRule = ValidationRule,
                StringRepresentationFormat = StringRepresentationFormat,
                InformFormatError = InformFormatError,
                LabelString = LabelString,
                IsEnabled = IsEnabled,
            };
            clone.SetValueInternal(Value);
            return clone;
        }

        Type IRestorableValueHolder.RestorableValueType => typeof(T);

        object IRestorableValueHolder.RestorableValue
        {
            get { return Value; }
            set { if (value is T typed) Value = typed; }
        }
    }
}
