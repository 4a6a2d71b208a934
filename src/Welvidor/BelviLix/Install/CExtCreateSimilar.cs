using Autodesk.Revit.Attributes;

namespace Welvidor.BelviLix.Install
{
    /// <summary>
    /// Runs through CExtBaseCommand's default, which hands it to the engine.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class CExtCreateSimilar : CExtBaseCommand
    {
    }
}
