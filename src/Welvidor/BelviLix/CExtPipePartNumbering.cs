using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;

using Welvidor.BelviLix.Command;
using Welvidor.BelviLix;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Revit extension class for BelviLix Pipe Part numbering command
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    [ARevDatasetDemand(false)]
    [CommandId(CommandId.PipePartNumbering)]
    public class CExtPipePartNumbering : CExtBaseCommand
    {
    }
}
