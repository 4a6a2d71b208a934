/*
 * Places a wye fitting on a reference curve. It sizes the main connector, turns it onto the
 * curve's nearest open connector, and orders the two branch connectors by their side of a plane
 * through the reference origin. It resizes the branches accordingly, turns the wye about the curve
 * axis by the full requested rotation, and joins it, with a transition when needed.
 */
using System;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Common;
using Welvidor.BelviLix.ViewModels;

using static Module1;

namespace Welvidor.BelviLix
{

public class CRevInstallYFitting : CRevInstallFitting
{

public CRevInstallYFitting(Autodesk.Revit.DB.Document doc) : base(doc, Autodesk.Revit.DB.PartType.Wye) { }

protected override bool alignAndConnect(CRevElement elem, CRevCurveElement referenceCurve)
{
CRevConnector cc, refr;
CRevConnector primary = null;
CRevConnector secondary1 = null;
CRevConnector secondary2 = null;
refr = null;
cc = null;
System.Collections.IEnumerator enum1 = null;
System.Collections.IEnumerator enum3 = null;
Autodesk.Revit.DB.Plane pl1;
CRevConnector c;
System.IDisposable tmp;

Autodesk.Revit.DB.Line l1;

CRevConnector cn1 = null;
refr = null;
enum3 = null;
c = null;
pl1 = null; l1 = null; primary = null; secondary1 = null; secondary2 = null;

/* Set primary connector size */
enum1 = elem.mainConnectors().GetEnumerator();
try {
// Every main connector is sized as CONNECTION_MAIN. The last one enumerated stays in primary and
// is the one aligned and connected.
while(enum1.MoveNext()) {
cn1 = (CRevConnector)enum1.Current;
primary = cn1;
primary.size = m_installFittingVM.fittingParameters.connectorSize(primary.isRound(), connectionTypeEnum.CONNECTION_MAIN);
}
}
finally {
tmp = enum1 as System.IDisposable;
if(tmp != null) tmp.Dispose();
}
/* nearest open connector */
refr = referenceCurve.connectors.nearestOpenConnector(referenceCurve.endPoint);
if(refr == null || primary == null) {
System.GC.KeepAlive(this);
return false;
}
enum3 = elem.branchConnectors().GetEnumerator();
try {
// The first branch connector becomes secondary1 and later ones overwrite secondary2, each sized
// for its slot as it is taken.
while(enum3.MoveNext()) {
c = (CRevConnector)enum3.Current;
if(secondary1 == null) {
secondary1 = c;

secondary1.size = m_installFittingVM.fittingParameters.connectorSize(secondary1.isRound(), connectionTypeEnum.CONNECTION_SECONDARY_1);
}
else {
secondary2 = c;

secondary2.size = m_installFittingVM.fittingParameters.connectorSize(secondary2.isRound(), connectionTypeEnum.CONNECTION_SECONDARY_2);
}
}
}
finally {
tmp = enum3 as System.IDisposable;
if(tmp != null) tmp.Dispose();
}
m_doc.Regenerate();
elem.rotate(primary, refr);
pl1 = Autodesk.Revit.DB.Plane.CreateByNormalAndOrigin(refr.direction.CrossProduct(refr.normal), refr.connector.Origin);
// h2 and h1 are the signed millimetre distances of secondary1 and secondary2 from the plane
// through refr's origin whose normal is direction × normal.
double h2 = Autodesk.Revit.DB.UnitUtils.ConvertFromInternalUnits(CRevGeomUtils.signedDistanceTo(pl1, secondary1.connector.Origin), UnitTypeId.Millimeters);
double h1 = Autodesk.Revit.DB.UnitUtils.ConvertFromInternalUnits(CRevGeomUtils.signedDistanceTo(pl1, secondary2.connector.Origin), UnitTypeId.Millimeters);

// After the swap, secondary1 has the lower signed distance. For example, h2 = 50 and h1 = -50 swap
// them, and the sizes are then reassigned to match the new order.
if(h1 < h2) {
cc = secondary1;
secondary1 = secondary2;
secondary2 = cc;
}

secondary1.size = m_installFittingVM.fittingParameters.connectorSize(secondary1.isRound(), connectionTypeEnum.CONNECTION_SECONDARY_1);

secondary2.size = m_installFittingVM.fittingParameters.connectorSize(secondary2.isRound(), connectionTypeEnum.CONNECTION_SECONDARY_2);
l1 = Autodesk.Revit.DB.Line.CreateBound(referenceCurve.startPoint, referenceCurve.endPoint);
// The rotation value is multiplied by π/180, turning degrees into radians, and applied directly
// with no correction for the fitting's current orientation.
double rotation = 0.017453292519943295 * m_installFittingVM.fittingParameters.rotation.Value;

elem.rotate(l1, rotation);
if(primary.isReducerNeededWith(refr))
CRevCurveElement.connectWithTransition(refr, primary);
else
primary.connector.ConnectTo(refr.connector);
System.GC.KeepAlive(this);
return true;
}
}
}
