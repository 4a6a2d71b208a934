/*
 * Installs a multi-port fitting. It offers the matching fitting types in the dialog, then turns
 * the fitting's first main connector onto the curve's nearest open connector and joins them.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix {

public class CRevInstallNFitting : CRevInstallFitting {
public CRevInstallNFitting(Autodesk.Revit.DB.Document doc) : base(doc, Autodesk.Revit.DB.PartType.MultiPort) { }

protected override bool initDialog(CRevCurveElement referenceCurve)
{
MepElementType type;
ElementType fittingType;
List<Autodesk.Revit.DB.ElementType> fittingtypes = null;
fittingType = null; type = null; 
/* Types */
fittingtypes = CRevUtil.fittingTypes(m_doc, CRevUtil.fittingCategoryFromCurve(referenceCurve), m_ptype);
// Each fitting type found for the curve's category and this part type is wrapped in a
// MepElementType and added to the view model list before the base dialog setup runs.
foreach (Autodesk.Revit.DB.ElementType fittingType_loopVariable in fittingtypes) {
fittingType = fittingType_loopVariable;
type = new MepElementType(fittingType, true);
m_installFittingVM.fittingTypes.Add(type);
}
base.initDialog(referenceCurve);
return true;
}

protected override bool alignAndConnect(CRevElement elem, CRevCurveElement referenceCurve)
{
CRevConnector refr, primary;
refr = null; primary = null; 
if(elem.mainConnectors().size > 0)
primary = elem.mainConnectors().connectorAt(0);

/* nearest open connector */
refr = referenceCurve.connectors.nearestOpenConnector(referenceCurve.endPoint);
// The method returns false when the fitting has no main connector or the curve has no open
// connector.
if(refr == null || primary == null) {
System.GC.KeepAlive(this);
return false;
}
elem.rotate(primary, refr);
if(primary.isReducerNeededWith(refr))
CRevCurveElement.connectWithTransition(refr, primary);
else
primary.connector.ConnectTo(refr.connector);
return true;
}
}
}
