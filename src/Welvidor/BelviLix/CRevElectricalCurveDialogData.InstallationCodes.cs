namespace Welvidor.BelviLix
{
  public partial class CRevElectricalCurveDialogData
  {
    /// <summary>
    /// Installation codes read for the dialog (null before they are read).
    /// </summary>
    public unsafe CMrvVariableData* installationCodes()
    {
      return m_instCodes;
    }
  }
}
