/*
 * Static geometry helpers for Revit elements. None of them keep state between calls. The pointer
 * methods copy an XYZ into a caller-supplied native point or vector through Module1 calls,
 * optionally converting feet to millimetres or metres first. Plane work chains signedDistanceTo
 * into projectOnto and then projectInto, while the face helpers wrap Face projection, evaluation
 * and intersection and drop results that come back null. Curve, point and solid comparisons use
 * fixed or caller-given tolerances, and findSolidWithSameGeometry scans a list with
 * solidsHaveSameGeometry.
 */
#region Imports
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Autodesk.Revit.DB;

using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI;
using Welvidor.RevitAPI.Geometry;
#endregion

namespace Welvidor.BelviLix
{
    public partial class CRevGeomUtils
    {
        #region "Unmanaged API Interop Support"
        /// <summary>
        /// Passes the caller's CGmVector pointer and the three raw components of dir to
        /// Module1.bblt, then returns that same pointer so the call can be nested in an expression;
        /// no unit conversion is applied.
        /// </summary>
        public static unsafe CGmVector* vector(CGmVector* a, XYZ dir)
        {
            CGmVector* result = a;
            unsafe
            {
                Module1.bblt(a, dir.X, dir.Y, dir.Z);
                return result;
            }
        }

        /// <summary>
        /// Same pattern as vector, but for a CGmPoint through Module1.bblw; coordinates stay in
        /// Revit internal units (feet).
        /// </summary>
        public static unsafe CGmPoint* point(CGmPoint* a, XYZ point)
        {
            CGmPoint* result = a;
            unsafe
            {
                Module1.bblw(a, point.X, point.Y, point.Z);
                return result;
            }
        }

        /// <summary>
        /// Each coordinate is scaled by 100, converted from feet to millimetres, then divided by
        /// 100; because the conversion is linear the result equals a direct conversion, e.g. X = 1
        /// ft gives 100 ft, then 30480 mm, then 304.8 mm.
        /// </summary>
        public static unsafe CGmPoint* point_mm(CGmPoint* a, XYZ point)
        {
            CGmPoint* result = a;
            unsafe
            {
                Module1.bblw(a, UnitUtils.ConvertFromInternalUnits(point.X * 100, Autodesk.Revit.DB.UnitTypeId.Millimeters) / 100, UnitUtils.ConvertFromInternalUnits(point.Y * 100, Autodesk.Revit.DB.UnitTypeId.Millimeters) / 100, UnitUtils.ConvertFromInternalUnits(point.Z * 100, Autodesk.Revit.DB.UnitTypeId.Millimeters) / 100);
                return result;
            }
        }

        /// <summary>
        /// Converts each internal-unit coordinate to metres before handing it to Module1.bblw, e.g.
        /// X = 10 ft becomes 3.048.
        /// </summary>
        public static unsafe CGmPoint* point_m(CGmPoint* a, XYZ point)
        {
            CGmPoint* result = a;
            unsafe
            {
                Module1.bblw(a, UnitUtils.ConvertFromInternalUnits(point.X, Autodesk.Revit.DB.UnitTypeId.Meters), UnitUtils.ConvertFromInternalUnits(point.Y, Autodesk.Revit.DB.UnitTypeId.Meters), UnitUtils.ConvertFromInternalUnits(point.Z, Autodesk.Revit.DB.UnitTypeId.Meters));
                return result;
            }
        }

        /// <summary>
        /// Copies the input into a new list so the caller's list keeps its order, then sorts the
        /// copy with a DistanceComparer built from sortPoint and ListSortDirection.Descending;
        /// List.Sort is not stable, so points that compare equal may come back in any order.
        /// </summary>
        public static List<XYZ> sortByDistanceTo(List<XYZ> points, XYZ sortPoint)
        {
            List<XYZ> sortedList = null;
            DistanceComparer distanceComparer = null;

            sortedList = new List<XYZ>();
            sortedList.AddRange(points);
            distanceComparer = new DistanceComparer(sortPoint, ListSortDirection.Descending);
            sortedList.Sort(distanceComparer);

            return sortedList;
        }

        public static bool areParallel(UV direction1, UV direction2, double tolerance)
        {
            bool result = false;

            result = direction1.IsParallelTo(direction2, tolerance);
            return result;
        }

