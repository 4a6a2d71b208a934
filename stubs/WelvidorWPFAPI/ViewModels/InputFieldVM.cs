// Replaces Welvidor.WPFAPI's InputFieldVM<T> (maker's WPF library): an edited value with its text, parsed and checked by a validation delegate.
using System;
using System.ComponentModel;
using System.Globalization;
using Welvidor.WPFAPI.ViewModels.Utils;

namespace Welvidor.WPFAPI.ViewModels
{
    public partial class InputFieldVM<T> : VMBase, IRestorableValueHolder
    {
        /// <summary>Checks a parsed value; false with a message when it is not accepted.</summary>
        public delegate bool ValidationDelegate(T value, out string errorMessage);

        private readonly string m_inputFormatError;
        private readonly ValidationDelegate m_validation;

        public InputFieldVM(string inputFormatError)
            : this(inputFormatError, null, default(T))
        {
        }

        public InputFieldVM(string inputFormatError, ValidationDelegate validation)
            : this(inputFormatError, validation, default(T))
        {
        }

        public InputFieldVM(string inputFormatError, T defaultValue)
            : this(inputFormatError, null, defaultValue)
        {
        }

        public InputFieldVM(string inputFormatError, ValidationDelegate validation, T defaultValue)
        {
            m_inputFormatError = inputFormatError;
            m_validation = validation;
            IsEnabled = true;
            Value = defaultValue;
        }

        /// <summary>The value; setting it rewrites the text and validates it.</summary>
        public T Value
        {
            get { return PropertyValue<T>(); }
            set
            {
                SetPropertyValue(value);
                StoreValue(nameof(Text), Convert.ToString(value, CultureInfo.CurrentCulture));
                Validate(value);
            }
        }

        /// <summary>The text as edited; text that parses becomes the value, text that does not sets the format error.</summary>
        public string Text
        {
            get { return PropertyValue<string>(); }
            set
            {
                SetPropertyValue(value);
                if (TryParse(value, out T parsed))
                {
                    StoreValue(nameof(Value), parsed);
                    Validate(parsed);
                }
                else
                    SetError(m_inputFormatError);
            }
        }

        public bool IsEnabled
        {
            get { return PropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        public bool HasError
        {
            get { return PropertyValue<bool>(); }
            private set { SetPropertyValue(value); }
        }

        public string ErrorMessage
        {
            get { return PropertyValue<string>(); }
            private set { SetPropertyValue(value); }
        }

        /// <summary>Runs the validation on the current value; true when it is valid.</summary>
        public bool Validate()
        {
            return TryParse(Text, out T parsed) ? Validate(parsed) : SetError(m_inputFormatError);
        }

        private bool Validate(T value)
        {
            string error = null;
            if (m_validation != null && !m_validation(value, out error))
                return SetError(error);
            return SetError(null);
        }

        private bool SetError(string error)
        {
            HasError = error != null;
            ErrorMessage = error;
            return !HasError;
        }

        private static bool TryParse(string text, out T value)
        {
            value = default(T);
            if (typeof(T) == typeof(string))
            {
                value = (T)(object)(text ?? string.Empty);
                return true;
            }
            try
            {
                value = (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(null, CultureInfo.CurrentCulture, text);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        Type IRestorableValueHolder.RestorableValueType => typeof(T);

        object IRestorableValueHolder.RestorableValue
        {
            get { return Value; }
            set { if (value is T typed) Value = typed; }
        }
    }
}
