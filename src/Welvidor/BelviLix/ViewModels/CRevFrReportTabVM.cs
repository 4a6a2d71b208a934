/*
 * Represents one closable report tab. It holds a report view model and exposes a close command,
 * and running that command only marks the tab inactive. The command is built once in the
 * constructor and can always execute.
 */
using Welvidor.WPFAPI.ViewModels.Interfaces;
using Welvidor.WPFAPI.Utils;
using System.Windows;

namespace Welvidor.BelviLix.ViewModels
{
    [System.Reflection.DefaultMember("Item")]
    public class CRevFrReportTabVM : CRevImageItemVM, ICloseableVM
    {
        // Close command storage.
        private RelayCommand m_closeCommand;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="header"></param>
        public CRevFrReportTabVM(string header) : base(header)
        {
            // Both delegates are bound to this instance here. Any later assignment to CloseCommand
            // replaces this pair.
            CloseCommand = new RelayCommand(new System.Action<object>(this.closeButtonCmdExecute), new System.Predicate<object>(this.canCloseButtonCmdExecute));
        }


        /// <summary>
        /// Report vm
        /// </summary>
        public virtual CRevReportVM reportVM
        {
            get
            {
                // The value lives in the base class's property store under the key "reportVM", so
                // the getter and setter must use the same string.
                CRevReportVM __ret = PropertyValue<CRevReportVM>("reportVM");
                return __ret;
            }
            set
            {
                SetPropertyValue<CRevReportVM>("reportVM", value);
            }
        }


        /// <summary>
        /// Close command
        /// </summary>
        public virtual RelayCommand CloseCommand
        {
            get
            {
                RelayCommand ____ret = m_closeCommand;
                return ____ret;
            }
            set
            {
                m_closeCommand = value;
            }
        }


        /// <summary>
        /// Close button clicked, handler.
        /// </summary>
        /// <param name="dmy"></param>
        public void closeButtonCmdExecute(object dmy)
        {
            // The parameter is ignored. Closing only clears IsActive and leaves reportVM in place.
            this.IsActive = false;
        }


        /// <summary>
        /// Can close button clicked, handler.
        /// </summary>
        /// <param name="dmy"></param>
        /// <returns></returns>
        public bool canCloseButtonCmdExecute(object dmy)
        {
            bool __ret = true;
            
            return __ret;
        }
        
    }

}
