/*
 * A structural element that carries its related void elements and builds its faces from its solids
 * instead of from the geometry wrapper. Faces therefore come from geometry through solids, while
 * getGeometryFaces still returns the wrapper's own faces.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.POV.Elements
{
  internal class CStructuralElement : CElement
  {
    protected List<CVoidElement> m_voids;

    // Is element curved.
    protected ValueType m_isCurved;

    public CStructuralElement(CRevElement elem, CDocument doc, List<CVoidElement> voids) : base(elem, doc)
    {
      // The list is stored as given, and the voids property returns that same object.
      m_voids = voids;
      m_isCurved = null;
    }

    public List<CVoidElement> voids
    {
      get
      {
        List<CVoidElement> returnValue = m_voids;
        return returnValue;
      }
    }

    // Collects the element solids into one face collection.
    protected override List<Face> getFaces()
    {
      List<Face> returnValue = null;
      List<Face> faces = null;

      // The solids property runs getSolids on first access, so the solids are loaded before their
      // faces are collected.
      if (solids == null)
      {
        return null;
      }

      returnValue = null;
      foreach (Solid solid in solids)
      {
        if (solid == null)
          continue;

        faces = CRevGeomUtils.fetchFacesOf(solid);
        // Null solids and solids without faces are skipped. If no solid yields a face, the result
        // is null, which the base faces property turns into an empty list.
        if (faces == null || faces.Count <= 0)
          continue;
        
        if (returnValue == null)
        {
          returnValue = new List<Face>();
        }
        returnValue.AddRange(faces);
      }
      GC.KeepAlive(this);
      return returnValue;
    }

    /// <summary>
    /// Faces taken straight from the geometry wrapper, bypassing the solid-based getFaces; the
    /// result is not cached.
    /// </summary>
    protected List<Face> getGeometryFaces()
    {
      if (geometry == null)
      {
        return null;
      }
      List<Face> returnValue = geometry.faces;
      GC.KeepAlive(this);
      return returnValue;
    }
  }  // class CStructuralElement
}  // namespace Welvidor.BelviLix.POV.Elements
