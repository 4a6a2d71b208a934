namespace Welvidor.BelviLix
{
  public partial class CRevParameterConv
  {
    /// <summary>
    /// The next of this converter's steps (2011, 11, 2012, 11, 2019, 0 as year, version) after the given version.
    /// </summary>
    public override unsafe CMrvVersionInfo* get_convertableTo(CMrvVersionInfo* from)
    {
      return nextStepVersion(from, 2011, 11, 2012, 11, 2019, 0);
    }
  }
}
