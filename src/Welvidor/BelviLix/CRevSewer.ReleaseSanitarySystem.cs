namespace Welvidor.BelviLix
{
  public partial class CRevSewer
  {
    /// <summary>
    /// The sewer's own part of disposal: the sanitary system it points at belongs to the
    /// calculation project that set it, so only the reference is dropped.
    /// </summary>
    private unsafe void bfzh()
    {
      this.m_sanitarySystem = null;
    }
  }
}
