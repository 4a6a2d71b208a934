namespace Welvidor.BelviLix
{
  public partial class CRevParameterConv
  {
    /// <summary>
    /// The 2019 parameter step's changes are in no file: a project before it is reported as not
    /// convertible (a version error) and keeps its version.
    /// </summary>
    private bool convertTo2019()
    {
      m_status = CRevConversionError.ErrVersion;
      return false;
    }
  }
}
