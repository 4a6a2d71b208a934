/*
 * Places an elbow fitting at the open end of a reference curve. It sizes the fitting's two end
 * connectors from the install view model and turns the primary connector onto the curve's nearest
 * open connector. It then spins the elbow about the curve axis to the requested rotation and joins
 * it to the curve, inserting a transition when one is needed.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;
using Welvidor.BelviLix.ViewModels;

using static Module1;

namespace Welvidor.BelviLix {

public class CRevInstallBFitting : CRevInstallFitting {

public CRevInstallBFitting(Autodesk.Revit.DB.Document doc, CRevUpdater updater) : base(doc, Autodesk.Revit.DB.PartType.Elbow, updater) { }

protected override bool alignAndConnect(CRevElement elem, CRevCurveElement referenceCurve)
{
CRevConnector primary1, primary2;
CRevConnector refr = null;
DimensionData d = null;
primary1 = null; primary2 = null; 
double rot;
CRevConnector cn1 = null;
System.Collections.IEnumerator enum1 = null;
double rot2, rot1;
double z1, z2;
System.IDisposable tmp2;
Plane pl2, pl1;
Autodesk.Revit.DB.Line l1 = null; pl1 = null; pl2 = null;
refr = referenceCurve.connectors.nearestOpenConnector(referenceCurve.endPoint);
d = null; primary1 = null; primary2 = null; 

/* Matching connectors of the straight and the curved part */
enum1 = elem.endConnectors.GetEnumerator();
try {
// Primary-flagged connectors fill primary1 first and then primary2. Any non-primary connector also
// lands in primary2, so the last connector enumerated there wins.
while(enum1.MoveNext()) {
cn1 = (CRevConnector)enum1.Current;
if(cn1.isPrimary()) {
if(primary1 == null)
primary1 = cn1;
else
primary2 = cn1;
}
else {
primary2 = cn1;
}
}
}
finally {
tmp2 = enum1 as System.IDisposable;
if(tmp2 != null) tmp2.Dispose();
}
// Without a primary connector the method returns false before any sizing or moving.
if(primary1 != null)
primary1.connector.Angle = azlr(90.0);
else {
System.GC.KeepAlive(this);
return false;
}
//------------
if(primary1.isRound()) {
primary1.size = m_installFittingVM.fittingParameters.connectorSize(true, connectionTypeEnum.CONNECTION_MAIN);
}
else if(m_installFittingVM.fittingParameters.size1.Value != m_installFittingVM.fittingParameters.size1_2.Value) {
// For rectangular connectors with unequal size1 and size1_2, a rotation of 90 or 270 swaps the
// size's dimensions. For example, 270 swaps them while 180 keeps them.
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

/* Nearest open connector */
if(refr == null || primary1 == null) {
System.GC.KeepAlive(this);
return false;
}

/* Alignment and the insertion */
m_doc.Regenerate();
// The document is regenerated around the turn onto refr. primary2 is then looked up again by its
// connector Id after elem.refresh, so the distance checks below read the refreshed connector.
elem.rotate(primary1, refr);
m_doc.Regenerate();
int id = primary2.connector.Id;
elem.refresh();
primary2 = elem.endConnectors.connectorById(id);

l1 = Autodesk.Revit.DB.Line.CreateBound(referenceCurve.startPoint, referenceCurve.endPoint);
rot = m_installFittingVM.fittingParameters.rotation.Value;
/* In the 2D-section view the bend's rotation cannot be configured by the user, so it's set to the right 
* value here. */
if(elem.OwnerDocument.ActiveView.ViewType == Autodesk.Revit.DB.ViewType.Section)
rot = 90;
rot1 = 0;
if(rot != 0 /* We need to rotate the fitting to the correct position */) {
pl1 = Autodesk.Revit.DB.Plane.CreateByNormalAndOrigin(refr.normal, refr.connector.Origin);
pl2 = Autodesk.Revit.DB.Plane.CreateByNormalAndOrigin(refr.direction.CrossProduct(refr.normal), refr.connector.Origin);
// z2 and z1 are primary2's signed distances in millimetres. z2 is measured from the plane normal
// to refr.normal, and z1 from the plane normal to direction × normal; both planes pass through
// refr's origin.
z2 = Autodesk.Revit.DB.UnitUtils.ConvertFromInternalUnits(CRevGeomUtils.signedDistanceTo(pl1, primary2.connector.Origin), UnitTypeId.Millimeters);
z1 = Autodesk.Revit.DB.UnitUtils.ConvertFromInternalUnits(CRevGeomUtils.signedDistanceTo(pl2, primary2.connector.Origin), UnitTypeId.Millimeters);
/* How many 90 degree turns needed to reach the reference connector from the secondary connector*/
if(Math.Abs(z2) > 0.1) {
// Offsets within 0.1 mm count as zero. A negative z2 gives 90 and a positive z2 gives 270.
// Otherwise a negative z1 gives 180, a positive z1 gives 360, and no offset leaves 0.
if(z2 < 0)
rot1 = 90;
else
rot1 = 270;
}
else if(Math.Abs(z1) > 0.1) {
if(z1 < 0)
rot1 = 180;
else
rot1 = 360;
}
rot2 = 0;
// Example: a requested 180 with z2 = +200 mm gives rot1 = 270 and rot2 = -90, turning the elbow
// about l1. A requested 90 with z2 = -150 mm gives rot2 = 0, so there is no turn.
rot2 = rot - rot1;

if(rot2 != 0) elem.rotate(l1, azlr(rot2));
}
m_doc.Regenerate();
// A transition is used only when isReducerNeededWith reports the sizes need one.
if(primary1.isReducerNeededWith(refr)) CRevCurveElement.connectWithTransition(refr, primary1);
else
primary1.connector.ConnectTo(refr.connector);
System.GC.KeepAlive(this);
return true;
}
}
}
