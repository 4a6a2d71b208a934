/*
 * Declares a command that adds no members to CExtBaseCommand. Its attributes set manual Revit
 * transactions, command-data journaling, a dataset demand of true, a list of valid view types and
 * command id 2023.
 */
using Welvidor.BelviLix;
using Welvidor.BelviLix.Command;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    [Transaction(TransactionMode.Manual)]
    [ARevValidViewType((ViewType)1, (ViewType)2, (ViewType)115, (ViewType)116)]
    [Journaling(JournalingMode.UsingCommandData)]
    [ARevDatasetDemand(true)]
    [CommandId((CommandId)2023)]
    public class CExtCreateGenericDistributionBox : CExtBaseCommand
    {
    }// public class CExtCreateGenericDistributionBox : Welvidor.BelviLix.CExtBaseCommand
}// namespace Welvidor.BelviLix