        public static bool areParallel(UV direction1, UV direction2)
        {
            bool result = false;

            result = direction1.IsParallelTo(direction2);
            return result;
        }

        public static bool areParallel(XYZ direction1, XYZ direction2)
        {
            bool result = false;

            result = direction1.IsParallelTo(direction2);
            return result;
        }

        public static bool areParallelWithRevitTolerance(XYZ direction1, XYZ direction2, double tolerance)
        {
            bool result = false;

            result = direction1.IsParallelTo(direction2, tolerance);
            return result;
        }

        /// <summary>
        /// Measures the gap in internal units, converts it to millimetres and compares it
        /// inclusively, e.g. points 0.001 ft apart are 0.3048 mm apart, so tolerance_mm = 0.5 gives
        /// true.
        /// </summary>
        public static bool isAlmostEqualPoint(XYZ pos1, XYZ pos2, double tolerance_mm)
        {
            bool result = false;

            double distance = UnitUtils.ConvertFromInternalUnits(pos1.DistanceTo(pos2), Autodesk.Revit.DB.UnitTypeId.Millimeters);

            if (distance <= tolerance_mm)
            {
                result = true;
            }
            else
            {
                result = false;
            }

            return result;
        }

        public static bool isAlmostEqualPoint(XYZ pos1, XYZ pos2)
        {
            bool result = false;
            // Default tolerance of one millionth of a millimetre, so only practically coincident
            // points count as equal.
            double tolerance_mm = 1e-006;

            double distance = UnitUtils.ConvertFromInternalUnits(pos1.DistanceTo(pos2), Autodesk.Revit.DB.UnitTypeId.Millimeters);

            if (distance <= tolerance_mm)
            {
                result = true;
            }
            else
            {
                result = false;
            }

            return result;
        }

        public static bool isLine(Curve curve)
        {
            bool result = false;
            Line line = curve as Line;

            if (line != null)
            {
                result = true;
            }
            else
            {
                result = false;
            }

            return result;
        }

