using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;

using Welvidor;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix;

namespace Welvidor.BelviLix
{
  /// <summary>
  /// Revit extension class for BelviLix Elv System Diagram
  /// </summary>
  [Transaction(TransactionMode.Manual)]
  [Journaling(JournalingMode.NoCommandData)]
  [ARevPropertyArray(PropertyArrayId.ElvSystemDiagramSimulationRouting)]
  [ARevDatasetDemand(true)]
  [ARevValidViewType(ViewType.DraftingView)]
  [ARevDatasetSaveDemand(true, 21627)]
  [CommandId(CommandId.ELVSystemDiagram)]
  public class CExtELVSystemDiagram : CExtBaseCommand
  {
  }
}
