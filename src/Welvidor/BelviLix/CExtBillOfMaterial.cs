using Autodesk.Revit.Attributes;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Runs through CExtBaseCommand's default, which hands it to the engine.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class CExtBillOfMaterial : CExtBaseCommand
    {
    }
}
