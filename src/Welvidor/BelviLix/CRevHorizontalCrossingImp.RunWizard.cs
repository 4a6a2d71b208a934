namespace Welvidor.BelviLix
{
  public partial class CRevHorizontalCrossingImp
  {
    /// <summary>
    /// The horizontal crossing is set up in its own window, not by a wizard: the engine goes on
    /// unless that window was closed or the operation cancelled (as for the vertical crossing).
    /// </summary>
    public override bool runWizard()
    {
      return !m_closeRequested && !cancelOperation;
    }
  }
}
