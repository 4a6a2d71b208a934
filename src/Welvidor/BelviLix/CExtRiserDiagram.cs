using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;

using Welvidor;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Revit extension class for BelviLix Riser Diagram
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    [ARevPropertyArray(PropertyArrayId.RiserSwitchRoomsToCustomType)]
    [ARevDatasetDemand(true)]
    [ARevValidViewType(ViewType.DraftingView)]
    [ARevDatasetSaveDemand(true, 21626)]
    [CommandId(CommandId.RiserDiagram)]
    public class CExtRiserDiagram : CExtBaseCommand
    {
    }
}