        public static bool isArc(Curve curve)
        {
            bool result = false;
            Arc arc = curve as Arc;

            if (arc != null)
            {
                result = true;
            }
            else
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// A circle is taken to be an Arc whose IsBound is false; a bounded arc, even a full 360
        /// degree one, gives false.
        /// </summary>
        public static bool isCircle(Curve curve)
        {
            bool result = false;

            if (isArc(curve))
            {
                if (!curve.IsBound)
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            else
            {
                result = false;
            }

            return result;
        }

        public static bool isEllipticArc(Curve curve)
        {
            bool result = false;
            Ellipse ellipse = curve as Ellipse;

            if (ellipse != null)
            {
                result = true;
            }
            else
            {
                result = false;
            }

            return result;
        }

        public static bool isNurbSpline(Curve curve)
        {
            bool result = false;
            NurbSpline nurbsSpline = curve as NurbSpline;

            if (nurbsSpline != null)
            {
                result = true;
            }
            else
            {
                result = false;
            }

            return result;
        }

        public static bool isHermiteSpline(Curve curve)
        {
            bool result = false;
            HermiteSpline hermiteSpline = curve as HermiteSpline;

            if (hermiteSpline != null)
            {
                result = true;
            }
            else
            {
                result = false;
            }

            return result;
        }

        public static bool isCylindricalHelix(Curve curve)
        {
            bool result = false;
            CylindricalHelix cylindricalHelix = curve as CylindricalHelix;

            if (cylindricalHelix != null)
            {
                result = true;
            }
            else
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Throws ArgumentException for a null or zero-length normal. Otherwise it returns a unit
        /// vector perpendicular to the normalized normal.
        /// </summary>
        public static XYZ getDefaultHandForNormal(XYZ normal)
        {
            XYZ defaultHand = null;

            if (normal == null || normal.IsZeroLength())
            {
                throw new ArgumentException("normal is null or zero length");
            }

            normal = normal.Normalize();

            // Normals along plus or minus X need their own branch, because crossing them with
            // BasisX gives a zero vector that cannot be normalized.
            if (normal.IsAlmostEqualTo(XYZ.BasisX))
            {
                defaultHand = XYZ.BasisY;
            }
            else if (normal.IsAlmostEqualTo(XYZ.BasisX.Negate()))
            {
                defaultHand = XYZ.BasisY.Negate();
            }
            else
            {
                // (n × X) × n equals X − (X·n)n for unit n, so this is BasisX with its component
                // along the normal removed, e.g. n = BasisZ gives BasisX and n = BasisY gives
                // BasisX.
                defaultHand = normal.CrossProduct(XYZ.BasisX).CrossProduct(normal).Normalize();
            }

            return defaultHand;
        }

        /// <summary>
        /// Dot product of the plane normal with the vector from the origin to p. It is positive on
        /// the side the normal points to, and it is a true distance only when Normal is unit
        /// length. E.g. origin (0,0,0), normal BasisZ, p (1,2,5) gives 5.
        /// </summary>
        public static double signedDistanceTo(Plane plane, XYZ p)
        {
            XYZ w = null;
            double distance;

            w = p - plane.Origin;
            distance = plane.Normal.DotProduct(w);

            return distance;
        }

        public static IList<XYZ> projectOnto(Plane plane, IList<XYZ> points)
        {
            IList<XYZ> projections = null;
            projections = new List<XYZ>();

            // Projects each point independently, so the output has the same count and order as the
            // input.
            foreach (XYZ point in points)
            {
                projections.Add(projectOnto(plane, point));
            }

            return projections;
        }

        public static XYZ projectOnto(Plane plane, XYZ p)
        {
            XYZ projection = null;
            double distance;

            distance = signedDistanceTo(plane, p);
            // Moves p back along the normal by its signed distance, e.g. (1,2,5) onto the z = 0
            // plane gives (1,2,0).
            projection = p - distance * plane.Normal;

            return projection;
        }

        /// <summary>
        /// Projects onto the face's underlying surface rather than the trimmed face, so the result
        /// may lie outside the face boundary. The distance comes back through the ref argument. It
        /// returns null when Surface.Project throws InvalidOperationException or when ComputeNormal
        /// gives no normal.
        /// </summary>
        public static XYZ projectOntoUnboundedFace(Face face, XYZ p, ref XYZ normal, ref double distance)
        {
            XYZ projection = null;
            XYZ point = null;
            UV param = null;
            Surface surface = null;

            param = null;
            point = null;

            surface = face.GetSurface();
            param = null;
            try
            {
                surface.Project(p, out param, out distance);
            }
            catch (Autodesk.Revit.Exceptions.InvalidOperationException)
            {
                return null;
            }

            // The point and normal are evaluated on the face at the surface's UV, so the face and
            // its surface are expected to share the same parameterization.
            point = face.Evaluate(param);
            normal = face.ComputeNormal(param);
            if (normal == null)
            {
                projection = null;
            }
            else
            {
                projection = point;
            }

            return projection;
        }

        /// <summary>
        /// Convenience overload that discards the normal and distance outputs.
        /// </summary>
        public static XYZ projectOntoUnboundedFace(Face face, XYZ p)
        {
            XYZ projection;
            XYZ normal = null;
            double distance = 0;

            normal = null;
            projection = projectOntoUnboundedFace(face, p, ref normal, ref distance);

            return projection;
        }

        /// <summary>
        /// Expresses p in the plane's own 2D frame: it projects p onto the plane, then dots the
        /// offset from Origin with XVec and YVec. E.g. origin (0,0,0), XVec BasisX, YVec BasisY, p
        /// (3,4,7) gives UV(3,4).
        /// </summary>
        public static UV projectInto(Plane plane, XYZ p)
        {
            XYZ projectionPoint;
            XYZ vector;
            XYZ origin;
            XYZ xVec;
            XYZ yVec;
            UV uv;
            double x;
            double y;

            projectionPoint = null;
            origin = null;
            vector = null;
            projectionPoint = projectOnto(plane, p);
            origin = plane.Origin;
            vector = projectionPoint - origin;
            xVec = plane.XVec;
            yVec = plane.YVec;
            x = vector.DotProduct(xVec);
            y = vector.DotProduct(yVec);
            uv = new UV(x, y);

            return uv;
        }

        /// <summary>
        /// A Face comes back as a one-element list and a Solid yields every face it holds; any
        /// other geometry object gives an empty list, never null.
        /// </summary>
        public static List<Face> fetchFacesOf(GeometryObject gObject)
        {
            List<Face> faces = null;

            Face geoFace = null;
            Solid solid;

            solid = null;

            faces = new List<Face>();

            geoFace = gObject as Face;
            if (geoFace != null)
            {
                faces.Add(geoFace);
                return faces;
            }

            solid = gObject as Solid;
            if (solid != null)
            {
                foreach (Face face in solid.Faces)
                {
                    faces.Add(face);
                }
                return faces;
            }
            return faces;
        }

        /// <summary>
        /// Counts an intersection only when the hit lies strictly inside source, more than 0.0001
        /// from one of its ends, measured as straight-line distance against source.Length. E.g. for
        /// a 10 ft line hit at its start, distanceFromBack is 0 and distanceFromFront is 10,
        /// neither within (0.0001, 9.9999), so the hit is ignored. Only source's ends are excluded,
        /// so target's end touching source's interior still counts.
        /// </summary>
        public static bool isIntersecting(Curve source, Curve target)
        {
            bool result = false;
            double distanceFromFront;
            double distanceFromBack;
            IntersectionResultArray intersetionResultArray = null;

            intersetionResultArray = null;
            if (source.Intersect(target, out intersetionResultArray) == SetComparisonResult.Overlap)
            {
                foreach (IntersectionResult intersetionResult in intersetionResultArray)
                {
                    distanceFromBack = intersetionResult.XYZPoint.DistanceTo(source.GetEndPoint(0));
                    distanceFromFront = intersetionResult.XYZPoint.DistanceTo(source.GetEndPoint(1));
                    if ((distanceFromBack > 0.0001 && distanceFromBack < source.Length - 0.0001) || (distanceFromFront > 0.0001 && distanceFromFront < source.Length - 0.0001))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Checks every ordered pair, so each pair is tried in both directions and the cost grows
        /// with the square of the count; Equals skips a curve against itself.
        /// </summary>
        public static bool isIntersecting(List<Curve> curves)
        {
            foreach (var source in curves)
            {
                foreach (var target in curves)
                {
                    if (!source.Equals(target) && isIntersecting(source, target))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public static bool isOverlapped(XYZ source, XYZ target)
        {
            bool result = false;
            double epsilon = 0.0001;

            // Strict comparison with a fixed 0.0001 in internal units (feet), independent of any
            // caller tolerance.
            result = ((source.DistanceTo(target) < epsilon)) ;

            return result;
        }

        /// <summary>
        /// All three tests must pass: exactly equal lengths compared with ==, midpoints at
        /// normalized parameter 0.5 within 0.0001, and the start of source within 0.0001 of either
        /// end of target. Reversed curves can therefore still match.
        /// </summary>
        public static bool isOverlapped(Curve source, Curve target)
        {
            bool result = false;

            if (source.Length == target.Length)
            {
                result = true;
            }
            else
            {
                result = false;
            }

            if (result && isOverlapped(source.Evaluate(0.5, true), target.Evaluate(0.5, true)))
            {
                result = true;
            }
            else
            {
                result = false;
            }


            if (isOverlapped(source.GetEndPoint(0), target.GetEndPoint(0)) || isOverlapped(source.GetEndPoint(0), target.GetEndPoint(1)))
            {
                // Keeps whatever the length and midpoint tests already decided; this step can only
                // turn a true result into false, never the reverse.
                result = result ? true : false;
            }
            else
            {
                result = false;
            }
            return result;
        }

        public static bool isOn(Plane plane, XYZ point)
        {
            // A point counts as on the plane when its signed distance is under 0.00001 in internal
            // units.
            bool result = ((Math.Abs(signedDistanceTo(plane, point)) < 0.00001)) ? true : false;

            return result;
        }

        /// <summary>
        /// Throws ArgumentNullException on a null list. Non-planar and null entries are skipped.
        /// </summary>
        public static List<Face> parallelFaces(List<Face> faces)
        {
            List<Face> result = null;
            Dictionary<int, Face> resultTemp = new Dictionary<int, Face>();
            PlanarFace planarFace1 = null;
            PlanarFace planarFace2 = null;
            if (faces == null)
            {
                throw new ArgumentNullException("faces");
            }
            
            PlanarFace planar = null;
            // Pairs are tried with i < j. Indices are keys in resultTemp, so a face joins at most
            // once even when it pairs with several others.
            for (int i = 0; i < faces.Count; i++)
            {
                planarFace1 = faces[i] as PlanarFace;
                if (planarFace1 == null)
                {
                    continue;
                }

                for (int j = i + 1; j < faces.Count; j++)
                {
                    if (i == j || faces[i] == null || faces[j] == null)
                    {
                        continue;
                    }

                    planarFace2 = faces[j] as PlanarFace;
                    if (planarFace2 == null)
                    {
                        continue;
                    }

                    if (areParallel(planarFace1.FaceNormal, planarFace2.FaceNormal))
                    {
                        // A pair is admitted only if it is also parallel to the reference face set
                        // by the previous accepted pair. E.g. A and B facing Z, then C and D
                        // facing X: A,B are taken first, and C,D are rejected because D is not
                        // parallel to A.
                        if (planar == null || areParallel(planar.FaceNormal, planarFace2.FaceNormal))
                        {
                            planar = planarFace1;
                            if (!resultTemp.ContainsKey(i))
                            {
                                resultTemp.Add(i,planarFace1);
                            }

                            if (!resultTemp.ContainsKey(j))
                            {
                                resultTemp.Add(j, planarFace2);
                            }

                        }
                    }
                }
            }

            // The result follows the dictionary's value order; the code does not sort it by index.
            result = new List<Face>(resultTemp.Values);
            return result;
            
        }

        /// <summary>
        /// Comparison for sorting faces by descending area, e.g. areas 5 and 3 give −1 so the
        /// larger face sorts first. Throws on either null face.
        /// </summary>
        public static int faceAreaComparer(Face face1, Face face2)
        {
            int result = 0;

            if (face1 == null)
            {
                throw new ArgumentNullException("face1");
            }
            if (face2 == null)
            {
                throw new ArgumentNullException("face2");
            }

            if (face1.Area < face2.Area)
            {
                result = 1;
            }
            else if (face1.Area > face2.Area)
            {
                result = -1;
            }
            else
            {
                result = 0;
            }
            return result;
        }

        /// <summary>
        /// Builds an axis-aligned box from any two opposite corners by taking per-axis minima and
        /// maxima, e.g. (3,1,5) and (1,4,2) give Min (1,1,2) and Max (3,4,5). The box keeps its
        /// default transform.
        /// </summary>
        public static BoundingBoxXYZ createBoundingBox(XYZ pt1, XYZ pt2)
        {
            BoundingBoxXYZ boundary = null;

            if (pt1 == null)
            {
                throw new ArgumentException("pt1 is null");
            }
            if (pt2 == null)
            {
                throw new ArgumentException("pt2 is null");
            }

            double minX;
            double maxX;
            double minY;
            double maxY;
            double minZ;
            double maxZ;

            if (pt1.X <= pt2.X)
            {
                minX = pt1.X;
                maxX = pt2.X;
            }
            else
            {
                minX = pt2.X;
                maxX = pt1.X;
            }

            if (pt1.Y <= pt2.Y)
            {
                minY = pt1.Y;
                maxY = pt2.Y;
            }
            else
            {
                minY = pt2.Y;
                maxY = pt1.Y;
            }

            if (pt1.Z <= pt2.Z)
            {
                minZ = pt1.Z;
                maxZ = pt2.Z;
            }
            else
            {
                minZ = pt2.Z;
                maxZ = pt1.Z;
            }

            boundary = new BoundingBoxXYZ();
            boundary.Min = new XYZ(minX, minY, minZ);
            boundary.Max = new XYZ(maxX, maxY, maxZ);

            return boundary;
        }


        /// <summary>
        /// Returns null when Face.Project gives no result or no UV point.
        /// </summary>
        public static UV projectPointOnFaceUV(Face face, XYZ point)
        {
            IntersectionResult result = null;

            result = face.Project(point);

            if (result == null || result.UVPoint == null)
            {
                return null;
            }

            return result.UVPoint;
        }

        /// <summary>
        /// Points that cannot be projected are dropped, so the output may be shorter than the input
        /// and positions no longer line up with it.
        /// </summary>
        public static List<UV> projectPointsOnFaceUV(Face face, IEnumerable<XYZ> points)
        {
            UV pointInUVFormat;

            List<UV> result = null;
            pointInUVFormat = null;

            result = new List<UV>();
            foreach (XYZ point in points)
            {
                pointInUVFormat = projectPointOnFaceUV(face, point);
                if (pointInUVFormat != null)
                {
                    result.Add(pointInUVFormat);
                }
            }

            return result;
        }

        /// <summary>
        /// Among every intersection of the line with the face, returns the one closest to point; on
        /// equal distances the first found is kept. It returns null when the result is not Overlap
        /// or no usable point exists.
        /// </summary>
        public static XYZ intersectLineWithFaceNearest(Line line, Face face, XYZ point)
        {
            IntersectionResultArray intersectionResultArray = null;
            IntersectionResult intersectionResult = null;
            XYZ result = null;

            result = null;
            intersectionResult = null;
            intersectionResultArray = null;
            if (face.Intersect(line, out intersectionResultArray) == SetComparisonResult.Overlap)
            {
                if (intersectionResultArray == null)
                {
                    return null;
                }

                result = null;
                foreach (IntersectionResult iter in intersectionResultArray)
                {
                    if (iter == null || iter.XYZPoint == null)
                    {
                        continue;
                    }

                    if (result == null)
                    {
                        result = iter.XYZPoint;
                    }
                    else if (iter.XYZPoint.DistanceTo(point) < result.DistanceTo(point))
                    {
                        result = iter.XYZPoint;
                    }
                }
                return result;
            }
            return null;
        }

        public static XYZ evaluatePointOnFace(Face face, UV point)
        {
            XYZ result = face.Evaluate(point);

            return result;
        }

        /// <summary>
        /// Null UVs and null evaluations are skipped, so as with projectPointsOnFaceUV the output
        /// may not line up index for index with the input.
        /// </summary>
        public static List<XYZ> evaluatePointsOnFace(Face face, IEnumerable<UV> points)
        {

            List<XYZ> result = null;

            result = new List<XYZ>();

            foreach (UV iter in points)
            {
                if (iter == null)
                {
                    continue;
                }

                XYZ temp = evaluatePointOnFace(face, iter);
                if (temp == null)
                {
                    continue;
                }
                result.Add(temp);
            }

            return result;
        }

        public static double distanceOf(System.Drawing.Point p1, System.Drawing.Point p2)
        {
            double result = 0.0;
            // Euclidean pixel distance rounded to one decimal, e.g. (0,0) to (1,1) gives 1.414,
            // returned as 1.4.
            result = Math.Round(Math.Sqrt(Math.Pow((p2.X - p1.X), 2) + Math.Pow((p2.Y - p1.Y), 2)), 1);
            return result;
        }

        /// <summary>
        /// The same tol is used for volume, surface area and point comparisons, so its meaning
        /// differs by check. Cheap scalar and count checks run before the centroid and bounding-box
        /// work, and the first failing check returns false. Edge and face counts must match
        /// exactly.
        /// </summary>
        public static bool solidsHaveSameGeometry(Solid lhs, Solid rhs, double tol)
        {
            bool result = false;

            BoundingBoxXYZ bboxLhs = null;
            BoundingBoxXYZ bboxRhs = null;
            bboxLhs = null;

            if (Math.Abs(lhs.GetSolidVolume() - rhs.GetSolidVolume()) > tol)
            {
                return false;
            }

            if (Math.Abs(lhs.SurfaceArea - rhs.SurfaceArea) > tol)
            {
                return false;
            }

            if (lhs.Edges.Size != rhs.Edges.Size)
            {
                return false;
            }

            if (lhs.Faces.Size != rhs.Faces.Size)
            {
                return false;
            }

            if (!lhs.ComputeCentroid().IsAlmostEqualTo(rhs.ComputeCentroid(), tol))
            {
                return false;
            }

            bboxLhs = lhs.GetBoundingBox();
            bboxRhs = rhs.GetBoundingBox();

            // Compares the bounding boxes' Max and Min as returned, without applying either box's
            // transform.
            if (!bboxLhs.Max.IsAlmostEqualTo(bboxRhs.Max, tol))
            {
                return false;
            }

            if (!bboxLhs.Min.IsAlmostEqualTo(bboxRhs.Min, tol))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the first element of solids that matches solid under solidsHaveSameGeometry, or
        /// null when none does or the list is empty.
        /// </summary>
        public static Solid findSolidWithSameGeometry(IList<Solid> solids, Solid solid, double tol)
        {
            Solid result = null;

            foreach (Solid iter in solids)
            {
                if (solidsHaveSameGeometry(solid, iter, tol))
                {
                    return iter;
                }
            }

            return null;
        }
        #endregion
    }
}
