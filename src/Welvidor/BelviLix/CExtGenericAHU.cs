/*
 * Declares a command that adds no members to CExtBaseCommand. It is configured only by its
 * attributes: manual transactions, dataset demand true, command-data journaling and command id
 * 2027.
 */
using Welvidor.BelviLix;
using Welvidor.BelviLix.Command;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    [Transaction(TransactionMode.Manual)]
    [ARevDatasetDemand(true)]
    [CommandId((CommandId)2027)]
    [Journaling(JournalingMode.UsingCommandData)]
    public class CExtGenericAHU : CExtBaseCommand
    {
    }// public class CExtGenericAHU : Welvidor.BelviLix.CExtBaseCommand
}// namespace Welvidor.BelviLix
