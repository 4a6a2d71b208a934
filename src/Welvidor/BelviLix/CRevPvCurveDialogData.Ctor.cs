/*
 * Builds the curve dialog data by handing the categories and document straight to the base class.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
  public abstract partial class CRevPvCurveDialogData
  {
    protected CRevPvCurveDialogData(List<BuiltInCategory> categories, Document document) : base(categories, document)
    {
    }
  }
}
