/*
 * Holds one calculation warning or error with its number, code and texts; the label text is chosen
 * from the error flag when the item is built. Items compare equal by number alone. They sort
 * warnings before errors and then by code, and they clone into a new item built from the same
 * values.
 */
using System;
using Welvidor;
using Welvidor.WPFAPI.Utils;

namespace Welvidor.BelviLix.Interop.Calculation
{
    public partial class CRevWarningItem : ICloneable
    {
        private int         m_id; // warning nmbr
        private string      m_code;		
        private string      m_desc;
        private string      m_expl;
        private string      m_correction;
        private string      m_labelText; //has "Error" or "Warning" text
        public bool         isError;
        
        public CRevWarningItem(int warningNmbr, string code, string desc, string expl, string correc, bool error)
        {
            this.code = code;
            id = warningNmbr;
            description = desc;
            explanation = expl;
            correction = correc;
            isError = error;
            // labelText is derived from isError only here, so setting isError later leaves the
            // label unchanged.
            if (isError)
            {
                 labelText = CRevString.localStr(76005, "Error");
            }
            else
            {
                labelText = CRevString.localStr(76006, "Warning");
            }
        }

        public int id
        {
            get { return m_id; }
            set 
            {
                m_id = value;
            }
        }

        public string code
        {
            get { return m_code; }
            set
            {
                m_code = value;
            }
        }

        public string description
        {
            get { return m_desc; }
            set 
            {
                m_desc = value; 
            }
        }

        public string explanation
        {
            get { return m_expl; }
            set 
            {
                m_expl = value; 
            }
        }

        public string correction
        {
            get { return m_correction; }
            set
            {
                m_correction = value;
            }
        }

        public string labelText
        {
            get { return m_labelText; }
            set 
            {
                m_labelText = value;
            }
        }

        public static int sortByTypeAndCode(CRevWarningItem warning1, CRevWarningItem warning2)
        {
            // Both items must be non-null; a null throws instead of sorting to one end.
            if (warning1 == null || warning2 == null)
            {
                throw new ArgumentNullException("warning");
            }

            // Example: comparing an error with a warning returns 1, so in an ascending sort every
            // warning comes before every error.
            if (warning1.isError && !warning2.isError)
            {
                return 1;
            }
            if (!warning1.isError && warning2.isError)
            {
                return -1;
            }

            // use stringOrderComparer to correctly display "C-1" as "C-1", and not as "C-1/1"
            NaturalStringOrderComparer cmp = new NaturalStringOrderComparer();
            return cmp.Compare(warning1.code, warning2.code);
        }

        public override bool Equals(Object other)
        {
            if ((other != null) && (other is CRevWarningItem))
            {
                // Only the number is compared, so items with the same number but different texts
                // are equal. GetHashCode uses the same number to stay consistent.
                return (this.id == ((CRevWarningItem)other).id);
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            return this.id.GetHashCode();
        }

        public virtual Object Clone()
        {
            // The constructor rebuilds labelText from isError, so a label assigned through the
            // setter is not copied.
            object obj = new CRevWarningItem(this.id, this.code, this.description, this.explanation,
                this.correction, this.isError);
            return obj;
        }
    }
}
