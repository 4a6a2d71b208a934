using System;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
    public partial class CRevUtil
    {
        /// <summary>
        /// Opens the BCF manager on the messages of an operation result (one topic a message,
        /// replacing the topics shown before).
        /// </summary>
        public static CRevBcfReportStatus showBcfReport(UIDocument uiDoc, CRevOperationResult result, string caption, string message)
        {
            try
            {
                CRevBcfManager.openGeneralBcfReport(uiDoc, BcfReportOpeningMethod.clearAndAdd, result, caption, message);
            }
            catch (Exception)
            {
                return CRevBcfReportStatus.error;
            }
            return CRevBcfReportStatus.ok;
        }
    }
}
