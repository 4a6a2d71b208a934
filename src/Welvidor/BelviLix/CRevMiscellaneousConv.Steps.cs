namespace Welvidor.BelviLix
{
  public partial class CRevMiscellaneousConv
  {
    /// <summary>
    /// The next of this converter's steps (2013, 4 as year, version) after the given version.
    /// </summary>
    public override unsafe CMrvVersionInfo* get_convertableTo(CMrvVersionInfo* from)
    {
      return nextStepVersion(from, 2013, 4);
    }
  }
}
