/*
 * Declares a command that adds no members to CExtBaseCommand. Its attributes set manual
 * transactions, command-data journaling, a list of allowed view types, dataset demand false and
 * command id 2029.
 */
using Welvidor.BelviLix;
using Welvidor.BelviLix.Command;
using Autodesk.Revit.Attributes;             // for attribute data
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    [Transaction(TransactionMode.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]
    [ARevValidViewType((ViewType)1, (ViewType)4, (ViewType)2, (ViewType)3, (ViewType)117)]
    [ARevDatasetDemand(false)]
    [CommandId((CommandId)2029)]
    public class CExtVAVZones : BelviLix.CExtBaseCommand
    {
    }// class CExtVAVZones : Welvidor.BelviLix.CExtBaseCommand
}// namespace Welvidor.BelviLix 
