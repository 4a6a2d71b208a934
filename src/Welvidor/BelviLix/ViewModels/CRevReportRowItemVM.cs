using System.Reflection;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Row view model for one report line. Each property is kept in the base class property store
    /// under its own name, so a binding that uses that name is notified when it changes.
    /// </summary>
    [System.Reflection.DefaultMember("Item")]
    public class CRevReportRowItemVM : SimpleItemVM
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="msg"></param>
        public CRevReportRowItemVM(string msg) : base(msg) {}

        /// <summary>
        /// Property for level.
        /// </summary>
        public virtual string level
        {
            get
            {
                // Reads the stored value by key. The key string must stay the same as the one the
                // setter writes.
                string __ret = PropertyValue<string>("level");
                return __ret;
            }
            set
            {
                SetPropertyValue<string>("level", value);
            }
        }
        
        
        /// <summary>
        /// Property for message string.
        /// </summary>
        public virtual string name
        {
            get
            {
                // The row text is kept under its own key here, separate from the message passed to
                // the base constructor.
                string __ret = PropertyValue<string>("name");
                return __ret;
            }
            set
            {
                SetPropertyValue<string>("name", value);
            }
        }
        
        
        /// <summary>
        /// Property this error is a warning
        /// </summary>
        public virtual bool isWarning
        {
            get
            {
                // The isWarning, isError and isInfo flags are stored independently. Nothing here
                // stops more than one of them being true at once.
                bool __ret = PropertyValue<bool>("isWarning");
                return __ret;
            }
            set
            {
                SetPropertyValue<bool>("isWarning", value);
            }
        }
        
        
        /// <summary>
        /// Property this error is a error
        /// </summary>
        public virtual bool isError
        {
            get
            {
                bool __ret = PropertyValue<bool>("isError");
                return __ret;
            }
            set
            {
                SetPropertyValue<bool>("isError", value);
            }
        }


        /// <summary>
        /// Property this is not error but info
        /// </summary>
        public virtual bool isInfo
        {
            get
            {
                bool __ret = PropertyValue<bool>("isInfo");
                return __ret;
            }
            set
            {
                SetPropertyValue<bool>("isInfo", value);
            }
        }


        /// <summary>
        /// Property this item has available position
        /// </summary>
        public virtual bool hasElement
        {
            get
            {
                // A view can use this flag to decide whether the row offers to show its element.
                bool __ret = PropertyValue<bool>("hasElement");
                return __ret;
            }
            set
            {
                SetPropertyValue<bool>("hasElement", value);
            }
        }
    } // EoC CRevReportRowItemVM

}
