using Autodesk.Revit.Attributes;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The diversity factor dialog; no code takes the factor further, so OK only closes it.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class CExtDiversityFactors : CExtBaseCommand
    {
        private protected override bool performCommandTasks()
        {
            return WindowManager.Instance.ShowWindow(new DiversityFactorWindow(), new DiversityFactorVM(), "CExtDiversityFactors::performCommandTasks", true);
        }
    }
}
