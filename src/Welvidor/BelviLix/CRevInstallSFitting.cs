/*
 * Places an offset fitting at the open end of a reference curve. It sizes both end connectors from
 * the view model and turns the first connector onto the curve's nearest open connector. It then
 * rotates the fitting about the curve axis to the requested rotation and connects it, inserting a
 * transition when the sizes call for one.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;
using Welvidor.BelviLix.ViewModels;

using static Module1;

namespace Welvidor.BelviLix {

public class CRevInstallSFitting : CRevInstallFitting {

public CRevInstallSFitting(Autodesk.Revit.DB.Document doc) : base(doc, Autodesk.Revit.DB.PartType.Offset) { }

protected override bool alignAndConnect(CRevElement elem, CRevCurveElement referenceCurve)
{
CRevConnector primary1, refr, primary2;
DimensionData d = null;
primary1 = null; primary2 = null; 
double rot;
System.Collections.IEnumerator enum1 = null;
CRevConnector cn1 = null;
refr = null; 
double rot2, h2, h1, rot1;
System.IDisposable tmp2;
Plane pl2, pl1;
Autodesk.Revit.DB.Line l1 = null; pl1 = null; pl2 = null;
d = null; primary1 = null; primary2 = null; 

enum1 = elem.endConnectors.GetEnumerator();
try {
// The first end connector becomes primary1 and every later one overwrites primary2, so with more
// than two connectors the last one seen ends as primary2.
while(enum1.MoveNext()) {
cn1 = (CRevConnector)enum1.Current;
if(primary1 == null)
primary1 = cn1;
else
primary2 = cn1;
}
}
finally {
tmp2 = enum1 as System.IDisposable;
if(tmp2 != null) tmp2.Dispose();
}

//------------
if(primary1.isRound()) {
primary1.size = m_installFittingVM.fittingParameters.connectorSize(true, connectionTypeEnum.CONNECTION_MAIN);
}
else if(m_installFittingVM.fittingParameters.size1.Value != m_installFittingVM.fittingParameters.size1_2.Value) {
// For rectangular connectors with unequal size1 and size1_2, a rotation of 90 or 270 swaps the
// size's dimensions before assigning it.
if(m_installFittingVM.fittingParameters.rotation.Value == 90 || m_installFittingVM.fittingParameters.rotation.Value == 270) {
d = m_installFittingVM.fittingParameters.connectorSize(false, connectionTypeEnum.CONNECTION_MAIN);
d.Swap();
primary1.size = d;
}
else {
primary1.size = m_installFittingVM.fittingParameters.connectorSize(false, connectionTypeEnum.CONNECTION_MAIN);
}
}
else {
primary1.size = m_installFittingVM.fittingParameters.connectorSize(false, connectionTypeEnum.CONNECTION_MAIN);
}
//------------
if(primary2.isRound()) {
primary2.size = m_installFittingVM.fittingParameters.connectorSize(true, connectionTypeEnum.CONNECTION_MAIN_2);
}
else if(m_installFittingVM.fittingParameters.size1.Value != m_installFittingVM.fittingParameters.size1_2.Value) {
if(m_installFittingVM.fittingParameters.rotation.Value == 90 || m_installFittingVM.fittingParameters.rotation.Value == 270) {
d = m_installFittingVM.fittingParameters.connectorSize(false, connectionTypeEnum.CONNECTION_MAIN_2);
d.Swap();
primary2.size = d;
}
else {
primary2.size = m_installFittingVM.fittingParameters.connectorSize(false, connectionTypeEnum.CONNECTION_MAIN_2);
}
}
else {
primary2.size = m_installFittingVM.fittingParameters.connectorSize(false, connectionTypeEnum.CONNECTION_MAIN_2);
}


/* nearest open connector */
refr = referenceCurve.connectors.nearestOpenConnector(referenceCurve.endPoint);
if(refr == null || primary1 == null) {
System.GC.KeepAlive(this);
return false;
}
// After the turn onto refr the document is regenerated. primary2 is then fetched again by
// connector Id from the refreshed element, so its origin reflects the new placement.
elem.rotate(primary1, refr);
m_doc.Regenerate();
int id = primary2.connector.Id;
elem.refresh();
primary2 = elem.endConnectors.connectorById(id);

l1 = Autodesk.Revit.DB.Line.CreateBound(referenceCurve.startPoint, referenceCurve.endPoint);
rot = m_installFittingVM.fittingParameters.rotation.Value;
if(rot != 0 /* We need to rotate the fitting to the correct position */) {
pl1 = Autodesk.Revit.DB.Plane.CreateByNormalAndOrigin(refr.normal, refr.connector.Origin);
pl2 = Autodesk.Revit.DB.Plane.CreateByNormalAndOrigin(refr.direction.CrossProduct(refr.normal), refr.connector.Origin);
// h2 and h1 are primary2's signed millimetre distances from two planes through refr's origin. The
// first plane is normal to refr.normal, the second to direction × normal.
h2 = Autodesk.Revit.DB.UnitUtils.ConvertFromInternalUnits(CRevGeomUtils.signedDistanceTo(pl1, primary2.connector.Origin), UnitTypeId.Millimeters);
h1 = Autodesk.Revit.DB.UnitUtils.ConvertFromInternalUnits(CRevGeomUtils.signedDistanceTo(pl2, primary2.connector.Origin), UnitTypeId.Millimeters);
rot1 = 0;
/* How many 90 degree turns needed to reach the reference connector from the secondary connector*/
if(Math.Abs(h2) > 0.1) {
// Within 0.1 mm an offset counts as zero. h2 is checked first (negative gives 90, positive gives
// 270), then h1 (negative gives 180, positive gives 360).
if(h2 < 0)
rot1 = 90;
else
rot1 = 270;
}
else if(Math.Abs(h1) > 0.1) {
if(h1 < 0)
rot1 = 180;
else
rot1 = 360;
}
// Example: a requested 90 with h1 = +80 mm and h2 near zero gives rot1 = 360 and rot2 = -270.
rot2 = rot - rot1;
if(rot2 != 0) {
elem.rotate(l1, azlr(rot2));
}
}
if(primary1.isReducerNeededWith(refr))
CRevCurveElement.connectWithTransition(refr, primary1);
else
primary1.connector.ConnectTo(refr.connector);
System.GC.KeepAlive(this);
return true;
}
}
}
