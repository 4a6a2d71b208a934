/*
 * Piping component sizing is run by ResizeComponents with its first argument true; the ventilation
 * command differs only by passing false.
 */
using Autodesk.Revit.Attributes;
using Welvidor.BelviLix.Features.Common;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Component sizing for piping.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class CExtComponentSizingPiping : CExtBaseCommand
    {
        private protected override bool performCommandTasks()
        {
            return new ResizeComponents(true, m_uiApplication).Do();
        }
    }
}
