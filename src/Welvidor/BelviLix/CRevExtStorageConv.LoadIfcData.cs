namespace Welvidor.BelviLix
{
  public partial class CRevExtStorageConv
  {
    /// <summary>
    /// The IFC storey data to keep in the document's settings. No file gives the older per-instance
    /// layout it was read from, so the storey mapping the settings already hold is kept.
    /// </summary>
    private string loadIfcData()
    {
      return CRevDocument.get(m_rDocument).settings.value(CRevDocumentUtil.IFC_STOREYS_SETTING);
    }
  }
}
