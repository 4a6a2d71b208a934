namespace Welvidor.BelviLix.Features.Export
{
    /// <summary>
    /// The IFC batch export feature; CExtIfcBatchExport reads its environment demands from this
    /// type's attributes.
    /// </summary>
    public class IfcBatchExport
    {
    }
}
