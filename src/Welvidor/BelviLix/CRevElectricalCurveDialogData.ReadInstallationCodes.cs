using System;

namespace Welvidor.BelviLix
{
  public partial class CRevElectricalCurveDialogData
  {
    /// <summary>
    /// Reads the installation codes the document's dataset has for cable routes (cable trays and
    /// conduits), replacing any read before.
    /// </summary>
    public unsafe void readInstallationCodes()
    {
      if (m_instCodes != null)
        m_instCodes->Dispose();
      m_instCodes = MrvNative.installationCodeData(CRevDocument.get(document).datasetProject(), CMrvVariableData.groupFlag.CableRouteGroup);
      GC.KeepAlive(this);
    }
  }
}
