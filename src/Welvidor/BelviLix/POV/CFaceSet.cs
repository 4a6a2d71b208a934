/*
 * Reduces a list of parallel planar faces to the two that lie farthest apart along their shared
 * normal. From that pair it derives an origin in millimetres, a unit direction and a distance. The
 * constructor runs init, which copies the list and rejects it unless it holds at least two
 * non-null faces with equal normals. findOutermostFaces then compares every pair by projecting one
 * face's origin onto the other's plane. If any step fails, the fields keep their constructor
 * defaults, so callers must check isValid before reading the properties.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.POV
{
  internal class CFaceSet
  {
    /// <summary>
    /// Private copy of the caller's list, so later edits to the caller's list do not reach this
    /// object.
    /// </summary>
    protected List<PlanarFace> m_faces;

    /// <summary>
    /// The pair with the greatest separation; m_face1 is the one with the lower index in the input
    /// list.
    /// </summary>
    protected PlanarFace m_face1;
    protected PlanarFace m_face2;
    /// <summary>
    /// Origin of m_face1, converted from feet with CUtils.XYZ_ft2mm.
    /// </summary>
    protected XYZ m_origin_mm;
    /// <summary>
    /// Unit vector from m_face1's origin toward its foot point on m_face2's plane.
    /// </summary>
    protected XYZ m_direction;
    /// <summary>
    /// Perpendicular gap between the planes of m_face1 and m_face2, converted to millimetres.
    /// </summary>
    protected double m_distance_mm;

    // Create face set. Faces must have their normals toward insertion direction.
    // Operations for one face are done for the other face also.
    public CFaceSet(List<PlanarFace> faces)
    {
      m_faces = null;
      m_face1 = null;
      m_face2 = null;
      m_origin_mm = null;
      m_direction = null;
      m_distance_mm = 0.0;
      init(faces);
    }

    /// <summary>
    /// True only when init ran to its end: both faces were found, the direction is non-zero and the
    /// distance is positive.
    /// </summary>
    public bool isValid()
    {
      if (m_face1 == null)
      {
        GC.KeepAlive(this);
        return false;
      }
      if (m_face2 == null)
      {
        GC.KeepAlive(this);
        return false;
      }
      if (m_origin_mm == null)
      {
        return false;
      }
      if (m_direction == null)
      {
        return false;
      }
      if (m_direction.IsZeroLength())
      {
        GC.KeepAlive(this);
        return false;
      }
      // Double.Epsilon is the smallest positive double, so this rejects only a zero or negative
      // distance, such as two coplanar faces, and not merely small ones.
      if (m_distance_mm < Double.Epsilon)
      {
        return false;
      }
      return true;
    }

    public PlanarFace face1
    {
      get
      {
        PlanarFace returnValue = m_face1;
        return returnValue;
      }
    }

    public PlanarFace face2
    {
      get
      {
        PlanarFace returnValue = m_face2;
        return returnValue;
      }
    }

    public XYZ origin_mm
    {
      get
      {
        XYZ returnValue = m_origin_mm;
        return returnValue;
      }
    }

    public XYZ direction
    {
      get
      {
        XYZ returnValue = m_direction;
        return returnValue;
      }
    }

    public double distance_mm
    {
      get
      {
        double returnValue = m_distance_mm;
        return returnValue;
      }
    }

    protected void init(List<PlanarFace> faces)
    {
      XYZ origin2Face2 = null;

      m_faces = new List<PlanarFace>();
      m_faces.AddRange(faces);

      // Each early return leaves the later fields null or zero, which isValid then reports as
      // invalid.
      if (!checkFaces(m_faces))
      {
        GC.KeepAlive(this);
        return;
      }

      if (!findOutermostFaces(m_faces, ref m_face1, ref m_face2))
      {
        GC.KeepAlive(this);
        return;
      }
      if (m_face1 == null || m_face2 == null)
      {
        GC.KeepAlive(this);
        return;
      }

      // Construct values for POV file.
      m_origin_mm = CUtils.XYZ_ft2mm(m_face1.Origin);

      // Used with CPovFamily::SymbolType::TOP_BOTTOM.
      origin2Face2 = CRevGeomUtils.projectOnto(Plane.CreateByNormalAndOrigin(m_face2.FaceNormal, m_face2.Origin), m_face1.Origin);
      // The projection of face1's origin onto face2's plane is the foot of the perpendicular. For
      // example, face1's origin at z=0 and face2's plane at z=0.5 ft give a point at z=0.5, a
      // direction of (0,0,1) and a distance of 0.5 ft before conversion.
      if (origin2Face2 == null)
      {
        GC.KeepAlive(this);
        return;
      }
      m_direction = (origin2Face2 - m_face1.Origin).Normalize();
      m_distance_mm = CUtils.length_ft2mm(m_face1.Origin.DistanceTo(origin2Face2));
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Requires at least two faces, none of them null, with every normal equal to the first one as
    /// judged by CRevGeomUtils.isEqual, so all faces are parallel and point the same way.
    /// </summary>
    protected static bool checkFaces(List<PlanarFace> faces)
    {
      if (faces == null)
      {
        return false;
      }
      if (faces.Count <= 1)
      {
        return false;
      }
      foreach (PlanarFace face in faces)
      {
        if (face == null)
        {
          return false;
        }
      }

      PlanarFace face1 = faces[0];
      for (int i = 1; i < faces.Count; i++)
      {
        if (!CRevGeomUtils.isEqual(face1.FaceNormal, faces[i].FaceNormal))
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Tests each unordered pair (i&lt;j) once. For faces at heights 0, 1 and 3 ft along the
    /// normal, the pairs give 1, 3 and 2, so faces 0 and 2 win. Only a strictly larger distance
    /// replaces the best, so ties keep the earliest pair. If every distance is zero, both indices
    /// stay 0 and both outputs are the same face.
    /// </summary>
    protected static bool findOutermostFaces(List<PlanarFace> faces, ref PlanarFace face1, ref PlanarFace face2)
    {
      PlanarFace face1I = null;
      PlanarFace face1J = null;
      XYZ origin2Face1J = null;
      double length_mm;

      face1 = null;
      face2 = null;

      int iMaxI = 0;
      int iMaxJ = 0;
      double maxLength_mm = 0.0;

      for (int i = 0; i < faces.Count - 1; i++)
      {
        face1I = faces[i];
        for (int j = i + 1; j < faces.Count; j++)
        {
          face1J = faces[j];
          origin2Face1J = CRevGeomUtils.projectOnto(Plane.CreateByNormalAndOrigin(face1J.FaceNormal, face1J.Origin), face1I.Origin);
          if (origin2Face1J == null)
          {
            // One failed projection aborts the whole search and leaves both outputs null.
            return false;
          }
          length_mm = CUtils.length_ft2mm(face1I.Origin.DistanceTo(origin2Face1J));
          if (length_mm > maxLength_mm)
          {
            iMaxI = i;
            iMaxJ = j;
            maxLength_mm = length_mm;
          }
        }
      }

      face1 = faces[iMaxI];
      face2 = faces[iMaxJ];

      if (face1 == null || face2 == null)
      {
        return false;
      }
      return true;
    }
  }  // class CFaceSet
}  // namespace Welvidor.BelviLix.POV
