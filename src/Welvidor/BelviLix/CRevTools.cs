/*
 * Small internal value holders with no behaviour beyond XYZ arithmetic. CPosition keeps a
 * location, direction and normal and derives unit axes from them. CConfigCache gives all its
 * subclasses one shared static dictionary. CTagInfo records a tag's element, view and type ids,
 * leader flag, mode, orientation and displacement. CHostFaceInfo pairs a face reference and planar
 * face with an offset. Fields are set through constructors or properties without cross-checks
 * between them.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Electrical;

namespace Welvidor.BelviLix
{
  internal partial class CPosition
  {
    protected XYZ m_loc;
    protected XYZ m_dir;
    protected XYZ m_normal;

    /// <summary>
    /// Stores the arguments as given, nulls included, unlike the setters, which replace null with a
    /// zero vector.
    /// </summary>
    public CPosition(XYZ loc, XYZ dir, XYZ normal)
    {
      this.m_loc = loc;
      this.m_dir = dir;
      this.m_normal = normal;
    }

    public CPosition()
    {
      this.m_loc = null;
      this.m_dir = null;
      this.m_normal = null;
    }

    /// <summary>
    /// True once the location, the direction and the normal are all set.
    /// </summary>
    public bool isValid()
    {
      // Because the setters never store null, this becomes true once all three are assigned
      // through the properties, even if they are zero vectors.
      return m_loc != null && m_dir != null && m_normal != null;
    }

    public XYZ location
    {
      get
      {
        XYZ loc;
        loc = m_loc;
        return loc;
      }
      set
      {
        XYZ loc;
        if (value != null)
        {
          loc = value;
        }
        else
        {
          // A null value becomes the zero vector (0,0,0) rather than being stored as null.
          loc = new XYZ();
        }
        m_loc = loc;
      }
    }

    public XYZ direction
    {
      get
      {
        XYZ dir;
        dir = m_dir;
        return dir;
      }
      set
      {
        XYZ dir;
        if (value != null)
        {
          dir = value;
        }
        else
        {
          dir = new XYZ();
        }
        m_dir = dir;
      }
    }

    public XYZ normal
    {
      get
      {
        XYZ normal;
        normal = m_normal;
        return normal;
      }
      set
      {
        XYZ normal;
        if (value != null)
        {
          normal = value;
        }
        else
        {
          normal = new XYZ();
        }
        m_normal = normal;
      }
    }

    public XYZ X
    {
      get
      {
        XYZ returnValue;
        XYZ result;
        result = direction.Normalize();
        GC.KeepAlive(this);
        returnValue = result;

        return returnValue;
      }

    }

    /// <summary>
    /// Equals normal cross direction, normalized. Example: direction (1,0,0) and normal (0,0,1)
    /// give (0,1,0), so X, Y and Z form a right-handed frame. If direction and normal are not
    /// perpendicular, Y is still perpendicular to both, but X and Z are not orthogonal.
    /// </summary>
    public XYZ Y
    {
      get
      {
        XYZ returnValue;
        XYZ result;
        result = direction.CrossProduct(normal).Negate().Normalize();
        GC.KeepAlive(this);
        returnValue = result;
        return returnValue;
      }
    }

    public XYZ Z
    {
      get
      {
        XYZ returnValue;
        XYZ result;
        // The normal is only normalized, not made orthogonal to direction.
        result = normal.Normalize();
        GC.KeepAlive(this);
        returnValue = result;
        return returnValue;
      }
    }
  }

  /// <summary>
  /// The dictionary is static on the abstract base, so every subclass and instance shares one map
  /// keyed by string; the static constructor creates it once before first use.
  /// </summary>
  internal abstract class CConfigCache
  {
    protected static Dictionary<string, object> sm_values;

    static CConfigCache()
    {
      CConfigCache.sm_values = new Dictionary<string, object>();
    }
  }

  internal class CTagInfo
  {
    protected long m_elemId;
    protected long m_viewId;
    protected long m_typeId;
    protected bool m_hasLeader;
    protected TagMode m_mode;
    protected TagOrientation m_orientation;
    protected XYZ m_displacement_mm;

    public CTagInfo(long elemId, long viewId, long typeId, bool hasLeader, TagMode mode, TagOrientation orientation, XYZ displacement_mm)
    {
      this.m_elemId = elemId;
      this.m_viewId = viewId;
      this.m_typeId = typeId;
      this.m_hasLeader = hasLeader;
      this.m_mode = mode;
      this.m_orientation = orientation;
      this.m_displacement_mm = displacement_mm;
    }

    public long elemId
    {
      get
      {
        long elemId;
        elemId = m_elemId;
        return elemId;
      }
      set
      {
        m_elemId = value;
      }
    }

    public long viewId
    {
      get
      {
        long viewId;
        viewId = m_viewId;
        return viewId;
      }
      set
      {
        m_viewId = value;
      }
    }

    public long typeId
    {
      get
      {
        long typeId;
        typeId = m_typeId;
        return typeId;
      }
      set
      {
        m_typeId = value;
      }
    }

    public bool hasLeader
    {
      get
      {
        bool hasLeader;
        hasLeader = m_hasLeader;
        return hasLeader;
      }
      set
      {
        m_hasLeader = value;
      }
    }

    public TagMode mode
    {
      set
      {
        m_mode = value;
      }
    }

    public TagOrientation orientation
    {
      set
      {
        m_orientation = value;
      }
    }

    public XYZ displacement_mm
    {
      get
      {
        XYZ displacement_mm;
        displacement_mm = m_displacement_mm;
        return displacement_mm;
      }
      set
      {
        m_displacement_mm = value;
      }
    }

    /// <summary>
    /// Only the displacement is checked; ids, leader flag, mode and orientation are not, so a tag
    /// built with a null displacement is invalid whatever else it holds.
    /// </summary>
    public bool isValid()
    {
      bool returnValue;
      if (m_displacement_mm == null)
      {
        returnValue = false;
      }
      else
      {
        returnValue = true;
      }
      return returnValue;
    }
  }

  internal partial class CHostFaceInfo
  {
    protected Reference m_faceRef;
    protected PlanarFace m_face;
    protected double m_offset_mm;

    public CHostFaceInfo(Reference faceRef, PlanarFace face, double offset_mm)
    {
      this.m_faceRef = faceRef;
      this.m_face = face;
      this.m_offset_mm = offset_mm;
    }

    /// <summary>
    /// Leaves the reference and face null and the offset zero; nothing here checks that they are
    /// set later.
    /// </summary>
    public CHostFaceInfo()
    {
      this.m_faceRef = null;
      this.m_face = null;
      this.m_offset_mm = 0.0;
    }

    public Reference faceRef
    {
      get
      {
        Reference faceRef;
        faceRef = this.m_faceRef;
        return faceRef;
      }
      set
      {
        this.m_faceRef = value;
      }
    }

    public PlanarFace face
    {
      get
      {
        PlanarFace face;
        face = this.m_face;
        return face;
      }
      set
      {
        this.m_face = value;
      }
    }

    public double offset_mm
    {
      get
      {
        double offset_mm;
        offset_mm = this.m_offset_mm;
        return offset_mm;
      }
      set
      {
        this.m_offset_mm = value;
      }
    }
  }
}
