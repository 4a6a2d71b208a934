/*
 * Base for selection and connection filters: it implements Revit's ISelectionFilter and turns the
 * abstract per-connector, per-element and per-reference checks of its subclasses into allow
 * decisions. Each public allow method clears errorText, asks the matching check and then flips the
 * answer when inversed is set, so a subclass only decides whether something matches and may leave
 * a reason in errorText. matchExactly is only stored here, for subclasses to interpret.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using System.Runtime.InteropServices;

namespace Welvidor.BelviLix
{
    public abstract partial class CRevElementFilterRuleBase : ISelectionFilter
    {
        /// <summary>
        /// Reason left by the last check that rejected something; reset to empty at the start of
        /// each allow call.
        /// </summary>
        private string m_errorText;
        /// <summary>
        /// When true, every allow method returns the opposite of its check.
        /// </summary>
        private bool m_inversed;
        /// <summary>
        /// Not read by this class itself; subclasses decide what an exact match means.
        /// </summary>
        private bool m_matchExactly;

        public string errorText
        {
            get
            {
                string result = m_errorText;
                return result;
            }
            set
            {
                m_errorText = value;
            }
        }

        public bool inversed
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool result = m_inversed;
                return result;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_inversed = value;
            }
        }

        public bool matchExactly
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool result = m_matchExactly;
                return result;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_matchExactly = value;
            }
        }


        public CRevElementFilterRuleBase()
        {
            inversed = false;
            matchExactly = false;
        }
        /// <summary>
        /// Example: a check that returns true gives true normally and false when inversed; a check
        /// that returns false gives the reverse.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool allowConnector(CRevConnector con)
        {
            errorText = string.Empty;
            bool result;
            bool flag = checkConnectorMatch(con);
            if (inversed)
            {
                int num;
                if (!flag)
                {
                    num = 1;
                }
                else
                {
                    num = 0;
                }
                result = num != 0;
            }
            else
            {
                result = flag;
            }
            return result;
        }

        /// <summary>
        /// Entry point Revit calls during interactive picking; it wraps the element in CRevElement
        /// so the same element check serves both picking and direct calls.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool AllowElement(Element element)
        {
            CRevElement cRevElement = null;
            cRevElement = new CRevElement(element);
            bool result = allowElement(cRevElement);
            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool allowElement(CRevElement revElem)
        {
            errorText = string.Empty;
            bool result;
            bool flag = checkElementMatch(revElem);
            if (inversed)
            {
                int num;
                if (!flag)
                {
                    num = 1;
                }
                else
                {
                    num = 0;
                }
                result = num != 0;
            }
            else
            {
                result = flag;
            }
            return result;
        }

        /// <summary>
        /// Reference picks go through checkReferenceMatch with the picked point, under the same
        /// clearing and inversion as the other allow methods.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool AllowReference(Reference refer, XYZ point)
        {
            errorText = string.Empty;
            bool result;
            bool flag = checkReferenceMatch(refer, point);
            if (inversed)
            {
                int num;
                if (!flag)
                {
                    num = 1;
                }
                else
                {
                    num = 0;
                }
                result = num != 0;
            }
            else
            {
                result = flag;
            }
            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected abstract bool checkConnectorMatch(CRevConnector con);
        [return: MarshalAs(UnmanagedType.U1)]
        protected abstract bool checkElementMatch(CRevElement revElem);
    }
}
