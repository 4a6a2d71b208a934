using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;

using Welvidor.BelviLix.Command;
using Welvidor.BelviLix;

using Welvidor;

namespace Welvidor.BelviLix
{
  /// <summary>
  /// Revit extension class for BelviLix HVAC Schematic Diagram
  /// </summary>
  [Transaction(TransactionMode.Manual)]
  [Journaling(JournalingMode.NoCommandData)]
  [ARevPropertyArray(PropertyArrayId.SchematicDiagramSimulationRouting)]
  [ARevDatasetDemand(true)]
  [ARevValidViewType(ViewType.DraftingView)]
  [ARevDatasetSaveDemand(true, 21627)]
  [CommandId(CommandId.UpdateSchematicDiagram)]
  public class CExtUpdateSchematicDiagram : CExtBaseCommand
  {
  }
}
