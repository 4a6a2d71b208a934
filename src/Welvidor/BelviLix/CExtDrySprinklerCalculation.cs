/*
 * Runs the dry sprinkler calculation built from the current options and returns its result as the
 * command's outcome.
 */
using Autodesk.Revit.Attributes;
using Welvidor.BelviLix.Interop.Calculation;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The dry sprinkler calculation over the picked network.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class CExtDrySprinklerCalculation : CExtBaseCommand
    {
        private protected override bool performCommandTasks()
        {
            CRevDrySprinklerCalculation calculation = CRevDrySprinklerCalculation.createByOptions(m_uiDocument);
            try
            {
                return calculation.calculate();
            }
            finally
            {
                // Disposing in finally releases the calculation whether calculate returns or
                // throws.
                calculation.Dispose();
            }
        }
    }
}
