/*
 * Module1 holds static helpers for Revit MEP geometry: converting between Revit's internal feet
 * and millimetres, converting radians and degrees, testing whether vectors are parallel or
 * perpendicular, and projecting points onto lines. It also reads end connectors, positions,
 * lengths and directions from CRevElement wrappers, and formats connectors and ID collections as
 * text. The helpers are grouped by numeric suffix, and within a group each helper calls only that
 * group's own conversion and connector functions. For example, GetPosition5 scales through
 * FeetToMm5, and GetLength11 goes through GetEndConnectors11 and FeetToMm11. Every method is
 * static and keeps no state between calls. The length and direction helpers expect an element with
 * exactly two non-electrical end connectors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Autodesk.Revit.DB;
using Welvidor.BelviLix;

namespace ah
{
    internal partial class Module1
    {
        /// <summary>
        /// Placement-new hook that returns place unchanged, so construction happens in storage the
        /// caller already holds. The size and tag arguments are never read, and nothing is
        /// allocated here.
        /// </summary>
        internal static unsafe void* @new(ulong size, void* place, __clr_placement_new_t tag)
        {
            return place;
        }

        /// <summary>
        /// Revit stores lengths in decimal feet, and one foot is exactly 304.8 mm, so 2.5 ft
        /// becomes 762 mm. Multiplying keeps the sign, so negative coordinates stay negative.
        /// </summary>
        internal static double FeetToMm1(double value)
        {
            return value * 304.8;
        }

        /// <summary>
        /// Scales each coordinate on its own and returns a new XYZ, so (1, 0, -0.5) ft becomes
        /// (304.8, 0, -152.4) mm. A null value throws NullReferenceException when X is read.
        /// </summary>
        internal static XYZ FeetToMm1(XYZ value)
        {
            return new XYZ(FeetToMm1(value.X), FeetToMm1(value.Y), FeetToMm1(value.Z));
        }

        /// <summary>
        /// The factor is 180/π, so π/2 rad gives 90 degrees and π rad gives 180 degrees.
        /// </summary>
        internal static double RadToDeg1(double value)
        {
            return 57.29577951308232 * value;
        }

        /// <summary>
        /// Both vectors are normalized, so only direction matters, not length. The second
        /// comparison, against the negated vector, makes opposite directions count as parallel.
        /// Example: (2,0,0) and (-5,0,0) normalize to (1,0,0) and (-1,0,0); the direct test fails,
        /// the negated test matches, and the result is true. IsAlmostEqualTo applies Revit's
        /// default tolerance.
        /// </summary>
        internal static bool AreParallel1(XYZ vec1, XYZ vec2)
        {
            XYZ normalized1 = vec1.Normalize();
            XYZ normalized2 = vec2.Normalize();
            return normalized1.IsAlmostEqualTo(normalized2) || normalized1.IsAlmostEqualTo(normalized2.Negate());
        }

        /// <summary>
        /// AngleTo yields an angle between 0 and π radians, which is converted to degrees and
        /// accepted when it lies within 0.001 degrees of 90. Example: (1,0,0) and (0,3,0) give
        /// exactly 90 and return true, while a tilt of 0.01 degrees fails. Because the angle never
        /// exceeds 180, flipping either vector does not change the answer.
        /// </summary>
        internal static bool ArePerpendicular1(XYZ vec1, XYZ vec2)
        {
            XYZ normalized1 = vec1.Normalize();
            XYZ normalized2 = vec2.Normalize();
            double angle = RadToDeg1(normalized1.AngleTo(normalized2));
            return Math.Abs(angle - 90d) <= 0.001;
        }

        /// <summary>
        /// Line.Project finds the point on the line nearest to pt. This method unwraps that point
        /// and returns null when either the result or its point is null, so callers must check for
        /// null.
        /// </summary>
        internal static XYZ ProjectOnLine1(Line line, XYZ pt)
        {
            IntersectionResult result = line.Project(pt);
            if (result is null || result.XYZPoint is null)
                return null;
            return result.XYZPoint;
        }

        /// <summary>
        /// Returns the wrapper's non-electrical end connectors. elem must not be null, because the
        /// property is read without a check.
        /// </summary>
        internal static CRevConnectorSet GetEndConnectors1(CRevElement elem)
        {
            return elem.endConnectorsNonElectrical;
        }

        /// <summary>
        /// Only the location point is converted to millimetres; direction and normal go into
        /// CPosition unscaled. A null element yields null rather than an exception.
        /// </summary>
        internal static CPosition GetPosition1(CRevElement elem)
        {
            if (elem is null)
                return null;
            return new CPosition(FeetToMm1(elem.locationPoint), elem.direction, elem.normal);
        }

        /// <summary>
        /// Direction runs from the curve's start point to its end point and is then normalized. For
        /// a curved location such as an arc, this gives the chord direction, not the tangent at
        /// either end. A null is returned for each missing piece: wrapper, element, location, a
        /// location that is not a LocationCurve, or the curve itself. A curve whose endpoints
        /// coincide also returns null, because their difference has zero length.
        /// </summary>
        internal static XYZ GetCurveDirection1(CRevCurveElement elem)
        {
            if (elem is null || elem.element is null)
                return null;
            if (elem.element.Location is null)
                return null;
            LocationCurve locationCurve = elem.element.Location as LocationCurve;
            if (locationCurve is null)
                return null;
            if (locationCurve.Curve == null)
                return null;
            XYZ start = locationCurve.Curve.GetEndPoint(0);
            XYZ end = locationCurve.Curve.GetEndPoint(1);
            XYZ direction = (end - start).Normalize();
            if (direction.IsZeroLength())
                return null;
            return direction;
        }

        internal static double FeetToMm2(double value)
        {
            return value * 304.8;
        }

        /// <summary>
        /// Inverse of FeetToMm2: 1000 mm becomes about 3.2808 ft, the unit Revit uses for internal
        /// lengths.
        /// </summary>
        internal static double MmToFeet2(double value)
        {
            return value / 304.8;
        }

        internal static XYZ FeetToMm2(XYZ value)
        {
            return new XYZ(FeetToMm2(value.X), FeetToMm2(value.Y), FeetToMm2(value.Z));
        }

        internal static CRevConnectorSet GetEndConnectors2(CRevElement elem)
        {
            return elem.endConnectorsNonElectrical;
        }

        internal static CPosition GetPosition2(CRevElement elem)
        {
            if (elem is null)
                return null;
            return new CPosition(FeetToMm2(elem.locationPoint), elem.direction, elem.normal);
        }

        /// <summary>
        /// Length is the straight distance between the two end connector origins, measured in feet
        /// and then converted, so connectors 10 ft apart give 3048 mm. It is the chord between the
        /// ends, not a path length along the element. A null elem, or any connector count other
        /// than two, throws ArgumentException before any distance is measured.
        /// </summary>
        internal static double GetLength2(CRevElement elem)
        {
            if (elem is null)
                throw new ArgumentException("elem is null");
            if (GetEndConnectors2(elem).size != 2)
                throw new ArgumentException("endConnectors is not 2");
            CRevConnectorSet endConnectors = GetEndConnectors2(elem);
            // Indices 0 and 1 address the two connectors whose count was checked above. Their
            // order does not matter, because distance is symmetric.
            return FeetToMm2(endConnectors.op_Subscript(0).Origin.DistanceTo(endConnectors.op_Subscript(1).Origin));
        }

        internal static double FeetToMm3(double value)
        {
            return value * 304.8;
        }

        internal static double MmToFeet3(double value)
        {
            return value / 304.8;
        }

        internal static XYZ FeetToMm3(XYZ value)
        {
            return new XYZ(FeetToMm3(value.X), FeetToMm3(value.Y), FeetToMm3(value.Z));
        }

        internal static double RadToDeg3(double value)
        {
            return 57.29577951308232 * value;
        }

        internal static bool AreParallel3(XYZ vec1, XYZ vec2)
        {
            XYZ normalized1 = vec1.Normalize();
            XYZ normalized2 = vec2.Normalize();
            return normalized1.IsAlmostEqualTo(normalized2) || normalized1.IsAlmostEqualTo(normalized2.Negate());
        }

        internal static XYZ ProjectOnLine3(Line line, XYZ pt)
        {
            IntersectionResult result = line.Project(pt);
            if (result is null || result.XYZPoint is null)
                return null;
            return result.XYZPoint;
        }

        internal static CRevConnectorSet GetEndConnectors3(CRevElement elem)
        {
            return elem.endConnectorsNonElectrical;
        }

        internal static CPosition GetPosition3(CRevElement elem)
        {
            if (elem is null)
                return null;
            return new CPosition(FeetToMm3(elem.locationPoint), elem.direction, elem.normal);
        }

        /// <summary>
        /// Group 4 holds only scalar conversions, with no vector or connector helpers.
        /// </summary>
        internal static double FeetToMm4(double value) => value * 304.8;

        internal static double MmToFeet4(double value)
        {
            return value / 304.8;
        }

        internal static double FeetToMm5(double value)
        {
            return value * 304.8;
        }

        internal static double MmToFeet5(double value)
        {
            return value / 304.8;
        }

        /// <summary>
        /// Converts a whole point; GetPosition5 uses it to scale the element's location point.
        /// </summary>
        internal static XYZ FeetToMm5(XYZ value) => new XYZ(FeetToMm5(value.X), FeetToMm5(value.Y), FeetToMm5(value.Z));

        /// <summary>
        /// Converts each coordinate back to feet, so (304.8, 609.6, 0) mm becomes (1, 2, 0) ft. It
        /// pairs with FeetToMm5 for round trips, subject to floating-point rounding.
        /// </summary>
        internal static XYZ MmToFeet5(XYZ value)
        {
            return new XYZ(MmToFeet5(value.X), MmToFeet5(value.Y), MmToFeet5(value.Z));
        }

        internal static bool AreParallel5(XYZ vec1, XYZ vec2)
        {
            XYZ normalized1 = vec1.Normalize();
            XYZ normalized2 = vec2.Normalize();
            return normalized1.IsAlmostEqualTo(normalized2) || normalized1.IsAlmostEqualTo(normalized2.Negate());
        }

        internal static XYZ ProjectOnLine5(Line line, XYZ pt)
        {
            IntersectionResult result = line.Project(pt);
            if (result is null || result.XYZPoint is null)
                return null;
            return result.XYZPoint;
        }

        internal static CRevConnectorSet GetEndConnectors5(CRevElement elem)
        {
            return elem.endConnectorsNonElectrical;
        }

        internal static CPosition GetPosition5(CRevElement elem)
        {
            if (elem is null)
                return null;
            return new CPosition(FeetToMm5(elem.locationPoint), elem.direction, elem.normal);
        }

        internal static double GetLength5(CRevElement elem)
        {
            if (elem is null)
                throw new ArgumentException("elem is null");
            if (GetEndConnectors5(elem).size != 2)
                throw new ArgumentException("endConnectors is not 2");
            CRevConnectorSet endConnectors = GetEndConnectors5(elem);
            return FeetToMm5(endConnectors.op_Subscript(0).Origin.DistanceTo(endConnectors.op_Subscript(1).Origin));
        }

        /// <summary>
        /// Returns a unit vector that ends at connTo, pointing from the other connector toward
        /// connTo. Guards return null for a null curve or connector, for a connector set that does
        /// not hold exactly two entries, and for a connector owned by another element (ownerId64
        /// differs from curve.Id64).
        /// </summary>
        internal static XYZ GetDirectionTowards5(CRevElement curve, CRevConnector connTo)
        {
            if (curve is null)
                return null;
            if (connTo == null)
                return null;
            if (GetEndConnectors5(curve).size != 2)
                return null;
            if (connTo.ownerId64 != curve.Id64)
                return null;
            // The connector that farthestConnector returns for connTo's origin becomes the start
            // of the vector. Example: with ends at (0,0,0) and (10,0,0) ft and connTo at (10,0,0),
            // if the origin end is returned, the difference (10,0,0) normalizes to (1,0,0).
            CRevConnector farthest = GetEndConnectors5(curve).farthestConnector(connTo.connector.Origin);
            if (farthest == null)
                return null;
            XYZ direction = (connTo.connector.Origin - farthest.connector.Origin).Normalize();
            // Coincident origins give a zero vector, which is reported as null rather than as a
            // direction.
            if (direction.IsZeroLength())
                return null;
            return direction;
        }

        /// <summary>
        /// Builds a one-line text summary of a connector. The origin is converted to millimetres
        /// with two decimals, while the direction is printed unscaled. Example: origin (1,0,0) ft,
        /// direction (0,0,1), connected and not primary gives "Loc: (304.80,0.00,0.00), Dir:
        /// (0.00,0.00,1.00), Conn: 1, Prim: 0". A null conn gives an empty string, and a null
        /// origin or direction is printed as the word null.
        /// </summary>
        internal static string ConnectorToString5(CRevConnector conn)
        {
            if (conn == null)
                return string.Empty;
            XYZ origin = conn.connector.Origin;
            XYZ direction = conn.direction;
            string location = origin is null
                ? "null"
                : string.Format("{0:F2},{1:F2},{2:F2}", FeetToMm5(origin.X), FeetToMm5(origin.Y), FeetToMm5(origin.Z));
            string directionText = direction is null
                ? "null"
                : string.Format("{0:F2},{1:F2},{2:F2}", direction.X, direction.Y, direction.Z);
            // The flags are printed as 1 or 0 rather than True or False to keep the line short.
            int connected = conn.hasNeighbour() ? 1 : 0;
            int primary = conn.isPrimary() ? 1 : 0;
            return string.Format("Loc: ({0}), Dir: ({1}), Conn: {2}, Prim: {3}", location, directionText, connected, primary);
        }

        internal static double FeetToMm6(double value)
        {
            return value * 304.8;
        }

        internal static XYZ FeetToMm6(XYZ value)
        {
            return new XYZ(FeetToMm6(value.X), FeetToMm6(value.Y), FeetToMm6(value.Z));
        }

        internal static double RadToDeg6(double value)
        {
            return 57.29577951308232 * value;
        }

        internal static bool ArePerpendicular6(XYZ vec1, XYZ vec2)
        {
            XYZ normalized1 = vec1.Normalize();
            XYZ normalized2 = vec2.Normalize();
            double angle = RadToDeg6(normalized1.AngleTo(normalized2));
            return Math.Abs(angle - 90d) <= 0.001;
        }

        /// <summary>
        /// Reads direction and normal into locals first. The result has the same shape as the other
        /// GetPosition helpers: a scaled point and unscaled vectors.
        /// </summary>
        internal static CPosition GetPosition6(CRevElement elem)
        {
            if (elem is null)
                return null;
            XYZ direction = elem.direction;
            XYZ normal = elem.normal;
            return new CPosition(FeetToMm6(elem.locationPoint), direction, normal);
        }

        /// <summary>
        /// Joins the owner element IDs of the connectors with single spaces and skips null entries;
        /// a null or empty set gives an empty string. Connectors owned by elements 101 and 205 give
        /// "101 205". An element that owns two connectors appears twice, because duplicates are not
        /// removed.
        /// </summary>
        internal static string ConnectorOwnersToString6(CRevConnectorSet conns)
        {
            StringBuilder builder = new StringBuilder();
            if (conns != null)
            {
                foreach (CRevConnector conn in conns)
                {
                    if (conn == null)
                        continue;
                    // The separator is written only after something is already in the builder, so
                    // the output has no leading or trailing space.
                    if (builder.Length > 0)
                        builder.Append(" ");
                    builder.Append(conn.ownerId64);
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Joins IDs with semicolons in enumeration order. Null or empty IDs are written as the
        /// word null, so each entry keeps its position. Example: {"12", "", "7"} gives "12;null;7".
        /// A null sequence gives an empty string.
        /// </summary>
        internal static string JoinIds6(IEnumerable<string> elemIds)
        {
            StringBuilder builder = new StringBuilder();
            if (elemIds != null)
            {
                foreach (string id in elemIds)
                {
                    if (builder.Length > 0)
                        builder.Append(";");
                    if (string.IsNullOrEmpty(id))
                        builder.Append("null");
                    else
                        builder.Append(id);
                }
            }
            return builder.ToString();
        }

        internal static double FeetToMm7(double value)
        {
            return value * 304.8;
        }

        internal static double MmToFeet7(double value)
        {
            return value / 304.8;
        }

        internal static XYZ FeetToMm7(XYZ value)
        {
            return new XYZ(FeetToMm7(value.X), FeetToMm7(value.Y), FeetToMm7(value.Z));
        }

        internal static double RadToDeg7(double value)
        {
            return 57.29577951308232 * value;
        }

        /// <summary>
        /// The factor is π/180, the inverse of RadToDeg7, so 90 degrees gives about 1.5708 rad.
        /// </summary>
        internal static double DegToRad7(double value)
        {
            return value * 0.017453292519943295;
        }

        internal static CRevConnectorSet GetEndConnectors7(CRevElement elem)
        {
            return elem.endConnectorsNonElectrical;
        }

        internal static CPosition GetPosition7(CRevElement elem)
        {
            if (elem is null)
                return null;
            return new CPosition(FeetToMm7(elem.locationPoint), elem.direction, elem.normal);
        }

        /// <summary>
        /// Group 7 form of the direction-toward-connector helper. It relies on GetEndConnectors7
        /// for both the two-connector check and the farthest-end lookup, so both steps see the same
        /// connector set.
        /// </summary>
        internal static XYZ GetDirectionTowards7(CRevElement curve, CRevConnector connTo)
        {
            if (curve is null)
                return null;
            if (connTo == null)
                return null;
            if (GetEndConnectors7(curve).size != 2)
                return null;
            if (connTo.ownerId64 != curve.Id64)
                return null;
            CRevConnector farthest = GetEndConnectors7(curve).farthestConnector(connTo.connector.Origin);
            if (farthest == null)
                return null;
            XYZ direction = (connTo.connector.Origin - farthest.connector.Origin).Normalize();
            if (direction.IsZeroLength())
                return null;
            return direction;
        }

        internal static bool ArePerpendicular7(XYZ vec1, XYZ vec2)
        {
            XYZ normalized1 = vec1.Normalize();
            XYZ normalized2 = vec2.Normalize();
            double angle = RadToDeg7(normalized1.AngleTo(normalized2));
            return Math.Abs(angle - 90d) <= 0.001;
        }

        internal static double FeetToMm8(double value)
        {
            return value * 304.8;
        }

        internal static double MmToFeet8(double value)
        {
            return value / 304.8;
        }

        internal static XYZ FeetToMm8(XYZ value)
        {
            return new XYZ(FeetToMm8(value.X), FeetToMm8(value.Y), FeetToMm8(value.Z));
        }

        /// <summary>
        /// Converts a millimetre point back to feet coordinate by coordinate and returns a new XYZ.
        /// </summary>
        internal static XYZ MmToFeet8(XYZ value)
        {
            return new XYZ(MmToFeet8(value.X), MmToFeet8(value.Y), MmToFeet8(value.Z));
        }

        internal static double FeetToMm9(double value)
        {
            return value * 304.8;
        }

        internal static double MmToFeet9(double value)
        {
            return value / 304.8;
        }

        internal static XYZ FeetToMm9(XYZ value)
        {
            return new XYZ(FeetToMm9(value.X), FeetToMm9(value.Y), FeetToMm9(value.Z));
        }

        internal static double RadToDeg9(double value)
        {
            return 57.29577951308232 * value;
        }

        internal static CRevConnectorSet GetEndConnectors9(CRevElement elem)
        {
            return elem.endConnectorsNonElectrical;
        }

        internal static CPosition GetPosition9(CRevElement elem)
        {
            if (elem is null)
                return null;
            return new CPosition(FeetToMm9(elem.locationPoint), elem.direction, elem.normal);
        }

        internal static XYZ GetDirectionTowards9(CRevElement curve, CRevConnector connTo)
        {
            if (curve is null)
                return null;
            if (connTo == null)
                return null;
            if (GetEndConnectors9(curve).size != 2)
                return null;
            if (connTo.ownerId64 != curve.Id64)
                return null;
            CRevConnector farthest = GetEndConnectors9(curve).farthestConnector(connTo.connector.Origin);
            if (farthest == null)
                return null;
            XYZ direction = (connTo.connector.Origin - farthest.connector.Origin).Normalize();
            if (direction.IsZeroLength())
                return null;
            return direction;
        }

        internal static double FeetToMm10(double value)
        {
            return value * 304.8;
        }

        internal static XYZ FeetToMm10(XYZ value)
        {
            return new XYZ(FeetToMm10(value.X), FeetToMm10(value.Y), FeetToMm10(value.Z));
        }

        internal static double RadToDeg10(double value)
        {
            return 57.29577951308232 * value;
        }

        internal static bool AreParallel10(XYZ vec1, XYZ vec2)
        {
            XYZ normalized1 = vec1.Normalize();
            XYZ normalized2 = vec2.Normalize();
            return normalized1.IsAlmostEqualTo(normalized2) || normalized1.IsAlmostEqualTo(normalized2.Negate());
        }

        internal static XYZ ProjectOnLine10(Line line, XYZ pt)
        {
            IntersectionResult result = line.Project(pt);
            if (result is null || result.XYZPoint is null)
                return null;
            return result.XYZPoint;
        }

        internal static CRevConnectorSet GetEndConnectors10(CRevElement elem)
        {
            return elem.endConnectorsNonElectrical;
        }

        internal static CPosition GetPosition10(CRevElement elem)
        {
            if (elem is null)
                return null;
            return new CPosition(FeetToMm10(elem.locationPoint), elem.direction, elem.normal);
        }

        internal static XYZ GetCurveDirection10(CRevCurveElement elem)
        {
            if (elem is null || elem.element is null)
                return null;
            if (elem.element.Location is null)
                return null;
            LocationCurve locationCurve = elem.element.Location as LocationCurve;
            if (locationCurve is null)
                return null;
            if (locationCurve.Curve == null)
                return null;
            XYZ start = locationCurve.Curve.GetEndPoint(0);
            XYZ end = locationCurve.Curve.GetEndPoint(1);
            XYZ direction = (end - start).Normalize();
            if (direction.IsZeroLength())
                return null;
            return direction;
        }

        internal static double FeetToMm11(double value)
        {
            return value * 304.8;
        }

        internal static double MmToFeet11(double value)
        {
            return value / 304.8;
        }

        internal static XYZ FeetToMm11(XYZ value)
        {
            return new XYZ(FeetToMm11(value.X), FeetToMm11(value.Y), FeetToMm11(value.Z));
        }

        internal static CRevConnectorSet GetEndConnectors11(CRevElement elem)
        {
            return elem.endConnectorsNonElectrical;
        }

        internal static CPosition GetPosition11(CRevElement elem)
        {
            if (elem is null)
                return null;
            return new CPosition(FeetToMm11(elem.locationPoint), elem.direction, elem.normal);
        }

        /// <summary>
        /// Throws rather than returning a default, so an element without exactly two end connectors
        /// never yields a silent zero length.
        /// </summary>
        internal static double GetLength11(CRevElement elem)
        {
            if (elem is null)
                throw new ArgumentException("elem is null");
            if (GetEndConnectors11(elem).size != 2)
                throw new ArgumentException("endConnectors is not 2");
            CRevConnectorSet endConnectors = GetEndConnectors11(elem);
            return FeetToMm11(endConnectors.op_Subscript(0).Origin.DistanceTo(endConnectors.op_Subscript(1).Origin));
        }

        internal static XYZ GetDirectionTowards11(CRevElement curve, CRevConnector connTo)
        {
            if (curve is null)
                return null;
            if (connTo == null)
                return null;
            if (GetEndConnectors11(curve).size != 2)
                return null;
            if (connTo.ownerId64 != curve.Id64)
                return null;
            CRevConnector farthest = GetEndConnectors11(curve).farthestConnector(connTo.connector.Origin);
            if (farthest == null)
                return null;
            XYZ direction = (connTo.connector.Origin - farthest.connector.Origin).Normalize();
            if (direction.IsZeroLength())
                return null;
            return direction;
        }

        internal static double FeetToMm12(double value)
        {
            return value * 304.8;
        }

        internal static double MmToFeet12(double value)
        {
            return value / 304.8;
        }

        internal static XYZ FeetToMm12(XYZ value)
        {
            return new XYZ(FeetToMm12(value.X), FeetToMm12(value.Y), FeetToMm12(value.Z));
        }

        internal static double RadToDeg12(double value)
        {
            return 57.29577951308232 * value;
        }

        internal static CRevConnectorSet GetEndConnectors12(CRevElement elem)
        {
            return elem.endConnectorsNonElectrical;
        }

        internal static CPosition GetPosition12(CRevElement elem)
        {
            if (elem is null)
                return null;
            return new CPosition(FeetToMm12(elem.locationPoint), elem.direction, elem.normal);
        }

        internal static XYZ GetDirectionTowards12(CRevElement curve, CRevConnector connTo)
        {
            if (curve is null)
                return null;
            if (connTo == null)
                return null;
            if (GetEndConnectors12(curve).size != 2)
                return null;
            if (connTo.ownerId64 != curve.Id64)
                return null;
            CRevConnector farthest = GetEndConnectors12(curve).farthestConnector(connTo.connector.Origin);
            if (farthest == null)
                return null;
            XYZ direction = (connTo.connector.Origin - farthest.connector.Origin).Normalize();
            if (direction.IsZeroLength())
                return null;
            return direction;
        }

        /// <summary>
        /// Lists the values separated by ", " in enumeration order, and each value is cast to int
        /// before ToString. A null or empty collection returns an empty string before any builder
        /// is created. Example: {5, 42} gives "5, 42".
        /// </summary>
        internal static string CollectionToString12(ICollection<long> coll)
        {
            if (coll == null || coll.Count <= 0)
                return string.Empty;
            StringBuilder builder = new StringBuilder();
            foreach (long value in coll)
            {
                int id = (int)value;
                if (builder.Length > 0)
                    builder.Append(", ");
                builder.Append(id.ToString());
            }
            return builder.ToString();
        }

        /// <summary>
        /// Writes each pair as key-value and joins the pairs with ", " in the dictionary's
        /// enumeration order, so {3→4, 10→2} gives "3-4, 10-2". A null or empty dictionary yields
        /// an empty string.
        /// </summary>
        internal static string CollectionToString12(IDictionary<int, int> coll)
        {
            if (coll == null || coll.Count <= 0)
                return string.Empty;
            StringBuilder builder = new StringBuilder();
            foreach (KeyValuePair<int, int> pair in coll)
            {
                if (builder.Length > 0)
                    builder.Append(", ");
                builder.Append(pair.Key.ToString());
                builder.Append("-");
                builder.Append(pair.Value.ToString());
            }
            return builder.ToString();
        }
    }
}
