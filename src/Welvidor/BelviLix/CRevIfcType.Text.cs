namespace Welvidor.BelviLix
{
  public partial class CRevIfcType
  {
    /// <summary>
    /// The node's label in the IFC type tree: the predefined type, or the export class for a
    /// class node that has none.
    /// </summary>
    public string text
    {
      get { return string.IsNullOrEmpty(m_ifcType) ? m_ifcExportAs : m_ifcType; }
    }
  }
}
