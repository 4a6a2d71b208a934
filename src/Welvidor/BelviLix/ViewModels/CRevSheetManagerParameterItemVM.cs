/*
 * A named parameter row with a string value and a checked flag. It records a snapshot of both so
 * it can tell whether they were edited. Setting either property sends a GenericMessage carrying
 * the new value through Messenger.Default, but only while InUse is true.
 */
using System;
using System.Reflection;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Message;

namespace Welvidor.BelviLix.ViewModels
{
    [DefaultMember("Item")]
    public class CRevSheetManagerParameterItemVM : SimpleItemVM
    {

        public CRevSheetManagerParameterItemVM(string parameterName, int id) : base(parameterName, id) { }
        /// <summary>
        /// The assignment goes through the value setter, so it sends a message only if the base
        /// item is already InUse.
        /// </summary>
        public CRevSheetManagerParameterItemVM(string parameterName, string pValue) : base(parameterName)
        {
            value = pValue;
        }
        public CRevSheetManagerParameterItemVM(string parameterName) : base(parameterName) { }

        public CRevSheetManagerParameterItemVM() {}

        public virtual string value
        {
            get
            {
                return base.PropertyValue<string>("value");
            }
            set
            {
                base.SetPropertyValue<string>("value", value);
                parameterValueChanged();

            }
        }

        public virtual bool isChecked
        {
            get
            {
                return base.PropertyValue<bool>("isChecked");
            }
            set
            {
                base.SetPropertyValue<bool>("isChecked", value);
                isCheckedChanged();
            }
        }

        /// <summary>
        /// The snapshot written by saveCurrentValue. It stays null until that call, so isEdited
        /// throws a NullReferenceException if it runs first.
        /// </summary>
        public string m_initValue { get; set; }

        public bool isEdited()
        {
            return !m_initValue.Equals(valuesAsString());
        }

        /// <summary>
        /// The value text followed by the bool's text: value "12" with isChecked true gives
        /// "12True".
        /// </summary>
        public string valuesAsString()
        {
            return value + isChecked;
        }

        public void saveCurrentValue()
        {
            m_initValue = valuesAsString();
        }

        public void parameterValueChanged()
        {
            if (!base.InUse) return;
            CRevParameterValueChangeMsgData data = new CRevParameterValueChangeMsgData(MessageValueType.stringParameter, value);
            var msg = new GenericMessage<CRevParameterValueChangeMsgData>(this, data); 
            Messenger.Default.Send(msg);
        }

        public void isCheckedChanged()
        {
            if (!base.InUse) return;
            CRevParameterValueChangeMsgData data = new CRevParameterValueChangeMsgData(MessageValueType.booleanParameter, isChecked);
            var msg = new GenericMessage<CRevParameterValueChangeMsgData>(this, data);
            Messenger.Default.Send(msg);
        }

    }
}
