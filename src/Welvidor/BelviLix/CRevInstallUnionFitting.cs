/*
 * Both overrides return false without touching the document or the view model, so no union fitting
 * is placed through this class.
 */
using Autodesk.Revit.DB;

using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;

using static Module1;

namespace Welvidor.BelviLix {
public class CRevInstallUnionFitting : CRevInstallFitting {

public CRevInstallUnionFitting(Autodesk.Revit.DB.Document doc) : base(doc, Autodesk.Revit.DB.PartType.Union) { }

protected override bool initDialog(CRevCurveElement referenceCurve) {
return false;
}

protected override bool alignAndConnect(CRevElement elem, CRevCurveElement referenceCurve) {

return false;
}
}
}
