/*
 * One editable row of a diagram point table. It holds two doubles as text, formatted with a .NET
 * format string per axis under the invariant culture, and keeps error flags and messages per
 * column. Every write to either text raises valueChanged, which is how a listener learns of an
 * edit. The texts are not parsed back into numbers here.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using Welvidor.WPFAPI.ViewModels.Utils;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    [DefaultMember("Item")]
    public class CRevDiagramPointItemVM : SimpleItemVM
    {
        private string m_stringRepresentationFormatX;

        private string m_stringRepresentationFormatY;

        private EventHandler m_valueChanged;

        public CRevDiagramPointItemVM(double val1, double val2, string formatX, string formatY)
        {
            // The formats must be set before the texts because the conversions read them. With
            // formatX "F2" and val1 1234.5 the text becomes "1234.50", and the invariant culture
            // keeps the dot as the decimal separator whatever the user's locale. Each text
            // assignment raises valueChanged, once per column.
            stringRepresentationFormatX = formatX;
            stringRepresentationFormatY = formatY;
            double num = val1;
            valueText1 = num.ToString(stringRepresentationFormatX, CultureInfo.InvariantCulture);
            num = val2;
            valueText2 = num.ToString(stringRepresentationFormatY, CultureInfo.InvariantCulture);
        }

        public CRevDiagramPointItemVM()
        {
            // A blank row with both formats set to G7, which keeps seven significant digits: 1.0/3
            // formats as "0.3333333".
            stringRepresentationFormatX = "G7";
            stringRepresentationFormatY = "G7";
            valueText1 = string.Empty;
            valueText2 = string.Empty;
        }

        public string stringRepresentationFormatX
        {
            get
            {
                return m_stringRepresentationFormatX;
            }
            set
            {
                m_stringRepresentationFormatX = value;
            }
        }

        public string stringRepresentationFormatY
        {
            get
            {
                return m_stringRepresentationFormatY;
            }
            set
            {
                m_stringRepresentationFormatY = value;
            }
        }

        public event EventHandler valueChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_valueChanged = (EventHandler)Delegate.Combine(m_valueChanged, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_valueChanged = (EventHandler)Delegate.Remove(m_valueChanged, value);
            }
        }

        protected void raise_valueChanged(object value0, EventArgs value1)
        {
            EventHandler eventHandler;
            // The local copy guards against a handler being removed between the null check and the
            // call.
            eventHandler = m_valueChanged;
            if (eventHandler != null)
            {
                eventHandler.Invoke(value0, value1);
            }
        }

        [RestorableProperty]
        public virtual string valueText1
        {
            get
            {
                return PropertyValue<string>("valueText1");
            }
            set
            {
                // The event is raised after the store write, on every assignment, even when the
                // new text equals the old one.
                SetPropertyValue("valueText1", value);
                valueTextChanged();
            }
        }

        [RestorableProperty]
        public virtual string valueText2
        {
            get
            {
                return PropertyValue<string>("valueText2");
            }
            set
            {
                SetPropertyValue("valueText2", value);
                valueTextChanged();
            }
        }

        /// <summary>
        /// Error flags and messages are only stored here. Nothing in this class sets them from the
        /// texts.
        /// </summary>
        public virtual bool hasError1
        {
            get
            {
                return PropertyValue<bool>("hasError1");
            }
            set
            {
                SetPropertyValue("hasError1", value);
            }
        }

        public virtual bool hasError2
        {
            get
            {
                return PropertyValue<bool>("hasError2");
            }
            set
            {
                SetPropertyValue("hasError2", value);
            }
        }

        public virtual string errorMsg1
        {
            get
            {
                return PropertyValue<string>("errorMsg1");
            }
            set
            {
                SetPropertyValue("errorMsg1", value);
            }
        }

        public virtual string errorMsg2
        {
            get
            {
                return PropertyValue<string>("errorMsg2");
            }
            set
            {
                SetPropertyValue("errorMsg2", value);
            }
        }

        protected void valueTextChanged()
        {
            // Passes this item as the sender, so one handler can serve many rows and still tell
            // which one changed.
            raise_valueChanged(this, EventArgs.Empty);
        }
    }
}
