/*
 * Base for elements whose geometry is read from their own document and can be moved into another
 * space by that document's transform. Geometry, faces, bounding box and solids are each computed
 * on first access by a virtual get method and cached in a field. The dependencies run from
 * geometry to faces to bounding box, and from geometry to solids. Subclasses override the get
 * methods to change a source, for example building faces from solids. A null result for geometry,
 * bounding box or solids is retried on the next access, while faces stores an empty list instead
 * and so is computed only once.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Geometry;

namespace Welvidor.BelviLix.POV.Elements
{
  // Revit element in separate linked document, which is moved into GUI space.
  internal abstract class CElement
  {
    protected CRevElement m_element;
    protected CDocument m_doc;
    protected CRevElementGeometry m_geometry;

    /// <summary>
    /// Null means the faces have not been computed yet; after the first access this is never null.
    /// </summary>
    protected List<Face> m_faces;
    protected BoundingBox m_boundingBox_ft;
    protected List<Solid> m_solids;     // not used for all types

    public CElement(CRevElement elem, CDocument doc)
    {
      m_element = elem;
      m_doc = doc;
      m_geometry = null;
      m_faces = null;
      m_boundingBox_ft = null;
      m_solids = null;
    }

    public CRevElement element
    {
      get
      {
        CRevElement returnValue = m_element;
        return returnValue;
      }
    }

    // Return the document.
    public CDocument document
    {
      get
      {
        CDocument returnValue = m_doc;
        return returnValue;
      }
    }

    /// <summary>
    /// Returns an empty string, never null, when the wrapper, its Revit element or the element's
    /// UniqueId is missing.
    /// </summary>
    public string uniqueId
    {
      get
      {
        string returnValue;
        string uniqueId = null;
        if (m_element == null || m_element.element == null)
        {
          GC.KeepAlive(this);
          return String.Empty;
        }
        uniqueId = m_element.element.UniqueId;
        if (uniqueId == null)
        {
          GC.KeepAlive(this);
          returnValue = String.Empty;
        }
        else
        {
          returnValue = uniqueId;
        }
        return returnValue;
      }
    }

    // Transform into GUI document space. Generally the same as m_doc.transform.
    public Transform transform
    {
      get
      {
        // Reads m_doc directly, so it requires a non-null document.
        Transform returnValue = m_doc.transform;
        GC.KeepAlive(this);
        return returnValue;
      }
    }

    // Geometry object in linked document.
    public CRevElementGeometry geometry
    {
      get
      {
        if (m_geometry == null)
        {
          m_geometry = getGeometry();
        }
        CRevElementGeometry returnValue = m_geometry;
        return returnValue;
      }
    }

    // Return the element's faces in m_doc document space.
    // These may be either bounding box faces or element geometry faces.
    public List<Face> faces
    {
      get
      {
        if (m_faces == null)
        {
          // An empty list replaces a null result, so getFaces is not called again on later
          // accesses.
          m_faces = getFaces();
          if (m_faces == null)
          {
            m_faces = new List<Face>();
          }
        }
        List<Face> returnValue = m_faces;
        return returnValue;
      }
    }

    // Return the element's bounding box in m_doc document space.
    public BoundingBox boundingBox_ft
    {
      get
      {
        if (m_boundingBox_ft == null)
        {
          m_boundingBox_ft = getBoundingBox_ft();
        }
        BoundingBox returnValue = m_boundingBox_ft;
        return returnValue;
      }
    }

    // Return the element's bounding box in m_doc space.
    public BoundingBox boundingBox_mm
    {
      get
      {
        BoundingBox result = boundingBox_ft;
        if (result == null)
        {
          return null;
        }
        // Converts each corner coordinate separately; the result is rebuilt on every call and not
        // cached.
        BoundingBox returnValue = new BoundingBox(new XYZ(CUtils.length_ft2mm(result.MinX), CUtils.length_ft2mm(result.MinY), CUtils.length_ft2mm(result.MinZ)), new XYZ(CUtils.length_ft2mm(result.MaxX), CUtils.length_ft2mm(result.MaxY), CUtils.length_ft2mm(result.MaxZ)));
        GC.KeepAlive(this);
        return returnValue;
      }
    }

    // Return the element's solids in m_doc document space.
    // These may be from element geometry.
    public List<Solid> solids
    {
      get
      {
        if (m_solids == null)
        {
          m_solids = getSolids();
        }
        List<Solid> returnValue = m_solids;
        return returnValue;
      }
    }

    /// <summary>
    /// Applies the document transform to the geometry wrapper only when one is set, and turns on
    /// checkAllObjects before the wrapper is cached by the geometry property.
    /// </summary>
    protected virtual CRevElementGeometry getGeometry()
    {
      CRevElementGeometry returnValue = null;
      returnValue = null;
      if (m_element != null)
      {
        returnValue = m_element.geometry;
        if (returnValue != null)
        {
          if (m_doc.transform != null)
          {
            returnValue.transform = m_doc.transform;
          }
          returnValue.checkAllObjects = true;
        }
      }
      GC.KeepAlive(this);
      return returnValue;
    }

    /// <summary>
    /// Goes through the geometry property, so the geometry is loaded and cached first.
    /// </summary>
    protected virtual List<Face> getFaces()
    {
      if (geometry != null)
      {
        List<Face> returnValue = geometry.faces;
        GC.KeepAlive(this);
        return returnValue;
      }

      GC.KeepAlive(this);
      return null;
    }

    /// <summary>
    /// Uses the faces property, so faces and geometry load first. With no faces, or no box from
    /// them, it returns null, which boundingBox_ft does not cache.
    /// </summary>
    protected virtual BoundingBox getBoundingBox_ft()
    {
      BoundingBoxXYZ returnValue = null;
      BoundingBox result = null;

      returnValue = null;
      result = null;
      if (this.faces != null && this.faces.Count > 0)
      {
        returnValue = CRevElementGeometry.boundingBoxByFaces(faces, null);
        if (returnValue != null)
        {
          result = new BoundingBox(returnValue);
        }
      }
      GC.KeepAlive(this);
      return result;
    }

    /// <summary>
    /// Reads solids at fine detail with references computed and non-visible objects excluded, and
    /// drops any that CUtils.isNoResult flags. Returns null rather than an empty list when none
    /// remain, so the solids property tries again on its next access.
    /// </summary>
    protected virtual List<Solid> getSolids()
    {
      List<Solid> returnValue = null;
      Options options = null;
      List<Solid> solids = null;

      returnValue = null;
      if (geometry == null)
      {
        return null;
      }
      options = new Options();
      options.ComputeReferences = true;
      options.DetailLevel = ViewDetailLevel.Fine;
      options.IncludeNonVisibleObjects = false;
      solids = geometry.getGeometrySolids(options);
      if (solids == null || solids.Count <= 0)
      {
        GC.KeepAlive(this);
        return null;
      }

      returnValue = null;
      foreach (Solid solid in solids)
      {
        if (!CUtils.isNoResult(solid))
        {
          if (returnValue == null)
          {
            returnValue = new List<Solid>();
          }
          returnValue.Add(solid);
        }
      }
      GC.KeepAlive(this);
      return returnValue;
    }
  }  // class CElement
}  // namespace Welvidor.BelviLix.POV.Elements
