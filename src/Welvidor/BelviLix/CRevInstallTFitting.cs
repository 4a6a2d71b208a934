/*
 * Places a tee fitting on a reference curve. It offers matching fitting types in the dialog, then
 * sizes the run and branch connectors. The primary run connector is turned onto the curve's
 * nearest open connector, and the tee is rotated about the curve axis until its other run
 * connector sits where the requested rotation puts it. The primary connector is then moved onto
 * the reference origin and joined, with a transition when needed.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;
using Welvidor.BelviLix.ViewModels;

using static Module1;

namespace Welvidor.BelviLix {

public class CRevInstallTFitting : CRevInstallFitting {

public CRevInstallTFitting(Autodesk.Revit.DB.Document doc) : base(doc, Autodesk.Revit.DB.PartType.Tee) { }

protected override bool initDialog(CRevCurveElement referenceCurve) {
MepElementType type;
ElementType fittingType;
List<Autodesk.Revit.DB.ElementType> fittingtypes = null;
fittingType = null; type = null; 
/* Types */
fittingtypes = CRevUtil.fittingTypes(m_doc, CRevUtil.fittingCategoryFromCurve(referenceCurve), m_ptype);
// Every fitting type for the curve's category and this part type becomes a MepElementType in the
// view model list, and then the base dialog setup runs.
foreach (Autodesk.Revit.DB.ElementType fittingType_loopVariable in fittingtypes) {
fittingType = fittingType_loopVariable;
type = new MepElementType(fittingType, true);
m_installFittingVM.fittingTypes.Add(type);
}
base.initDialog(referenceCurve);
return true;
}

protected override bool alignAndConnect(CRevElement elem, CRevCurveElement referenceCurve) {

bool result = true;
CRevConnector primary, refr, secondary;
DimensionData d = null;
primary = null; secondary = null; 
double rot;
CRevConnector cn1 = null;
CRevConnector cn2 = null;
double rot2, h2, h1, rot1;
Plane pl2, pl1;
Autodesk.Revit.DB.Line l1 = null; pl1 = null; pl2 = null;
d = null; primary = null; secondary = null; 
if(elem.mainConnectors().size > 0)
primary = elem.mainConnectors().connectorAt(0);



if(elem.mainConnectors().size > 1)
secondary = elem.mainConnectors().connectorAt(1);



cn1 = null;
if(elem.branchConnectors().size > 0) {
cn1 = elem.branchConnectors().connectorAt(0); 

// Only the first branch connector is sized, as CONNECTION_SECONDARY_1, using its own round or
// rectangular shape.
cn1.size = m_installFittingVM.fittingParameters.connectorSize(cn1.isRound(), connectionTypeEnum.CONNECTION_SECONDARY_1);
}
cn2 = null;
// result is true here. When main connector 0 is not flagged primary, the two main connectors trade
// places so that primary holds connector 1.
if(primary.isPrimary() == result) { }
else {
cn2 = secondary;
secondary = primary;
primary = cn2;
}
//-----------
if(primary.isRound()) {
primary.size = m_installFittingVM.fittingParameters.connectorSize(true, connectionTypeEnum.CONNECTION_MAIN);
}
else if(m_installFittingVM.fittingParameters.size1.Value != m_installFittingVM.fittingParameters.size1_2.Value) {
// For rectangular run connectors with unequal size1 and size1_2, a rotation of 90 or 270 gets a
// size with swapped dimensions.
if(m_installFittingVM.fittingParameters.rotation.Value == 90 || m_installFittingVM.fittingParameters.rotation.Value == 270) {
d = m_installFittingVM.fittingParameters.connectorSize(false, connectionTypeEnum.CONNECTION_MAIN);
d.Swap();
primary.size = d;
}
else {
primary.size = m_installFittingVM.fittingParameters.connectorSize(false, connectionTypeEnum.CONNECTION_MAIN);
}
}
else {
primary.size = m_installFittingVM.fittingParameters.connectorSize(false, connectionTypeEnum.CONNECTION_MAIN);
}
//------------
if(secondary.isRound()) {
secondary.size = m_installFittingVM.fittingParameters.connectorSize(true, connectionTypeEnum.CONNECTION_MAIN_2);
}
else if(m_installFittingVM.fittingParameters.size1.Value != m_installFittingVM.fittingParameters.size1_2.Value) {
if(m_installFittingVM.fittingParameters.rotation.Value == 90 || m_installFittingVM.fittingParameters.rotation.Value == 270) {
d = m_installFittingVM.fittingParameters.connectorSize(false, connectionTypeEnum.CONNECTION_MAIN_2);
d.Swap();
secondary.size = d;
}
else {
secondary.size = m_installFittingVM.fittingParameters.connectorSize(false, connectionTypeEnum.CONNECTION_MAIN_2);
}
}
else {
secondary.size = m_installFittingVM.fittingParameters.connectorSize(false, connectionTypeEnum.CONNECTION_MAIN_2);
}

/* nearest open connector */
refr = referenceCurve.connectors.nearestOpenConnector(referenceCurve.endPoint);
if(refr == null || primary == null) {
System.GC.KeepAlive(this);
return false;
}
elem.rotate(primary, refr);
// Regeneration follows the turn onto refr. secondary is then re-fetched by connector Id from
// endConnectors after elem.refresh, so its origin is current.
m_doc.Regenerate();
int id = secondary.connector.Id;
elem.refresh();
secondary = elem.endConnectors.connectorById(id);

l1 = Autodesk.Revit.DB.Line.CreateBound(referenceCurve.startPoint, referenceCurve.endPoint);
rot = m_installFittingVM.fittingParameters.rotation.Value;
if(rot != 0 /* We need to rotate the fitting to the correct position */) {
pl1 = Autodesk.Revit.DB.Plane.CreateByNormalAndOrigin(refr.normal, refr.connector.Origin);
pl2 = Autodesk.Revit.DB.Plane.CreateByNormalAndOrigin(refr.direction.CrossProduct(refr.normal), refr.connector.Origin);
// h2 and h1 are secondary's signed millimetre offsets from the planes through refr's origin,
// normal to refr.normal and to direction × normal.
h2 = Autodesk.Revit.DB.UnitUtils.ConvertFromInternalUnits(CRevGeomUtils.signedDistanceTo(pl1, secondary.connector.Origin), UnitTypeId.Millimeters);
h1 = Autodesk.Revit.DB.UnitUtils.ConvertFromInternalUnits(CRevGeomUtils.signedDistanceTo(pl2, secondary.connector.Origin), UnitTypeId.Millimeters);
rot1 = 0;
/* How many 90 degree turns needed to reach the reference connector from the secondary connector*/
if(Math.Abs(h2) > 0.1) {
// Offsets up to 0.1 mm are ignored. h2 picks 90 or 270 by sign; otherwise h1 picks 180 or 360;
// otherwise the value stays 0.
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
// Example: a requested 270 with h2 = -120 mm gives rot1 = 90 and rot2 = 180.
rot2 = rot - rot1;
if(rot2 != 0) {
elem.rotate(l1, azlr(rot2));
}
}

// primary is moved onto refr's origin after all rotations, so the connection is made at the
// reference point.
primary.moveTo(refr.connector.Origin);
if(primary.isReducerNeededWith(refr))
CRevCurveElement.connectWithTransition(refr, primary);
else
primary.connector.ConnectTo(refr.connector);
System.GC.KeepAlive(this);
return true;
}
}
}
