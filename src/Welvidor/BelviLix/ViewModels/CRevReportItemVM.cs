using System;
using System.Collections.Generic;
using System.Reflection;

using Welvidor.RevitAPI.Element;
using Welvidor.BelviLix.GUI;

using Welvidor.WPFAPI.Utils;
using System.Collections;
using Welvidor.BelviLix.Common.Element;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.ViewModels
{
    using Autodesk.Revit.DB;
    using Welvidor.WPFAPI.ViewModels;
    using System.Text;

    /// <summary>
    /// View model for a report item. A report item is one row in the report list that is used to show report messages/errors to user.
    /// </summary>
    /// <remarks>
    /// The row (as a new item) is created at BelviLix Revit classes by creating an instance of 
    /// the <see cref="CRevReportItemVM">CRevReportItemVM class</see>.
    /// Usually this is returned in a data container class and then the report message is shown in 
    /// a dialog. This way all the used item objects are destroyed (the dialog must be blocking).
    /// </remarks>
    [DefaultMember("Item")]
    public class CRevReportItemVM : SimpleItemVM
    {
        public virtual long elementReference
        {
            get { return PropertyValue<long>(nameof(elementReference)); }
            set { SetPropertyValue(nameof(elementReference), value); }
        }



        /// <summary>
        /// Item is error message.
        /// </summary>
        public bool isError
        {
            get { return PropertyValue<bool>(nameof(isError)); }

            set { 
                // The three severity flags are mutually exclusive; a flag is changed only by
                // setting another flag to true, so false is rejected.
                if (value == false)
                {
                    throw new InvalidOperationException("Setting \"true\" only allowed."); 
                }

                SetPropertyValue(nameof(isError), value);

                // Clearing the other two flags keeps exactly one severity set on the item.
                SetPropertyValue(nameof(isWarning), false);
                SetPropertyValue(nameof(isInfo), false);
            }
        }

        /// <summary>
        /// Item is warning message.
        /// </summary>
        public bool isWarning
        {
            get { return PropertyValue<bool>(nameof(isWarning)); }

            set
            {
                if (value == false)
                {
                    throw new InvalidOperationException("Setting \"true\" only allowed.");
                }

                SetPropertyValue(nameof(isWarning), value);

                SetPropertyValue(nameof(isInfo), false);
                SetPropertyValue(nameof(isError), false);
            }
        }


        /// <summary>
        /// Item is informal message.
        /// </summary>
        public bool isInfo
        {
            get { return PropertyValue<bool>(nameof(isInfo)); }

            set
            {
                if (value == false)
                {
                    throw new InvalidOperationException("Setting \"true\" only allowed.");
                }

                SetPropertyValue(nameof(isInfo), value);

                SetPropertyValue(nameof(isWarning), false);
                SetPropertyValue(nameof(isError), false);
            }
        }


        public enum ReportItemRoles
        {
            /// <summary>
            /// Message type item
            /// </summary>
            MessageRole = 0,

            /// <summary>
            /// Element type item
            /// </summary>
            ElementRole = 1
        };



        /// <summary>
        /// Constructor e.g when creating item for error report.
        /// </summary>
        /// <param name="text">Error text.</param>
        /// <param name="id">Unique id.</param>
        /// <param name="elemRef">Reference to element which have caused the error.</param>
        public CRevReportItemVM(string text, long id, long elemRef) : base(text, id)
        {
            elementReference = elemRef;
            // Every item starts as info; setting isWarning or isError later clears this flag.
            isInfo = true;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="text">Message text.</param>
        /// <param name="id">Unique id.</param>
        public CRevReportItemVM(string text, long id) : base(text, id)
        {
            isInfo = true;
        }


        public override string ToString()
        {
            StringBuilder builder = null;
            // Example: Text1 "Pipe" with Id 12 gives "Pipe (12 )".
            builder = new StringBuilder(Text1);
            builder.Append(" (");
            String result;
            long itemId = this.Id;
            builder.Append(itemId.ToString());
            builder.Append(" )");
            String text = builder.ToString(); 
            GC.KeepAlive(this);
            result = text;
            return result;
            
        }
    }

    public class CRevReportItemComparer : IComparer<CRevReportItemVM>
    {
        public virtual int Compare(CRevReportItemVM a, CRevReportItemVM b)
        {
            // Rows sort first by role, so every MessageRole (0) row comes before every ElementRole
            // (1) row.
            if (a.Role != b.Role)
            {
                int ret = (a.Role > b.Role) ? 1 : -1;
                return ret;
            }           

            // Natural order puts "A2" before "A10"; ties on Text3 fall back to Text1 and then to
            // the element reference.
            int num = NaturalStringOrderComparer.CompareNatural(a.Text3, b.Text3);
            if (num == 0)
            {
                num = NaturalStringOrderComparer.CompareNatural(a.Text1, b.Text1);

                if ( num == 0 )
                {
                    if ( a.elementReference  == b.elementReference )
                    {
                        return 0;
                    }

                    // The values are compared directly rather than subtracted, so two long values
                    // can never overflow into an int.
                    num = ( a.elementReference  > b.elementReference ) ? 1 : -1;
                    
                    return num;
                    
                }

                return num;
            }

            return num;
        }

        public CRevReportItemComparer() { }
    }


    /// <summary>
    /// Report item containing the Revit element's unique ID value and whether the element is an instance.
    /// </summary>
    [global::System.Reflection.DefaultMember("Item")]
    public class CRevElementReportItemVM : CRevReportItemVM
    {
        /// <summary>
        /// The element reference is stored as the numeric value of e.Id; e must not be null.
        /// </summary>
        public CRevElementReportItemVM(string text, long id, Element e) : base(text, id, ElemId.GetValue(e.Id)) 
        {
            isInstance = ElementBase.IsInstance(e);

            GC.KeepAlive(this);
        }



        public virtual bool isInstance
        {
            get { return PropertyValue<bool>(nameof(isInstance)); }
            set { SetPropertyValue(nameof(isInstance), value); }
        }
    }
}
