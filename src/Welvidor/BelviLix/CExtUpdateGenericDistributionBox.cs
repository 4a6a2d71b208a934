/*
 * Declares a command with no body of its own. Its attributes give manual transactions,
 * command-data journaling, dataset demand false and command id 2024.
 */
using Autodesk.Revit.Attributes;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
    [Transaction(TransactionMode.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]
    [ARevDatasetDemand(false)]
    [CommandId((CommandId)2024)]
    public class CExtUpdateGenericDistributionBox : BelviLix.CExtBaseCommand
    {
    }// public class CExtUpdateGenericDistributionBox : BelviLix.CExtBaseCommand
}// namespace Welvidor.BelviLix
