using System;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix.GUI.Utility
{
    public partial class CRevResultReportView
    {
        /// <summary>
        /// Shows the report with this view's application; see show.
        /// </summary>
        public void showReportDialog(IntPtr ownerDlg, CRevOperationResult allResults, bool showAlways)
        {
            show(ownerDlg, m_uiApplication, allResults, showAlways);
        }

        /// <summary>
        /// Opens the results as a report in the BCF manager of the active document: always with
        /// showAlways, otherwise only when not every operation succeeded. Nothing to report, or no
        /// open document, shows nothing.
        /// </summary>
        public static void show(IntPtr ownerDlg, UIApplication uiApp, CRevOperationResult allResults, bool showAlways)
        {
            if (allResults == null || allResults.Count == 0 || uiApp?.ActiveUIDocument == null)
                return;
            if (!showAlways && allResults.isOverallSuccess)
                return;
            CRevResultMessage last = allResults.lastResultMessage;
            CRevUtil.showBcfReport(uiApp.ActiveUIDocument, allResults, CRevString.localStr(76001, "Errors and Warnings"), last != null ? last.message : string.Empty);
        }
    }
}
