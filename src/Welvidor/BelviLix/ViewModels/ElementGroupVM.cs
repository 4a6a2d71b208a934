/*
 * A generic simple list item with two bindable flags, linked and missing element. The constructor
 * passes the three texts, the id and the attached object to the base item, then starts both flags
 * as false, so a new group is neither linked nor missing until a caller sets them.
 */
using Welvidor.BelviLix.Common.Element;
using Welvidor.WPFAPI.ViewModels.Generic;

namespace Welvidor.BelviLix.ViewModels
{
    public class ElementGroupVM<T> : SimpleItemVM<T> where T : class
    {
        #region Data Bound Properties
        public bool IsLinked
        {
            get
            {
                return PropertyValue<bool>();
            }
            set
            {
                SetPropertyValue<bool>(value);
            }
        }

        public bool IsMissingElement
        {
            get
            {
                return PropertyValue<bool>();
            }
            set
            {
                SetPropertyValue<bool>(value);
            }
        }
        #endregion

        #region Construction
        public ElementGroupVM(string text1, string text2, string text3, int id, T attachement) : base(text1, text2, text3, id, attachement)
        {
            IsLinked = false;
            IsMissingElement = false;
        }
        #endregion
    }
}
