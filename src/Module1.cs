/*
 * Geometry helpers compare, intersect and project Revit XYZ points and directions, passing values
 * through azce before calling the Revit Line API and through azcd on the results that come back.
 * Text helpers turn element lists, id lists and connector-pair paths into comma-separated strings.
 * Electrical checks read an element's connectors and its BelviLixPanelId shared parameter. Further
 * helpers fill fixed space and zone direction vectors, check whether a file exists, and look up a
 * workset id by name. All members are static and keep no shared state, so they can be called in
 * any order.
 */
using Autodesk.Revit.DB;
using Welvidor;
using Welvidor.BelviLix;
using Welvidor.RevitCommonUtils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

internal partial class Module1
{
    /// <summary>
    /// Returns false if either vector fails azch. Otherwise the angle is measured to vec2 or to its
    /// negation, whichever is acute, so it always lies in 0..π/2 and opposite vectors count as
    /// parallel: (1,0,0) and (-1,0,0) have a negative dot product, so the angle is taken to
    /// (1,0,0), which gives 0 and returns true. The limit is inclusive.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool AreParallel(XYZ vec1, XYZ vec2, double tolerance_rad)
    {
        double angle_rad;
        if (!azch(vec1) || !azch(vec2))
        {
            return false;
        }

        // A non-negative dot product means the angle is already at most π/2; otherwise vec2 is
        // negated to get the acute angle.
        if (vec1.DotProduct(vec2) >= 0.0)
        {
            angle_rad = vec1.AngleTo(vec2);
        }
        else
        {
            angle_rad = vec1.AngleTo(vec2.Negate());
        }

        if (angle_rad <= tolerance_rad)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Uses azcf(0.001) as the tolerance in radians.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool AreParallel(XYZ vec1, XYZ vec2)
    {
        var returnValue = AreParallel(vec1, vec2, azcf(0.001));
        return returnValue;
    }

    /// <summary>
    /// Throws ArgumentException for any null argument or a zero-length direction, and clamps a
    /// negative maxDisp_mm to 0, so then only an exact hit passes. dir2 is used only in the
    /// parallel test. The lines count as collinear when origin2 lies within maxDisp_mm of the
    /// unbound line through origin1 along dir1: a projected point 0.3 away passes with maxDisp_mm
    /// 0.5 and fails with 0.2.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool AreCollinear(XYZ origin1_mm, XYZ dir1, XYZ origin2_mm, XYZ dir2, double maxDisp_mm)
    {
        XYZ projPt_mm = null;
        if (origin1_mm is null || dir1 is null || origin2_mm is null || dir2 is null || dir1.IsZeroLength() || dir2.IsZeroLength())
        {
            throw new ArgumentException("areCollinear / invalid parameters");
        }

        if (maxDisp_mm < 0.0)
        {
            maxDisp_mm = 0.0;
        }

        // Directions that are not parallel return false before any projection is made.
        if (!AreParallel(dir1, dir2))
        {
            return false;
        }

        projPt_mm = ProjectPointOnLine(origin2_mm, origin1_mm, dir1, true);

        if (projPt_mm is null)
        {
            return false;
        }

        var displacement_mm = projPt_mm.DistanceTo(origin2_mm);
        if (displacement_mm > maxDisp_mm)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Throws on a null origin or a direction that fails azch. Each line starts at its own origin
    /// and runs forward along its normalized direction, so a crossing behind either origin or past
    /// the segment end is not found. Any result other than a single Overlap point returns null.
    /// </summary>
    internal static XYZ GetLineIntersection(XYZ origin1_mm, XYZ dir1, XYZ origin2_mm, XYZ dir2)
    {
        double maxLen_mm;
        Curve line1, line2;
        IntersectionResultArray results = null;
        if (origin1_mm is null)
        {
            throw new ArgumentException("origin1_mm is null");
        }

        if (!azch(dir1))
        {
            throw new ArgumentException("dir1 is null or invalid");
        }

        if (origin2_mm is null)
        {
            throw new ArgumentException("origin2_mm is null");
        }

        if (!azch(dir2))
        {
            throw new ArgumentException("dir2 is null or invalid");
        }

        dir1 = dir1.Normalize();
        dir2 = dir2.Normalize();
        // The segment length is the distance between the origins but at least 10: origins 3 apart
        // give segments of length 10, and origins 40 apart give segments of length 40.
        maxLen_mm = origin1_mm.DistanceTo(origin2_mm);

        line1 = null;
        line2 = null;

        try
        {
            line1 = Line.CreateBound(azce(origin1_mm), azce(origin1_mm + dir1 * Math.Max(maxLen_mm, 10.0)));
            line2 = Line.CreateBound(azce(origin2_mm), azce(origin2_mm + dir2 * Math.Max(maxLen_mm, 10.0)));
        }
        catch (Autodesk.Revit.Exceptions.ArgumentsInconsistentException)
        {
            return null;
        }

        if (line1 is null || line2 is null)
        {
            return null;
        }

        results = null;
        var result = line1.Intersect(line2, out results);
        if (result != SetComparisonResult.Overlap)
        {
            return null;
        }

        if (results is null)
        {
            return null;
        }

        // More than one intersection, or none, is treated as having no single crossing point.
        if (results.Size != 1)
        {
            return null;
        }

        IntersectionResult res;

        res = results[0];
        if (res is null)
        {
            return null;
        }

        var intPoint = azcd(res.XYZPoint);

        return intPoint;
    }

    /// <summary>
    /// Throws on a null line or point. Line.Project returns the nearest point on the line, and for
    /// a bound line that point stays on the segment.
    /// </summary>
    internal static XYZ ProjectPointOnLine(Line line_ft, XYZ pt_ft)
    {
        if (line_ft is null)
        {
            throw new ArgumentException("line_ft is null");
        }

        if (pt_ft is null)
        {
            throw new ArgumentException("pt_ft is null");
        }

        var intRes = line_ft.Project(pt_ft);
        if (intRes is null || intRes.XYZPoint is null)
        {
            return null;
        }
        else
        {
            return intRes.XYZPoint;
        }
    }

    /// <summary>
    /// Throws on any null argument. When unbound is true, lineDir_mm is passed to CreateUnbound as
    /// given. Otherwise the segment runs from azce(origin) to azce(origin) + azce(dir), so the
    /// projection is limited to one direction length from the origin.
    /// </summary>
    internal static XYZ ProjectPointOnLine(XYZ pt_mm, XYZ lineOrigin_mm, XYZ lineDir_mm, [MarshalAs(UnmanagedType.U1)] bool unbound)
    {
        Line line;
        line = null;
        if (pt_mm is null)
        {
            throw new ArgumentException("pt_mm is null");
        }

        if (lineOrigin_mm is null)
        {
            throw new ArgumentException("lineOrigin_mm is null");
        }

        if (lineDir_mm is null)
        {
            throw new ArgumentException("lineDir_mm is null");
        }

        if (unbound)
        {
            line = Line.CreateUnbound(azce(lineOrigin_mm), lineDir_mm);
        }
        else
        {
            line = Line.CreateBound(azce(lineOrigin_mm), azce(lineOrigin_mm) + azce(lineDir_mm));
        }

        if (line is null)
        {
            return null;
        }

        var returnValue = ProjectPointOnLine(line, azce(pt_mm));

        return azcd(returnValue);
    }

    /// <summary>
    /// Averages each coordinate: (0,0,0) and (2,4,-6) give (1,2,-3).
    /// </summary>
    internal static XYZ GetMidPoint(XYZ point1, XYZ point2)
    {
        if (point1 is null)
        {
            throw new ArgumentException("point1 is null");
        }

        if (point2 is null)
        {
            throw new ArgumentException("point2 is null");
        }

        var midPoint = new XYZ((point1.X + point2.X) / 2.0, (point1.Y + point2.Y) / 2.0, (point1.Z + point2.Z) / 2.0);
        return midPoint;
    }

    /// <summary>
    /// Joins entries as "category/id" separated by ", " and writes null entries as "null", e.g.
    /// "c/10, null, c/20". The builder is created only on the first entry, so a null or empty
    /// sequence returns "".
    /// </summary>
    internal static string ToIdString(IEnumerable<CRevElement> elems)
    {
        StringBuilder sb = null;
        if (elems is null)
        {
            return "";
        }

        sb = null;
        foreach (CRevElement e in elems)
        {
            if (sb is null)
            {
                sb = new StringBuilder();
            }

            // Every append adds at least one character, so a non-zero length means an earlier
            // entry exists and a separator is needed.
            if (sb.Length > 0)
            {
                sb.Append(", ");
            }

            if (e is null)
            {
                sb.Append("null");
            }
            else
            {
                sb.AppendFormat("{0}/{1}", e.category64, e.Id64);
            }
        }

        if (sb is null)
        {
            return "";
        }
        else
        {
            return sb.ToString();
        }
    }

    /// <summary>
    /// Same joining rule for plain numbers: [3, 7] gives "3, 7", and null or empty gives "".
    /// </summary>
    internal static string ToIdString(IEnumerable<long> values)
    {
        StringBuilder sb = null;
        if (values is null)
        {
            return "";
        }

        sb = null;
        foreach (long v in values)
        {
            if (sb is null)
            {
                sb = new StringBuilder();
            }

            if (sb.Length > 0)
            {
                sb.Append(", ");
            }

            sb.Append(v);
        }

        if (sb is null)
        {
            return "";
        }
        else
        {
            return sb.ToString();
        }
    }

    /// <summary>
    /// The int is cast to uint, so in the default unchecked context -1 reaches bbsr as 4294967295.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool SetIntValue(char* name, int value)
    {
        var returnValue = bbsr(name, (uint)value);
        return returnValue;
    }

    /// <summary>
    /// Writes each pair as "(owner/id, owner/id)" and a missing connector as "null", e.g. "(5/1,
    /// 6/0), (6/1, null)". A null or empty path returns "".
    /// </summary>
    internal static string PathToString(IList<Tuple<CRevConnector, CRevConnector>> path)
    {
        StringBuilder sb = null;
        CRevConnector c2;
        CRevConnector c1;
        string returnValue;
        if (path is null)
        {
            returnValue = "";
        }
        else if (path.Count <= 0)
        {
            returnValue = "";
        }
        else
        {
            sb = new StringBuilder();
            foreach (var pair in path)
            {
                if (sb.Length > 0)
                {
                    sb.Append(", ");
                }

                c1 = pair.Item1;
                c2 = pair.Item2;

                sb.Append("(");
                if (c1 != null)
                {
                    sb.Append(c1.ownerId64.ToString());
                    sb.Append("/");
                    sb.Append(c1.id.ToString());
                }
                else
                {
                    sb.Append("null");
                }

                sb.Append(", ");
                if (c2 != null)
                {
                    sb.Append(c2.ownerId64.ToString());
                    sb.Append("/");
                    sb.Append(c2.id.ToString());
                }
                else
                {
                    sb.Append("null");
                }

                sb.Append(")");
            }

            returnValue = sb.ToString();
        }

        return returnValue;
    }

    /// <summary>
    /// Stops at the first connector in the electrical domain; an element with no connectors returns
    /// false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HasElectricalConnector(CRevDetailedElement revElem)
    {
        foreach (CRevConnector con in revElem.connectors)
        {
            if (con.connector.Domain == Domain.DomainElectrical)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True only when the element has an electrical connector and its BelviLixPanelId parameter can
    /// be read as a non-empty string; a missing parameter gives false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsConnectedToPanel(CRevDetailedElement revElem)
    {
        string value = default;
        var returnValue = default(bool);
        if (!HasElectricalConnector(revElem))
        {
            returnValue = false;
        }
        else
        {
            value = "";
            if (!revElem.Parameters.tryGetValue<string>(CSharedParamId.BelviLixPanelId, ref value))
            {
                returnValue = false;
            }
            else
            {
                return !string.IsNullOrEmpty(value);
            }
        }

        return returnValue;
    }

    internal static unsafe void SetGeneralData(CIfcImporterRvt* importer, IfcRoomImporter.CIfcGeneralData* generalData)
    {
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AddStorey(CIfcImporterRvt* importer, IfcRoomImporter.CIfcStoreyData* storeyData)
    {
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AddZone(CIfcImporterRvt* importer, IfcRoomImporter.CIfcZoneData* zoneData)
    {
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AddStructure(CIfcImporterRvt* importer, IfcRoomImporter.CIfcStructureData* structureData)
    {
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AddSubstructure(CIfcImporterRvt* importer, IfcRoomImporter.CIfcSubstructureData* substructureData)
    {
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AddSpace(CIfcImporterRvt* importer, sbyte* storeyGuid, IfcRoomImporter.CIfcSpaceData* spaceData)
    {
        return true;
    }

    /// <summary>
    /// Writes the X axis as the main direction and the Z axis as the normal through bbxw; the
    /// exporter argument is not read.
    /// </summary>
    internal static unsafe void GetSpaceDirections(CIfcExporterSpaceObjectRvt* exporter, CGmVector* mainDir, CGmVector* normal)
    {
        bbxw(mainDir, 1.0, 0.0, 0.0);
        bbxw(normal, 0.0, 0.0, 1.0);
    }

    /// <summary>
    /// Writes the same fixed X axis and Z axis for zones as for spaces.
    /// </summary>
    internal static unsafe void GetZoneDirections(CIfcExporterZoneObjectRvt* exporter, CGmVector* mainDir, CGmVector* normal)
    {
        bbxw(mainDir, 1.0, 0.0, 0.0);
        bbxw(normal, 0.0, 0.0, 1.0);
    }

    internal static unsafe XYZ GetZonePosition(CIfcExporterZoneObjectRvt* exporter, [MarshalAs(UnmanagedType.U1)] bool truePosition)
    {
        return XYZ.Zero;
    }

    internal static unsafe double GetZoneAngle(CIfcExporterZoneObjectRvt* exporter)
    {
        return 0.0;
    }

    /// <summary>
    /// Returns false for a null or empty path, or when the parent directory does not exist. A bare
    /// file name has an empty directory part, for which Directory.Exists is false, so "a.txt" gives
    /// false even if it is in the current directory.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool FileExists(string filePathName)
    {
        bool returnValue = default;
        if (string.IsNullOrEmpty(filePathName))
        {
            returnValue = false;
        }
        else if (!Directory.Exists(Path.GetDirectoryName(filePathName)))
        {
            returnValue = false;
        }
        else
        {
            returnValue = File.Exists(filePathName);
        }

        return returnValue;
    }

    /// <summary>
    /// Returns null for a null list or when no name matches. Names are compared with case-sensitive
    /// ordinal equality, and the first match wins when names repeat.
    /// </summary>
    internal static WorksetId FindWorksetId(IList<WorksetPreview> worksetPreviews, string name)
    {
        if (worksetPreviews is null)
        {
            return null;
        }

        foreach (var current in worksetPreviews)
        {
            if (current.Name.Equals(name))
            {
                return current.Id;
            }
        }

        return null;
    }
}
