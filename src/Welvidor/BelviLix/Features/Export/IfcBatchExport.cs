using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Features.Export
{
    /// <summary>
    /// The IFC batch export feature; CExtIfcBatchExport reads its environment demands from this
    /// type's attributes: those of a command that names none (CExtBaseCommand's), the model views
    /// and no dataset.
    /// </summary>
    [ARevValidViewType(ViewType.FloorPlan, ViewType.CeilingPlan, ViewType.EngineeringPlan, ViewType.AreaPlan, ViewType.Elevation, ViewType.Section, ViewType.Detail, ViewType.ThreeD)]
    public class IfcBatchExport
    {
    }
}
