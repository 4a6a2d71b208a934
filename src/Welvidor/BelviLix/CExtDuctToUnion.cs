/*
 * Declares an empty CExtBaseCommand subclass. Its attributes give manual transactions,
 * command-data journaling, command id 2020, and name the duct fitting and duct curve built-in
 * categories.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
    [Transaction(TransactionMode.Manual)]
    [ARevDatasetDemand(false)]
    [ARevVirtualDbCategories(BuiltInCategory.OST_DuctFitting, BuiltInCategory.OST_DuctCurves)]
    [Journaling(JournalingMode.UsingCommandData)]
    [CommandId((CommandId)2020)]
    public class CExtDuctToUnion : BelviLix.CExtBaseCommand
    {
    }// public class CExtDuctToUnion : BelviLix.CExtBaseCommand
}// namespace Welvidor.BelviLix
