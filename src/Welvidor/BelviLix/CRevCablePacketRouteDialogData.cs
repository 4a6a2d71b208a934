using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitCommonUtils;
using System.Collections.Generic;
using System.Linq;

namespace Welvidor.BelviLix
{
  /// <summary>
  /// Class for cable packet route dialog.
  /// </summary>
  public class CRevCablePacketRouteDialogData : CRevConduitDialogData
  {
    /// <summary>
    /// Constructor for conduit dialog data, called from dialog.
    /// </summary>
    /// <param name="document">Revit document.</param>
    /// <param name="categories">Required dialog categories.</param>
    // called from dialog, rooms are not required at the time
    public CRevCablePacketRouteDialogData(Document document, List<BuiltInCategory> categories) : base(document, categories)
    {
    }

    #region member functions

    /// <summary>
    /// Property has cable packet route's selected bend radius.
    /// </summary>
    public double selectedBendRadius { get; set; } = 0.0;

    /// <summary>
    /// Property has cable packet route's selected vertical offset value.
    /// </summary>
    public double selectedVerticalOffset { get; set; } = 0.0;

    #endregion
  }
}
