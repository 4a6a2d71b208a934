using System;
using System.Windows.Forms;
using System.Windows.Interop;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix.GUI.Utility
{
    /// <summary>
    /// Class to show report of operation results or errors based on given data.
    /// </summary>
    
    public partial class CRevResultReportView
    {
        private UIApplication m_uiApplication;


        /// <summary>
        /// Show report dialog containing operation results that are collected with given
        /// result data object.
        /// </summary>
        /// <param name="ownerDlg">The handle of the owner window.</param>
        /// <param name="allResults">The data object which data can be used with BelviLix preview report.</param>
        public void showReportDialog(IntPtr ownerDlg, CRevOperationResult allResults)
        {
            // Without an owner handle or a forced flag, the report opens only when the results
            // contain errors.
            showReportDialog(ownerDlg, allResults, false);
        }


        /// <summary>
        /// Show report dialog containing operation results that are collected with given
        /// result data object.
        /// </summary>
        /// <param name="allResults">The data object which data can be used with BelviLix preview report.</param>
        public void showReportDialog(CRevOperationResult allResults)
        {
            // IntPtr.Zero means the dialog has no owner window.
            showReportDialog(IntPtr.Zero, allResults);
        }


        /// <summary>
        /// Show report based on result data and give option to force reporting whenever the method
        /// is called.
        /// </summary>
        /// <param name="uiApp">The UI application object.</param>
        /// <param name="allResults">Data that contains report contents.</param>
        /// <param name="showAlways">True, if always show report even if there is no errors in data.</param>
        /// <remarks>
        /// Normally report is shown if there is an error in the report data. Setting the last parameter
        /// True will force showing the report even if there is no errors.
        /// </remarks>
        public static void show(UIApplication uiApp, CRevOperationResult allResults, bool showAlways)
        {
            // Passing IntPtr.Zero as the owner means the report is not parented to any window
            // handle.
            show(IntPtr.Zero, uiApp, allResults, showAlways);
        }


        /// <summary>
        /// Show report based on result data window from given Revit UIApplication class and result data.
        /// </summary>
        /// <param name="uiApp">The UI application object.</param>
        /// <param name="allResults">The data that contains errors and their data.</param>
        public static void show(UIApplication uiApp, CRevOperationResult allResults)
        {            
            // Not forcing the report means a result set without errors shows nothing.
            show(uiApp, allResults, false);
        }
    }
}
