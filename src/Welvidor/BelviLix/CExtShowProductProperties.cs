/*
 * Empty CExtBaseCommand subclass with command id 1026 and a SharedCommand GUID attribute.
 * CExtShowCloudProperties derives from it and so inherits whatever behavior the base command
 * supplies.
 */
using Welvidor.BelviLix.Command;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    [Transaction(TransactionMode.Manual)]
    [ARevDatasetDemand(false)]
    [CommandId((CommandId)1026)]
    [global::BelviLix.Interoperations.Commands.SharedCommand("56A4C964-1071-4052-81DD-6E0C0D9AA521")]
    [Journaling(JournalingMode.UsingCommandData)]
    public class CExtShowProductProperties : CExtBaseCommand
    {
    }// public class CExtShowProductProperties : CExtBaseCommand
}// namespace Welvidor.BelviLix
