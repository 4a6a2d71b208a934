/*
 * Static helpers for Revit geometry, element names and short text or file values, most of them
 * returning null, false, an empty string or zero for missing input rather than throwing. The
 * geometry helpers build on each other: IsValidSolid guards GetVolume, CutSolid and
 * IsPointInsideSolid, and GetRadius feeds the smallest and largest radius searches. Point
 * containment tests a small cube placed at the point against a solid. The text helpers chain from
 * IndexOfFirstCharNotIn to GetLeadingChars to GetLeadingDigits, and TryParseFixedDecimal uses the
 * same character scan to reject input early. No state is shared between calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Welvidor;
using Welvidor.BelviLix;
using Welvidor.BelviLix.POV;
using Welvidor.RevitAPI;
using Welvidor.RevitAPI.Geometry;
using RVA = Autodesk.Revit.DB;

internal partial class Module1
{
  /// <summary>
  /// Repeatedly takes the group that azmt returns from the faces not yet grouped and removes that
  /// group's members, so later passes only see leftovers. Only groups of two or more faces are
  /// kept. The first null or single-face group ends the search, as does having one face or none
  /// left. Null or empty input gives an empty list, not null.
  /// </summary>
  internal static List<List<RVA.PlanarFace>> GroupPlanarFaces(List<RVA.Face> faces)
  {
    List<List<RVA.PlanarFace>> list;
    List<RVA.Face> remainingFaces = null;
    List<RVA.PlanarFace> group = null;
    list = new List<List<RVA.PlanarFace>>();
    if (faces == null || faces.Count <= 0)
    {
      return list;
    }
    remainingFaces = new List<RVA.Face>();
    remainingFaces.AddRange(faces);
    // A single remaining face cannot form a group of two, so the loop stops once at most one face
    // is left.
    while (remainingFaces.Count > 1)
    {
      group = Module1.azmt(remainingFaces);
      if (group == null || group.Count < 2)
      {
        break;
      }
      list.Add(group);
      // Removing every member shrinks the working list, which lets the loop end and keeps a face
      // from joining two groups.
      List<RVA.PlanarFace>.Enumerator enumerator = group.GetEnumerator();
      while (enumerator.MoveNext())
      {
        RVA.Face face = enumerator.Current;
        remainingFaces.Remove(face);
      }
    }
    return list;
  }

  /// <summary>
  /// Two cylindrical faces are coaxial when their axes are parallel and face2's origin lies on
  /// face1's axis line. That holds when the origins coincide or when the vector between them runs
  /// along the axis.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool AreCoaxial(RVA.CylindricalFace face1, RVA.CylindricalFace face2)
  {
    if (face1 == null || face2 == null)
    {
      return false;
    }
    if (!CRevGeomUtils.areParallel(face1.Axis, face2.Axis))
    {
      return false;
    }
    if (CRevGeomUtils.isAlmostEqualPoint(face1.Origin, face2.Origin))
    {
      return true;
    }
    // With origins (0,0,0) and (0,0,5) and both axes along Z, the difference (0,0,-5) is parallel
    // to the axis, so the faces share an axis line.
    if (CRevGeomUtils.areParallel(face1.Axis, face1.Origin - face2.Origin))
    {
      return true;
    }
    return false;
  }

  /// <summary>
  /// Takes the length of the face's first radius vector as the cylinder radius.
  /// </summary>
  internal static double GetRadius(RVA.CylindricalFace face)
  {
    return face.get_Radius(0).GetLength();
  }

  /// <summary>
  /// Linear scan for the face with the smallest radius. Null entries are skipped, and on equal
  /// radii the first face seen is kept because only a strictly smaller radius replaces it. A null
  /// or empty sequence, or one holding only nulls, gives null.
  /// </summary>
  internal static RVA.CylindricalFace GetSmallestRadiusFace(IEnumerable<RVA.CylindricalFace> faces)
  {
    RVA.CylindricalFace cylindricalFace = null;
    IEnumerator<RVA.CylindricalFace> enumerator = null;
    RVA.CylindricalFace result;
    if (faces == null)
    {
      result = null;
    }
    else
    {
      RVA.CylindricalFace bestFace = null;
      double bestRadius = 0.0;
      enumerator = faces.GetEnumerator();
      try
      {
        while (enumerator.MoveNext())
        {
          cylindricalFace = enumerator.Current;
          if (!(cylindricalFace == null))
          {
            double radius = Module1.GetRadius(cylindricalFace);
            // The first non-null face seeds the best value, so the initial bestRadius of 0.0 never
            // takes part in a comparison.
            if (bestFace == null)
            {
              bestFace = cylindricalFace;
              bestRadius = radius;
            }
            else if (radius < bestRadius)
            {
              bestFace = cylindricalFace;
              bestRadius = radius;
            }
          }
        }
      }
      finally
      {
        if (enumerator != null)
        {
          enumerator.Dispose();
        }
      }
      result = bestFace;
    }
    return result;
  }

  /// <summary>
  /// Mirror of GetSmallestRadiusFace with the comparison reversed. The first face with the largest
  /// radius wins, nulls are skipped, and no faces gives null.
  /// </summary>
  internal static RVA.CylindricalFace GetLargestRadiusFace(IEnumerable<RVA.CylindricalFace> faces)
  {
    RVA.CylindricalFace cylindricalFace = null;
    IEnumerator<RVA.CylindricalFace> enumerator = null;
    RVA.CylindricalFace result;
    if (faces == null)
    {
      result = null;
    }
    else
    {
      RVA.CylindricalFace bestFace = null;
      double bestRadius = 0.0;
      enumerator = faces.GetEnumerator();
      try
      {
        while (enumerator.MoveNext())
        {
          cylindricalFace = enumerator.Current;
          if (!(cylindricalFace == null))
          {
            double radius = Module1.GetRadius(cylindricalFace);
            if (bestFace == null)
            {
              bestFace = cylindricalFace;
              bestRadius = radius;
            }
            else if (radius > bestRadius)
            {
              bestFace = cylindricalFace;
              bestRadius = radius;
            }
          }
        }
      }
      finally
      {
        if (enumerator != null)
        {
          enumerator.Dispose();
        }
      }
      result = bestFace;
    }
    return result;
  }

  /// <summary>
  /// Copies the solid's non-null faces into a new list. The list is created lazily, so a solid with
  /// no faces, or with a null face array, returns null rather than an empty list; callers must
  /// check for null.
  /// </summary>
  internal static List<RVA.Face> GetFaces(RVA.Solid solid)
  {
    List<RVA.Face> list = null;
    IEnumerator enumerator = null;
    RVA.Face face = null;
    RVA.FaceArray faceArray = null;
    List<RVA.Face> result;
    if (solid == null)
    {
      result = null;
    }
    else
    {
      list = null;
      faceArray = solid.Faces;
      if (faceArray != null)
      {
        enumerator = faceArray.GetEnumerator();
        try
        {
          while (enumerator.MoveNext())
          {
            face = (RVA.Face)enumerator.Current;
            if (!(face == null))
            {
              if (list == null)
              {
                list = new List<RVA.Face>();
              }
              list.Add(face);
            }
          }
        }
        finally
        {
          // The non-generic enumerator is disposed only if it implements IDisposable.
          IDisposable disposable = enumerator as IDisposable;
          if (disposable != null)
          {
            disposable.Dispose();
          }
        }
      }
      result = list;
    }
    return result;
  }

  /// <summary>
  /// Tests containment by building an axis-aligned cube with edge length tolerance_ft centred on
  /// the point, then passing the solid and that cube to aznh. An invalid input solid, an invalid
  /// cube or an invalid result gives false instead of an exception. A null point, or a tolerance
  /// not above azly(0.001), throws.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool IsPointInsideSolid(RVA.Solid solid, RVA.XYZ point_ft, double tolerance_ft)
  {
    RVA.Solid boxSolid = null;
    RVA.Solid intersection = null;
    if (Module1.IsValidSolid(solid) == false)
    {
      return false;
    }
    if (point_ft == null)
    {
      throw new ArgumentException("point_ft is null");
    }
    if (tolerance_ft <= Module1.azly(0.001))
    {
      throw new ArgumentException("tolerance_ft is too small");
    }
    // For tolerance_ft = 0.01, halfSize is 0.005. The box then runs from -0.005 to 0.005 on each
    // local axis, and the coordinate system moves it onto point_ft.
    double halfSize = tolerance_ft / 2.0;
    RVA.XYZ mincorner = new RVA.XYZ(-halfSize, -halfSize, -halfSize);
    RVA.XYZ maxcorner = new RVA.XYZ(halfSize, halfSize, halfSize);
    BoundingBox boundingbox = new BoundingBox(mincorner, maxcorner);
    CCoordinateSystem cs = new CCoordinateSystem(point_ft, RVA.XYZ.BasisX, RVA.XYZ.BasisY, RVA.XYZ.BasisZ);
    boxSolid = Module1.aznb(boundingbox, cs);
    if (Module1.IsValidSolid(boxSolid) == false)
    {
      return false;
    }
    intersection = Module1.aznh(solid, boxSolid);
    if (Module1.IsValidSolid(intersection) == false)
    {
      return false;
    }
    // A result larger in volume than the solid it was computed from is treated as not inside.
    if (Module1.GetVolume(intersection) > Module1.GetVolume(solid))
    {
      return false;
    }
    return true;
  }

  /// <summary>
  /// Short-circuits on the first solid that contains the point. A null or empty sequence gives
  /// false, while an invalid point or tolerance still throws from IsPointInsideSolid.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool IsPointInsideAnySolid(IEnumerable<RVA.Solid> solids, RVA.XYZ point_ft, double tolerance_ft)
  {
    IEnumerator<RVA.Solid> enumerator = null;
    RVA.Solid solid = null;
    if (solids == null)
    {
      return false;
    }
    enumerator = solids.GetEnumerator();
    try
    {
      while (enumerator.MoveNext())
      {
        solid = enumerator.Current;
        if (Module1.IsPointInsideSolid(solid, point_ft, tolerance_ft))
        {
          return true;
        }
      }
    }
    finally
    {
      if (enumerator != null)
      {
        enumerator.Dispose();
      }
    }
    return false;
  }

  /// <summary>
  /// A solid counts as usable only when it is non-null and has at least one face. Boolean helpers
  /// can return empty solids, which fail this check.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool IsValidSolid(RVA.Solid solid)
  {
    if (solid == null)
    {
      return false;
    }
    RVA.FaceArray faceArray = solid.Faces;
    if (faceArray == null || faceArray.Size <= 0)
    {
      return false;
    }
    return true;
  }

  /// <summary>
  /// Never throws for a Revit InvalidOperationException and never returns a negative value. Invalid
  /// solids and failing volume reads give 0.0, and a negative reported volume is clamped to 0.0.
  /// </summary>
  internal static double GetVolume(RVA.Solid solid)
  {
    double volume;
    if (Module1.IsValidSolid(solid) == false)
    {
      return 0.0;
    }
    volume = 0.0;
    try
    {
      volume = solid.Volume;
    }
    catch (Autodesk.Revit.Exceptions.InvalidOperationException)
    {
      return 0.0;
    }
    if (volume < 0.0)
    {
      volume = 0.0;
    }
    return volume;
  }

  /// <summary>
  /// Null mask returns the input solid unchanged, and so does an invalid overlap from azng. When
  /// there is an overlap, the result comes from azni on the solid and that overlap. An invalid
  /// remainder gives null, so callers must expect null even for a non-null solid.
  /// </summary>
  internal static RVA.Solid CutSolid(RVA.Solid solid, RVA.Solid mask)
  {
    RVA.Solid overlap = null;
    RVA.Solid result;
    if (solid == null)
    {
      result = null;
    }
    else if (mask == null)
    {
      result = solid;
    }
    else
    {
      overlap = Module1.azng(solid, mask);
      if (Module1.IsValidSolid(overlap) == false)
      {
        result = solid;
      }
      else
      {
        RVA.Solid remainder = Module1.azni(solid, overlap);
        if (Module1.IsValidSolid(remainder) == false)
        {
          result = null;
        }
        else
        {
          result = remainder;
        }
      }
    }
    return result;
  }

  /// <summary>
  /// Planar faces use their stored normal. Cylindrical faces use the direction from the axis to the
  /// given point, found by projecting the point onto the unbounded axis line. Any other face type,
  /// a zero normal, or a point lying on the axis returns null rather than throwing.
  /// </summary>
  internal static RVA.XYZ GetFaceNormal(RVA.Face face, RVA.XYZ point)
  {
    RVA.PlanarFace planarFace = null;
    RVA.XYZ normal = null;
    RVA.CylindricalFace cylindricalFace = null;
    RVA.Line line = null;
    RVA.XYZ projected = null;
    RVA.XYZ direction = null;
    if (face == null)
    {
      throw new ArgumentException("face is null");
    }
    if (point == null)
    {
      throw new ArgumentException("point is null");
    }
    planarFace = (face as RVA.PlanarFace);
    if (planarFace != null)
    {
      normal = planarFace.FaceNormal;
      if (normal == null || normal.IsZeroLength())
      {
        return null;
      }
      return normal.Normalize();
    }
    else
    {
      cylindricalFace = (face as RVA.CylindricalFace);
      if (cylindricalFace != null)
      {
        // An unbound line makes the projection valid for points beyond the face's own extent along
        // the axis.
        line = RVA.Line.CreateUnbound(cylindricalFace.Origin, cylindricalFace.Axis);
        if (line == null)
        {
          return null;
        }
        projected = Module1.ProjectPointOnLine(line, point);
        if (projected == null)
        {
          return null;
        }
        // For an axis along Z through the origin and point (2,0,7), the projection is (0,0,7) and
        // the normal is (1,0,0).
        direction = point - projected;
        if (direction.IsZeroLength())
        {
          return null;
        }
        return direction.Normalize();
      }
      else
      {
        return null;
      }
    }
  }

  /// <summary>
  /// Computes the UV extent of the points through the two ref arguments. Both are set to null first
  /// and stay null when the sequence is null, empty or all null. Null entries are skipped instead
  /// of rejected.
  /// </summary>
  internal static void GetBounds(IEnumerable<RVA.UV> points, ref RVA.UV minPt, ref RVA.UV maxPt)
  {
    RVA.UV uv = null;
    IEnumerator<RVA.UV> enumerator = null;
    uv = null;
    minPt = null;
    maxPt = null;
    double minU = 0.0;
    double minV = 0.0;
    double maxU = 0.0;
    double maxV = 0.0;
    if (points == null)
    {
      return;
    }
    bool found = false;
    enumerator = points.GetEnumerator();
    try
    {
      while (enumerator.MoveNext())
      {
        uv = enumerator.Current;
        if (uv == null)
        {
          continue;
        }
        // The first valid point seeds all four extremes, so the 0.0 defaults never widen the box.
        // For (1,5) and (3,2), the result is min (1,2) and max (3,5).
        if (!found)
        {
          minU = uv.U;
          minV = uv.V;
          maxU = uv.U;
          maxV = uv.V;
          found = true;
        }
        else
        {
          minU = global::System.Math.Min(minU, uv.U);
          minV = global::System.Math.Min(minV, uv.V);
          maxU = global::System.Math.Max(maxU, uv.U);
          maxV = global::System.Math.Max(maxV, uv.V);
        }
      }
    }
    finally
    {
      if (enumerator != null)
      {
        enumerator.Dispose();
      }
    }
    if (!found)
    {
      return;
    }
    minPt = new RVA.UV(minU, minV);
    maxPt = new RVA.UV(maxU, maxV);
  }

  /// <summary>
  /// Unlike the UV overload, this one throws on a null sequence, a null entry or an empty sequence.
  /// Each point is moved into cs through transformTo before being added, so the box is aligned to
  /// cs rather than to model axes. A null cs leaves the points unchanged.
  /// </summary>
  internal static BoundingBox GetBounds(IEnumerable<RVA.XYZ> points, CCoordinateSystem cs)
  {
    RVA.XYZ xyz = null;
    BoundingBox boundingBox = null;
    IEnumerator<RVA.XYZ> enumerator = null;
    xyz = null;
    if (points == null)
    {
      throw new ArgumentException("points is null");
    }
    boundingBox = null;
    enumerator = points.GetEnumerator();
    try
    {
      while (enumerator.MoveNext())
      {
        xyz = enumerator.Current;
        if (xyz == null)
        {
          throw new ArgumentException("Null object in points");
        }
        if (cs != null)
        {
          xyz = cs.transformTo.OfPoint(xyz);
        }
        // The box is created from the first point and grown with later ones, which is why an empty
        // input leaves it null.
        if (boundingBox == null)
        {
          boundingBox = new BoundingBox(xyz);
        }
        else
        {
          boundingBox.Add(xyz);
        }
      }
    }
    finally
    {
      if (enumerator != null)
      {
        enumerator.Dispose();
      }
    }
    if (boundingBox == null)
    {
      throw new ArgumentException("points is empty");
    }
    return boundingBox;
  }

  /// <summary>
  /// Each overload steps one level down the element, instance, symbol and family chain, returning
  /// null at the first missing link.
  /// </summary>
  internal static string GetFamilyName(CRevElement elem)
  {
    if (elem == null)
    {
      return null;
    }
    return Module1.GetFamilyName(elem.famInstance);
  }

  internal static string GetFamilyName(RVA.FamilyInstance inst)
  {
    if (inst == null)
    {
      return null;
    }
    return Module1.GetFamilyName(inst.Symbol);
  }

  internal static string GetFamilyName(RVA.FamilySymbol symbol)
  {
    if (symbol == null)
    {
      return null;
    }
    if (symbol.Family == null)
    {
      return null;
    }
    if (symbol.Family.Name == null)
    {
      return null;
    }
    return symbol.Family.Name;
  }

  /// <summary>
  /// Reads the family name from the element's type, returning null when the element, its type, or
  /// an ElementType cast is missing.
  /// </summary>
  internal static string GetTypeFamilyName(CRevElement elem)
  {
    RVA.Element element = null;
    RVA.ElementType elementType = null;
    if (elem == null)
    {
      return null;
    }
    element = elem.TypeElement;
    if (element == null)
    {
      return null;
    }
    elementType = (element as RVA.ElementType);
    if (elementType == null)
    {
      return null;
    }
    return elementType.FamilyName;
  }

  internal static string GetTypeName(CRevElement elem)
  {
    RVA.Element element = null;
    if (elem == null)
    {
      return null;
    }
    element = elem.TypeElement;
    if (element == null)
    {
      return null;
    }
    return element.Name;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool IsFabricationPart(CRevElement elem)
  {
    // Returns true only when the wrapped Revit element is a FabricationPart.
    return elem.element is RVA.FabricationPart;
  }

  /// <summary>
  /// Returns the fabrication service name, or null when the element is missing or is not a
  /// fabrication part.
  /// </summary>
  internal static string GetFabricationServiceName(CRevElement elem)
  {
    RVA.FabricationPart fabricationPart = null;
    if (elem == null || elem.element == null)
    {
      return null;
    }
    fabricationPart = (elem.element as RVA.FabricationPart);
    if (fabricationPart == null)
    {
      return null;
    }
    return fabricationPart.ServiceName;
  }

  /// <summary>
  /// The same pointer is always equal to itself, so azou is called only for two distinct boxes.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool BoxEquals(Box2D* box, Box2D* other)
  {
    bool result;
    if (other == box)
    {
      result = true;
    }
    else
    {
      result = Module1.azou(box, other);
    }
    return result;
  }

  /// <summary>
  /// Always writes into target and returns it. When box and other are the same pointer, azoo
  /// receives only target and box. Otherwise bisr receives target, box and other.
  /// </summary>
  internal static unsafe Box2D* CombineBoxes(Box2D* box, Box2D* target, Box2D* other)
  {
    Box2D* result;
    if (other == box)
    {
      Module1.azoo(target, box);
      result = target;
    }
    else
    {
      Module1.bisr(target, box, other);
      result = target;
    }
    return result;
  }

  /// <summary>
  /// Same pointer shortcut as the 2D overload, with azpd comparing distinct boxes.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool BoxEquals(Box3D* box, Box3D* other)
  {
    bool result;
    if (other == box)
    {
      result = true;
    }
    else
    {
      result = Module1.azpd(box, other);
    }
    return result;
  }

  /// <summary>
  /// 3D counterpart of the 2D CombineBoxes: azox for the same pointer, biss otherwise, with target
  /// returned in both cases.
  /// </summary>
  internal static unsafe Box3D* CombineBoxes(Box3D* box, Box3D* target, Box3D* other)
  {
    Box3D* result;
    if (other == box)
    {
      Module1.azox(target, box);
      result = target;
    }
    else
    {
      Module1.biss(target, box, other);
      result = target;
    }
    return result;
  }

  /// <summary>
  /// Measures how far one parameter unit moves on the surface in each direction. For U, the chord
  /// from (0,0) to (1,0) is converted to arc length with 2r·asin(chord / 2r). For V, the straight
  /// distance is used directly.
  /// </summary>
  internal static UVUnits GetUVUnits(RVA.CylindricalFace face)
  {
    RVA.XYZ origin = null;
    RVA.XYZ pointU = null;
    RVA.XYZ pointV = null;
    double radius = 0.0;
    UVUnits result;
    if (face == null)
    {
      result = null;
    }
    else
    {
      origin = face.Evaluate(new RVA.UV(0.0, 0.0));
      pointU = face.Evaluate(new RVA.UV(1.0, 0.0));
      pointV = face.Evaluate(new RVA.UV(0.0, 1.0));
      radius = face.get_Radius(0).GetLength();
      // For radius 1 and a chord of 1, asin(0.5) = π/6, so the U unit is 2·1·π/6 ≈ 1.047.
      double height_mm = radius * 2.0 * global::System.Math.Asin(origin.DistanceTo(pointU) / (2.0 * radius));
      double height_mm2 = origin.DistanceTo(pointV);
      result = new UVUnits(height_mm, height_mm2);
    }
    return result;
  }

  /// <summary>
  /// Returns the index of the first character of str that does not appear in chars, or -1 when str
  /// is empty or every character is in chars. Null arguments throw.
  /// </summary>
  internal static int IndexOfFirstCharNotIn(string str, string chars)
  {
    int index = 0;
    if (str == null)
    {
      throw new ArgumentException("str is null");
    }
    if (chars == null)
    {
      throw new ArgumentException("chars is null");
    }
    if (str.Length <= 0)
    {
      return -1;
    }
    for (index = 0; index < str.Length; index++)
    {
      if (chars.IndexOf(str[index]) == -1)
      {
        return index;
      }
    }
    return -1;
  }

  /// <summary>
  /// Returns the longest prefix of str made only of characters from chars. For "12ab" with digits
  /// that is "12", and for "ab" it is an empty string.
  /// </summary>
  internal static string GetLeadingChars(string str, string chars)
  {
    int index = 0;
    if (str == null)
    {
      throw new ArgumentException("str is null");
    }
    if (string.IsNullOrEmpty(chars))
    {
      throw new ArgumentException("chars is null or invalid");
    }
    index = Module1.IndexOfFirstCharNotIn(str, chars);
    // A result of -1 means every character matched, or str was empty, so the whole string is the
    // prefix.
    if (index < 0 || index >= str.Length)
    {
      return str;
    }
    if (index == 0)
    {
      return string.Empty;
    }
    return str.Substring(0, index);
  }

  internal static string GetLeadingDigits(string str)
  {
    return Module1.GetLeadingChars(str, "0123456789");
  }

  /// <summary>
  /// Accepts only strings of digits, signs and exactly one dot with text on both sides, such as
  /// "3.25" or "-3.25". Inputs like "3", "3.", ".5" and "1.2.3" are rejected. On any failure value
  /// is left at 0.0.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool TryParseFixedDecimal(string str, ref double value)
  {
    string fractionPart = null;
    string integerPart = null;
    string[] array = null;
    value = 0.0;
    if (str != null)
    {
      str = str.Trim();
    }
    if (string.IsNullOrEmpty(str))
    {
      return false;
    }
    if (Module1.IndexOfFirstCharNotIn(str, "0123456789+-.") >= 0)
    {
      return false;
    }
    array = str.Split('.');
    if (array == null || array.Length != 2)
    {
      return false;
    }
    integerPart = array[0];
    fractionPart = array[1];
    if (integerPart != null)
    {
      integerPart = integerPart.Trim();
    }
    if (fractionPart != null)
    {
      fractionPart = fractionPart.Trim();
    }
    if (string.IsNullOrEmpty(integerPart))
    {
      return false;
    }
    if (string.IsNullOrEmpty(fractionPart))
    {
      return false;
    }
    long integerValue = 0L;
    long fractionValue = 0L;
    if (!long.TryParse(integerPart, out integerValue))
    {
      return false;
    }
    if (!long.TryParse(fractionPart, out fractionValue))
    {
      return false;
    }
    // The sign is checked on the text as well as the number because "-0.5" parses its integer part
    // as 0. Without the text check it would give +0.5 instead of -0.5.
    if (integerValue >= 0 && !integerPart.StartsWith("-"))
    {
      // The scale uses the fraction's text length, so leading zeros count. For "1.05", the
      // fraction 5 is scaled by 10^-2, giving 1.05.
      value = integerValue + fractionValue * global::System.Math.Pow(10.0, -fractionPart.Length);
    }
    else
    {
      value = integerValue - fractionValue * global::System.Math.Pow(10.0, -fractionPart.Length);
    }
    return true;
  }

  /// <summary>
  /// When normalize is true, replaces the platform's primary separator with the alternate one; on
  /// Windows that turns backslashes into forward slashes. Null and empty paths are returned as
  /// given.
  /// </summary>
  internal static string NormalizeFilePath(string file, [MarshalAs(UnmanagedType.U1)] bool normalize)
  {
    string result;
    string text = null;
    if (string.IsNullOrEmpty(file))
    {
      result = file;
    }
    else if (normalize == false)
    {
      result = file;
    }
    else
    {
      text = file.Replace(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
      result = text;
    }
    return result;
  }

  /// <summary>
  /// Returns the file's length in bytes as decimal text, or an empty string for a null or empty
  /// path or when any exception is thrown reading it, such as for a missing file.
  /// </summary>
  internal static string GetFileSizeText(string file)
  {
    string result;
    string text = null;
    FileInfo fileInfo = null;
    if (string.IsNullOrEmpty(file))
    {
      result = string.Empty;
    }
    else
    {
      text = null;
      try
      {
        fileInfo = new FileInfo(file);
        long length = fileInfo.Length;
        text = length.ToString();
      }
      catch (Exception)
      {
        return string.Empty;
      }
      if (text == null)
      {
        result = string.Empty;
      }
      else
      {
        result = text;
      }
    }
    return result;
  }

  /// <summary>
  /// Returns the stream length as decimal text, or an empty string for a null stream or one that
  /// throws on Length, such as a non-seekable stream.
  /// </summary>
  internal static string GetStreamSizeText(Stream stream)
  {
    string result;
    string text = null;
    if (stream == null)
    {
      result = string.Empty;
    }
    else
    {
      text = null;
      try
      {
        long length = stream.Length;
        text = length.ToString();
      }
      catch (Exception)
      {
        return string.Empty;
      }
      if (text == null)
      {
        result = string.Empty;
      }
      else
      {
        result = text;
      }
    }
    return result;
  }

  /// <summary>
  /// Maps null to an empty string and returns every other value unchanged.
  /// </summary>
  internal static string EmptyIfNull(string str)
  {
    string result;
    if (str == null)
    {
      result = string.Empty;
    }
    else
    {
      result = str;
    }
    return result;
  }
}
