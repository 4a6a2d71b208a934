/*
 * Places a cross fitting on a reference curve. It offers matching fitting types in the dialog,
 * then sizes both run connectors and up to two branch connectors. Main connector 0 is turned onto
 * the curve's nearest open connector, and the cross is rotated about the curve axis so main
 * connector 1 reaches the requested rotation. Finally main connector 0 is moved onto the reference
 * origin and joined, with a transition when needed.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;
using Welvidor.BelviLix.ViewModels;

using static Module1;

namespace Welvidor.BelviLix {

public class CRevInstallXFitting : CRevInstallFitting {

public CRevInstallXFitting(Autodesk.Revit.DB.Document doc) : base(doc, Autodesk.Revit.DB.PartType.Cross) { }

protected override bool initDialog(CRevCurveElement referenceCurve) {
MepElementType type;
ElementType fittingType;
List<Autodesk.Revit.DB.ElementType> fittingtypes = null;
fittingType = null; type = null; 
/* Types */
fittingtypes = CRevUtil.fittingTypes(m_doc, CRevUtil.fittingCategoryFromCurve(referenceCurve), m_ptype);
// Every fitting type for the curve's category and this part type is wrapped in a MepElementType
// and listed in the view model before the base dialog setup runs.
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
CRevConnector primary1, refr, primary2;
DimensionData d = null;
primary1 = null; primary2 = null; 
double rot;
CRevConnector cc;
CRevConnector primary1n = null; cc = null; refr = null; 
double rot2, h2, h1, rot1;
Plane pl2, pl1;
Autodesk.Revit.DB.Line l1 = null; pl1 = null; pl2 = null;
// Connectors are taken by position. Main connector 0 is joined to the curve and main connector 1
// is left open; branch connectors 0 and 1 get the two secondary sizes.
d = null; primary1 = null; primary2 = null; primary1n = null; cc = null; refr = null;

/* The connected main connector */
if(elem.mainConnectors().size > 0)
primary1 = elem.mainConnectors().connectorAt(0);



/* The "open" main connector */

if(elem.mainConnectors().size > 1)
primary2 = elem.mainConnectors().connectorAt(1);



// Each branch connector is sized with its own round or rectangular shape, as
// CONNECTION_SECONDARY_1 and CONNECTION_SECONDARY_2 respectively.
if(elem.branchConnectors().size > 0) {
primary1n = elem.branchConnectors().connectorAt(0); 

primary1n.size = m_installFittingVM.fittingParameters.connectorSize(primary1n.isRound(), connectionTypeEnum.CONNECTION_SECONDARY_1);
}
if(elem.branchConnectors().size > 1) {
cc = elem.branchConnectors().connectorAt(1);

cc.size = m_installFittingVM.fittingParameters.connectorSize(cc.isRound(), connectionTypeEnum.CONNECTION_SECONDARY_2);
}

//-----------------
if(primary1.isRound()) {
primary1.size = m_installFittingVM.fittingParameters.connectorSize(true, connectionTypeEnum.CONNECTION_MAIN);
}
else if(m_installFittingVM.fittingParameters.size1.Value != m_installFittingVM.fittingParameters.size1_2.Value) {
// For rectangular run connectors with unequal size1 and size1_2, a rotation of 90 or 270 gets the
// size with its dimensions swapped.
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
// After regenerating, primary2 is fetched again by connector Id from the refreshed element, so the
// distance checks use its rotated position.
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
// h2 and h1 are primary2's signed millimetre offsets from the planes through refr's origin, normal
// to refr.normal and to direction × normal.
h2 = Autodesk.Revit.DB.UnitUtils.ConvertFromInternalUnits(CRevGeomUtils.signedDistanceTo(pl1, primary2.connector.Origin), UnitTypeId.Millimeters);
h1 = Autodesk.Revit.DB.UnitUtils.ConvertFromInternalUnits(CRevGeomUtils.signedDistanceTo(pl2, primary2.connector.Origin), UnitTypeId.Millimeters);
rot1 = 0;
/* How many 90 degree turns needed to reach the reference connector from the secondary connector*/
if(Math.Abs(h2) > 0.1) {
// Offsets up to 0.1 mm count as zero. A nonzero h2 gives 90 or 270 by sign; otherwise a nonzero h1
// gives 180 or 360.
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
// Example: a requested 180 with h2 = -60 mm gives rot1 = 90, so the cross turns 90 about l1.
rot2 = rot - rot1;
if(rot2 != 0) {
elem.rotate(l1, azlr(rot2));
}
}
// primary1 is placed on refr's origin after the rotations, and only then connected.
primary1.moveTo(refr.connector.Origin);
if(primary1.isReducerNeededWith(refr))
CRevCurveElement.connectWithTransition(refr, primary1);
else
primary1.connector.ConnectTo(refr.connector);
System.GC.KeepAlive(this);
return true;
}
}
}
