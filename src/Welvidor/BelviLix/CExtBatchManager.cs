using System.Collections.Generic;
using Autodesk.Revit.Attributes;
using Welvidor.BelviLix.Command.Batch;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The batch manager window; the process chosen to run there is run on this document after
    /// the window closes with OK.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class CExtBatchManager : CExtBaseCommand
    {
        private protected override bool performCommandTasks()
        {
            BatchManagerVM vm = new BatchManagerVM(new List<BatchProcessItemVM>(), new List<BatchableItemVM>());
            if (!WindowManager.Instance.ShowWindow(new BatchManagerWindow(), vm, null, false) || vm.PostRunProcess == null)
                return false;

            using (BatchExecutor executor = new BatchExecutor(m_uiApplication.Application) { StopOnFailure = vm.PostRunProcess.StopOnFail })
            {
                return executor.Execute(m_uiDocument.Document, vm.PostRunProcess.Items) != BatchStatus.ExecutionFailed;
            }
        }
    }
}
