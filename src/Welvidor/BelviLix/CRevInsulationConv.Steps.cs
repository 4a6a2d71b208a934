namespace Welvidor.BelviLix
{
  internal partial class CRevInsulationConv
  {
    /// <summary>
    /// The next of this converter's steps (2011, 4 as year, version) after the given version.
    /// </summary>
    public override unsafe CMrvVersionInfo* get_convertableTo(CMrvVersionInfo* from)
    {
      return nextStepVersion(from, 2011, 4);
    }
  }
}
