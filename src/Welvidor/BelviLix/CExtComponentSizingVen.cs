/*
 * Ventilation component sizing is run by ResizeComponents with its first argument false; the
 * piping command differs only by passing true.
 */
using Autodesk.Revit.Attributes;
using Welvidor.BelviLix.Features.Common;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Component sizing for ventilation.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class CExtComponentSizingVen : CExtBaseCommand
    {
        private protected override bool performCommandTasks()
        {
            return new ResizeComponents(false, m_uiApplication).Do();
        }
    }
}
