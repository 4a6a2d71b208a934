namespace Welvidor.BelviLix
{
  internal partial class CPosition
  {
    /// <summary>
    /// A position is valid once its location, direction and normal are all set.
    /// </summary>
    public bool isValid()
    {
      return m_loc != null && m_dir != null && m_normal != null;
    }
  }
}
