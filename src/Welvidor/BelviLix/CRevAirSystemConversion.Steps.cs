namespace Welvidor.BelviLix
{
  public partial class CRevAirSystemConversion
  {
    /// <summary>
    /// No file gives the air-system conversion's step (the version it converts to, and how the
    /// systems, symbols and families it lists are rebuilt): it offers no step, so the conversion
    /// manager passes it by.
    /// </summary>
    public override unsafe CMrvVersionInfo* get_convertableTo(CMrvVersionInfo* from)
    {
      return null;
    }

    /// <summary>Without a known step no target version can be reached: a version error.</summary>
    public override unsafe bool convertTo(CMrvVersionInfo* toVersion)
    {
      m_status = CRevConversionError.ErrVersion;
      return false;
    }
  }
}
