/*
 * Backs a symbol organizer window with two alignment type integers and four float distance input
 * fields. Each is held by name in the WindowVM property store and marked
 * RestorablePropertyAttribute. canOkClickedExecute tests the four distances and the base
 * validation, and checkDistance checks a single value against the range 0 to 9999.
 */
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using System.Reflection;
using Welvidor.WPFAPI.ViewModels.Utils;

namespace Welvidor.BelviLix.ViewModels
{
    [DefaultMember("Item")]
    internal class CRevSymbolOrganizerVM : WindowVM
    {
        public RelayCommand okButtonClickedCmd { get; set; }

        /// <summary>
        /// The key string passed to PropertyValue and SetPropertyValue must match the property
        /// name, because both use the same key.
        /// </summary>
        [RestorablePropertyAttribute()]
        public virtual int verticalAlignmentType
        {
            get { return PropertyValue<int>("verticalAlignmentType"); }
            set { SetPropertyValue("verticalAlignmentType", value); }
        }

        [RestorablePropertyAttribute()]
        public virtual InputFieldVM<float> distanceAR
        {
            get { return PropertyValue<InputFieldVM<float>>("distanceAR"); }
            set { SetPropertyValue("distanceAR", value); }
        }

        [RestorablePropertyAttribute()]
        public virtual InputFieldVM<float> distanceAC
        {
            get { return PropertyValue<InputFieldVM<float>>("distanceAC"); }
            set { SetPropertyValue("distanceAC", value); }
        }

        [RestorablePropertyAttribute()]
        public virtual InputFieldVM<float> distanceR
        {
            get { return PropertyValue<InputFieldVM<float>>("distanceR"); }
            set { SetPropertyValue("distanceR", value); }
        }

        [RestorablePropertyAttribute()]
        public virtual InputFieldVM<float> distanceC
        {
            get { return PropertyValue<InputFieldVM<float>>("distanceC"); }
            set { SetPropertyValue("distanceC", value); }
        }

        [RestorablePropertyAttribute()]
        public virtual int horizontalAlignmentType
        {
            get { return PropertyValue<int>("horizontalAlignmentType"); }
            set { SetPropertyValue("horizontalAlignmentType", value); }
        }

        /// <summary>
        /// The argument is ignored. When InUse is false the check passes without looking at the
        /// fields; otherwise the first invalid distance returns false before ValidateProperties
        /// runs.
        /// </summary>
        private bool canOkClickedExecute(object dmy)
        {
            if(!InUse)
                return true;
            if (!distanceAC.IsValueValid)
                return false;
            if (!distanceAR.IsValueValid)
                return false;
            if (!distanceC.IsValueValid)
                return false;
            if (!distanceR.IsValueValid)
                return false;
            return ValidateProperties();
        }

        private void okButtonCmdExecute(object obj)
        {
        }

        private bool checkDistance(float val, ref string err)
        {
            // Both bounds are inclusive: 0 and 9999 pass, while -0.5 and 9999.5 fail. NaN also
            // fails, because both comparisons with it are false.
            if (val >= 0 && val <= 9999)
            {
                // err is cleared on success so that an earlier message does not remain.
                err = "";
                return true;
            }
            err = CRevString.localStr(60906, "Distance should between 0 and 9999.");
            return false;
        }
    }
}
