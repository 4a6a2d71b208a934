using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitCommonUtils;
using System.Collections.Generic;
using System.Linq;

namespace Welvidor.BelviLix
{
  /// <summary>
  /// Class for cable tray creation dialog.
  /// </summary>
  public class CRevCableTrayDialogData : CRevElectricalCurveDialogData
  {
    /// <summary>
    /// Constructor for cable tray dialog data, called from dialog.
    /// </summary>
    /// <param name="document">Revit document.</param>
    /// <param name="categories">Required dialog categories.</param>
    // called from dialog, rooms are not required at the time
    public CRevCableTrayDialogData(Document document, List<BuiltInCategory> categories) : base(categories, document)
    {
    }
  }
}
