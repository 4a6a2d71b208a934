namespace Welvidor.BelviLix
{
  internal partial class CHostFaceInfo
  {
    /// <summary>
    /// Valid when it holds a host face and its reference.
    /// </summary>
    public bool isValid()
    {
      return m_face != null && m_faceRef != null;
    }
  }
}
