namespace Welvidor.BelviLix
{
  public partial class CRevMiscellaneousConv
  {
    /// <summary>
    /// The 2013.4 step's changes are in no file: a project older than 2013.4 is reported as not
    /// convertible (a version error) and keeps its version.
    /// </summary>
    private bool convertTo2013_4()
    {
      m_status = CRevConversionError.ErrVersion;
      return false;
    }
  }
}
