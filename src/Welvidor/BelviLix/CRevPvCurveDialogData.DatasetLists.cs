namespace Welvidor.BelviLix
{
  public abstract partial class CRevPvCurveDialogData
  {
    /// <summary>
    /// Reads the insulation series the document's dataset allows for the group's curves,
    /// replacing any read before.
    /// </summary>
    protected unsafe void readInsulationsOf(CMrvVariableData.groupFlag group)
    {
      if (m_insuSerieArray != null)
        m_insuSerieArray->Dispose();
      m_insuSerieArray = MrvNative.insulationSeries(CRevDocument.get(document).datasetProject(), group);
    }

    /// <summary>
    /// Reads the sizing methods of the document's dataset for the group's curves, replacing any
    /// read before.
    /// </summary>
    protected unsafe void readSizingMethodsOf(CMrvVariableData.groupFlag group)
    {
      if (m_sizingMethodArray != null)
        m_sizingMethodArray->Dispose();
      m_sizingMethodArray = MrvNative.sizingMethods(CRevDocument.get(document).datasetProject(), group);
    }

    /// <summary>
    /// Reads the installation codes (with descriptions) of the document's dataset for the group,
    /// replacing any read before.
    /// </summary>
    protected unsafe void readInstallationCodesOf(CMrvVariableData.groupFlag group)
    {
      if (m_dialogInstallationCodes != null)
        m_dialogInstallationCodes->Dispose();
      m_dialogInstallationCodes = MrvNative.installationCodes(CRevDocument.get(document).datasetProject(), group);
    }
  }
}
