using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
  public partial class CRevWire
  {
    /// <summary>
    /// The wire's tick mark state (-1140106): 0 shows the tick marks as the electrical settings
    /// give them (automatic), 2 shows none.
    /// </summary>
    public void setTickMarks(bool automatic)
    {
      Parameters.setValue((BuiltInParameter)(-1140106), automatic ? 0 : 2);
    }
  }
}
