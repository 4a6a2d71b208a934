/*
 * Shows the about dialog modally once the base command has prepared the environment.
 */
using Autodesk.Revit.Attributes;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The about dialog.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class CExtAboutBelviLix : CExtBaseCommand
    {
        private protected override bool performCommandTasks()
        {
            using (CRevAboutDlg aboutDlg = new CRevAboutDlg())
            {
                aboutDlg.ShowDialog();
            }

            // True whatever the dialog returns, so Execute reports Succeeded.
            return true;
        }
    }
}
