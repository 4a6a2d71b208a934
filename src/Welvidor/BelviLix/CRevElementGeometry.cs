/*
 * Wraps a Revit element, or a ready GeometryElement, and sorts its geometry into five cached lists
 * (faces, curves, solids, meshes, polylines) that the getter methods then filter, convert or
 * measure. Most public getters first call getGeometries, which clears the lists with reset, gets
 * the GeometryElement through getGeometryElement (using geometryOptions when no options are
 * given), picks a transform and passes both to fetchGeometries, so each call replaces what the
 * previous one collected. The static helpers compute axis-aligned bounding boxes from triangulated
 * faces, meshes, tessellated curves or whole element lists, and test a box for emptiness. Sub
 * component solids and faces of family instances are gathered recursively, each brought into the
 * parent's coordinate space.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

using Autodesk.Revit.DB;

using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
    public partial class CRevElementGeometry
    {
        ///<summary>
        ///Constructor, default geometry options.
        ///</summary>
        ///
        public CRevElementGeometry(GeometryElement geomElem, Document doc)
        {
            // This constructor takes geometry that is already built: m_element stays null, so
            // getGeometryElement always returns m_geomElem whatever options are passed, and the
            // symbol-geometry branches stay off because m_isSymbolGeometry is false.
            m_element = null;
            m_document = doc;
            m_isSymbolGeometry = false;
            m_geomElem = geomElem;
            // The transform starts as identity, so geometry is fetched in its own coordinates
            // until a caller sets another.
            transform = Transform.Identity;
            m_computeReferences = false;
            m_checkAllObjects = false;
        }

        ///<summary>
        ///Constructor.
        ///</summary>
        ///<param name="elem">Element</param>
        ///<param name="isSymbolGeometry">True, if geometry of a family symbol is required</param>
        public CRevElementGeometry(Element elem, [MarshalAs(UnmanagedType.U1)] bool isSymbolGeometry)
        {
            // Each instance owns five empty lists here, which getGeometries refills after reset
            // clears them.
            m_faces = new List<Face>();
            m_curves = new List<Curve>();
            m_solids = new List<Solid>();
            m_meshes = new List<Mesh>();
            m_polylines = new List<PolyLine>();
            // With an element and no prebuilt geometry, getGeometryElement asks the element for
            // its geometry on every call; isSymbolGeometry decides whether getGeometries and
            // getGeometryFaces replace the transform property with one derived from the element.
            m_element = elem;
            m_document = elem.Document;
            m_isSymbolGeometry = isSymbolGeometry;
            m_geomElem = null;
            transform = Transform.Identity;
            m_computeReferences = false;
            m_checkAllObjects = false;
        }

        ///<summary>
        ///Element's bounding box.
        ///</summary>
        ///
        public BoundingBoxXYZ boundingBox
        {
            get
            {
               // Faces win over meshes: the mesh path runs only when faces is null or empty, and
               // null is returned when neither source has entries.
               List<Mesh> meshes = null;
               meshes = null;
               List<Face> faces = null;
               // Reading faces calls getGeometryFaces(true) each time, so the geometry is fetched
               // afresh and faces of sub components are included in the box.
               faces = this.faces;
               if (faces != null)
               {
                  if (faces.Count > 0)
                  {
                     BoundingBoxXYZ retVal0 = boundingBoxByFaces(faces);
                     // GC.KeepAlive(this) keeps this wrapper reachable until the result is in
                     // hand; the same call closes most members below.
                     GC.KeepAlive(this);
                     return retVal0;
                  }

               }

               // Reached only when no face was found, so an element made of meshes alone is
               // bounded here.
               meshes = this.meshes;
               if (meshes != null)
               {
                  if (meshes.Count > 0)
                  {
                     BoundingBoxXYZ retVal1 = boundingBoxByMeshes(meshes);
                     GC.KeepAlive(this);
                     return retVal1;
                  }

               }

               GC.KeepAlive(this);
               return null;
            }

        }

        ///<summary>
        ///All faces in the geometry element of meshes. If element's geometry consists of meshes only, 
        ///then the list consists of faces created from the meshes.
        ///</summary>
        ///
        public List<Face> faces
        {
            get
            {
               // Passing true makes getGeometryFaces append the faces of sub components when the
               // element is a family instance.
               List<Face> retVal = getGeometryFaces(true);
               return retVal;
            }

        }

        ///<summary>
        ///Meshes of the element geometry.
        ///</summary>
        ///
        public List<Mesh> meshes
        {
            get
            {
               GeometryElement geom = null;
               Transform extraTransform = null;
               // Null options makes getGeometryElement fall back to geometryOptions, and the plain
               // transform property is passed, without the symbol-geometry adjustments that
               // getGeometries applies.
               geom = getGeometryElement(null);
               extraTransform = transform;
               fetchGeometries(geom, extraTransform);
               // The returned list is m_meshes itself, so a later reset or fetch changes what the
               // caller holds.
               List<Mesh> retVal = m_meshes;
               return retVal;
            }

        }

        ///<summary>
        ///GeometryInstance.
        ///</summary>
        ///
        public GeometryInstance geometryInstance
        {
            get
            {
               System.Collections.Generic.IEnumerator<GeometryObject> en;
               GeometryInstance gi = null;
               gi = null;
               GeometryObject geom = null;
               GeometryElement geomElem = null;
               // Only the top level of the geometry element is scanned; the first GeometryInstance
               // found is returned, and null when there is none at that level.
               geomElem = getGeometryElement(null);
               gi = null;
               // The enumerator is disposed in finally, which also covers the early return from
               // inside the loop.
               en = geomElem.GetEnumerator();
                  try
                  {
                     while (en.MoveNext())
                     {
                        geom = en.Current;
                        gi = geom as GeometryInstance;
                        if (gi != null)
                        {
                           GC.KeepAlive(this);
                           GeometryInstance retVal0 = gi;
                           return retVal0;
                        }

                     }
                  }
                  finally
                  {
                     en.Dispose();
                  }

               GC.KeepAlive(this);
               return null;
            }

        }

        ///<summary>
        ///Geometry options.
        ///</summary>
        ///
        public Options geometryOptions
        {
            get
            {
               View activeView = null;
               Options geometryOptions = null;
               // Only elements of one specific category id consult the active view; other
               // elements, and every element when there is no active view, get Fine detail. For
               // that category a Fine floor or ceiling plan uses the view only when the element's
               // curve is not vertical, any other Fine view always uses it, and coarser views fall
               // back to Fine detail. Exactly one of View or DetailLevel is set on the options.
               geometryOptions = new Options();
               activeView = m_document.ActiveView;
               if (activeView != null && ElementBase.CategoryOf64(m_element) == -2008130L)
               {
                  bool useView = false;
                  if (activeView.HasDetailLevel() && activeView.DetailLevel == ViewDetailLevel.Fine)
                  {
                     if (activeView.ViewType == ViewType.FloorPlan || activeView.ViewType == ViewType.CeilingPlan)
                     {
                        // The CRevCurveElement is disposed by the using block once isVertical has
                        // been read.
                        using (CRevCurveElement curveElement = new CRevCurveElement(m_element))
                        {
                           useView = !curveElement.isVertical();
                        }
                     }
                     else
                     {
                        useView = true;
                     }

                  }

                  if (useView)
                  {
                     // With View set, the fetched geometry follows what the active view shows,
                     // including its detail level.
                     geometryOptions.View = activeView;
                  }
                  else
                  {
                     geometryOptions.DetailLevel = ViewDetailLevel.Fine;
                  }

               }
               else
               {
                  geometryOptions.DetailLevel = ViewDetailLevel.Fine;
               }

               // ComputeReferences is copied from the flag on every read, so setting
               // computeReferences affects only options built afterwards.
               geometryOptions.ComputeReferences = m_computeReferences;
               GC.KeepAlive(this);
               Options retVal = geometryOptions;
               return retVal;
            }

        }

        ///<summary>
        ///True, if element's geometry of element's family symbol.
        ///</summary>
        ///
        public bool isSymbolGeometry
        {
            // MarshalAs U1 makes the bool cross interop boundaries as a single byte; the same
            // attribute appears on the other bool members and parameters.
            [return : MarshalAs(UnmanagedType.U1)]
            get
            {
               bool retVal = m_isSymbolGeometry;
               return retVal;
            }

            [param : MarshalAs(UnmanagedType.U1)]
            set
            {
               // Set this before calling a getter that goes through getGeometries or
               // getGeometryFaces; the flag is read on every call, not cached.
               m_isSymbolGeometry = value;
            }

        }

        ///<summary>
        ///Transform used in creating a geometry object.
        ///</summary>
        ///
        public Transform transform
        {
            get
            {
               Transform retVal = m_transform;
               return retVal;
            }

            set
            {
               // The transform is read when geometry is fetched; changing it does not alter lists
               // already collected.
               m_transform = value;
            }

        }

        ///<summary>
        ///True, if geometry options computeReferences flag is set.
        ///</summary>
        ///
        public bool computeReferences
        {
            [return : MarshalAs(UnmanagedType.U1)]
            get
            {
               bool retVal = m_computeReferences;
               return retVal;
            }

            [param : MarshalAs(UnmanagedType.U1)]
            set
            {
               // Takes effect through geometryOptions, so it matters only when geometry is read
               // from the element, not for a prebuilt GeometryElement.
               m_computeReferences = value;
            }

        }

        ///<summary>
        ///True, if all objects in geometry element have to be checked.
        ///</summary>
        ///
        public bool checkAllObjects
        {
            [return : MarshalAs(UnmanagedType.U1)]
            get
            {
               bool retVal = m_checkAllObjects;
               return retVal;
            }

            [param : MarshalAs(UnmanagedType.U1)]
            set
            {
               m_checkAllObjects = value;
            }

        }

        ///<summary>
        ///Resetter.
        ///</summary>
        ///Clears all lists of geometry objects.
        public void reset()
        {
            // All five lists are cleared together so no getter mixes objects from two fetches;
            // getGeometries calls this before every fetch.
            m_faces.Clear();
            m_curves.Clear();
            m_solids.Clear();
            m_meshes.Clear();
            m_polylines.Clear();
            GC.KeepAlive(this);
        }

        ///<summary>
        ///Creates an enclosing bounding box based on faces entered.
        ///</summary>
        ///<param name="faces">Faces to calculate bounding box from</param>
        ///<param name="transform">Transform of element's location point</param>
        ///<returns>Bounding box enclosing all faces</returns>
        static public BoundingBoxXYZ boundingBoxByFaces(List<Face> faces, Transform transform)
        {
            List<Mesh> fm = null;
            Mesh m;
            m = null;
            fm = null;
            // Each face is triangulated into a mesh and the box is taken over those meshes; null
            // faces and faces whose triangulation returns null are skipped.
            foreach (Face f in faces)
            {
               if (f == null)
               {
                  continue;
               }

               m = f.Triangulate();
               if (m == null)
               {
                  continue;
               }

               // The list is created lazily so that "no usable face" stays distinct: with nothing
               // triangulated the method returns null instead of a zero box.
               if (fm == null)
               {
                  fm = new List<Mesh>();
               }

               fm.Add(m);
            }

            if (fm == null)
            {
               return null;
            }
            else
            {
               // A non-null transform is applied to each triangulated mesh before its vertices are
               // measured.
               return boundingBoxByMeshes(fm, transform);
            }

        }

        ///<summary>
        ///Creates an enclosing bounding box based on faces entered.
        ///</summary>
        ///<param name="faces">Faces to calculate bounding box from</param>
        ///<returns>Bounding box enclosing all faces</returns>
        static public BoundingBoxXYZ boundingBoxByFaces(List<Face> faces)
        {
            BoundingBoxXYZ retVal = boundingBoxByFaces(faces, null);
            return retVal;
        }

        ///<summary>
        ///Creates an enclosing bounding box based on faces and curves entered.
        ///</summary>
        ///<param name="bBox">Bounding box of faces</param>
        ///<param name="curves">Curves to calculate bounding box from</param>
        ///<returns>Bounding box enclosing all faces and curves</returns>
        static public BoundingBoxXYZ boundingBoxByFacesAndCurves(BoundingBoxXYZ bBox, List<Curve> curves)
        {
            double zmax = 0.0;
            double zmin = 0.0;
            double ymax = 0.0;
            double ymin = 0.0;
            double xmax = 0.0;
            double xmin = 0.0;
            XYZ pp = null;
            BoundingBoxXYZ retVal = null;
            IList<XYZ> polylines = null;
            polylines = null;
            pp = null;
            retVal = new BoundingBoxXYZ();
            // doInit records whether min and max hold a real point yet; a given bBox seeds them,
            // otherwise the first tessellated point does. With bBox null and no curve points, the
            // result runs from (0,0,0) to (0,0,0), which isBoundingBoxEmpty reports as empty.
            bool doInit = false;
            if (bBox != null && !doInit)
            {
               xmax = bBox.Max.X;
               xmin = bBox.Min.X;
               ymax = bBox.Max.Y;
               ymin = bBox.Min.Y;
               zmax = bBox.Max.Z;
               zmin = bBox.Min.Z;
               doInit = true;
            }

            // curves must not be null; with an empty list the result is a new box with bBox's
            // extents.
            System.Collections.Generic.List<Curve>.Enumerator __enum3 = curves.GetEnumerator();
            Curve curve = null;
            while (__enum3.MoveNext())
            {
               curve = __enum3.Current;
               // Each curve is bounded by its tessellation points, so an arc is measured through
               // sampled points rather than exact extremes.
               polylines = curve.Tessellate();
               int pi = 0;
               while (pi < polylines.Count)
               {
                  pp = polylines[pi];
                  if (!doInit)
                  {
                     xmax = pp.X;
                     xmin = pp.X;
                     ymax = pp.Y;
                     ymin = pp.Y;
                     zmax = pp.Z;
                     zmin = pp.Z;
                     doInit = true;
                  }

                  // Example: from a box spanning 0 to 1 on X, a point at X = 3 raises xmax to 3
                  // and a point at X = -2 lowers xmin to -2; points inside leave both unchanged.
                  if (pp.X >= xmax)
                  {
                     xmax = pp.X;
                  }

                  if (pp.X < xmin)
                  {
                     xmin = pp.X;
                  }

                  if (pp.Y >= ymax)
                  {
                     ymax = pp.Y;
                  }

                  if (pp.Y < ymin)
                  {
                     ymin = pp.Y;
                  }

                  if (pp.Z >= zmax)
                  {
                     zmax = pp.Z;
                  }

                  if (pp.Z < zmin)
                  {
                     zmin = pp.Z;
                  }

                  pi++;
               }

            }

            retVal.Min = new XYZ(xmin, ymin, zmin);
            retVal.Max = new XYZ(xmax, ymax, zmax);
            BoundingBoxXYZ retVal0 = retVal;
            return retVal0;
        }

        ///<summary>
        ///Creates an enclosing bounding box based on meshes entered.
        ///</summary>
        ///<param name="meshes">Meshes to calculate bounding box from</param>
        ///<param name="transform">Transform applied to the meshes</param>
        ///<returns>Bounding box enclosing all meshes</returns>
        static public BoundingBoxXYZ boundingBoxByMeshes(List<Mesh> meshes, Transform transform)
        {
            double zmax = 0.0;
            double zmin = 0.0;
            double ymax = 0.0;
            double ymin = 0.0;
            double xmax = 0.0;
            double xmin = 0.0;
            XYZ v1, v2, v3;
            Mesh m;
            int ii;
            BoundingBoxXYZ retVal = null;
            m = null;
            v1 = null;
            v3 = null;
            v2 = null;
            // Min and max start at zero and are overwritten by the first accepted vertex, so input
            // with no accepted triangle gives a zero-size box at the origin.
            retVal = new BoundingBoxXYZ();
            bool doInit = false;
            foreach (Mesh mesh in meshes)
            {
               m = mesh;
               // Null meshes are skipped; with a transform, the vertices measured are those of the
               // mesh returned by get_Transformed.
               if (m == null)
               {
                  continue;
               }

               if (transform != null)
               {
                  m = m.get_Transformed(transform);
               }

               for (ii = 0; ii < m.NumTriangles; ii++)
               {
                  // v3 holds vertex 1 and v2 vertex 2; the order does not matter because all three
                  // are compared on every axis.
                  v1 = m.get_Triangle(ii).get_Vertex(0);
                  v3 = m.get_Triangle(ii).get_Vertex(1);
                  v2 = m.get_Triangle(ii).get_Vertex(2);
                  // A triangle with two almost equal vertices is degenerate and skipped; its
                  // vertices count only through other triangles that are accepted.
                  if (v1.IsAlmostEqualTo(v3) || v1.IsAlmostEqualTo(v2) || v3.IsAlmostEqualTo(v2))
                  {
                     continue;
                  }

                  if (!doInit)
                  {
                     xmax = v1.X;
                     xmin = v1.X;
                     ymax = v1.Y;
                     ymin = v1.Y;
                     zmax = v1.Z;
                     zmin = v1.Z;
                     doInit = true;
                  }

                  // Example: after init from v1 at X = 1, vertices at X = 4 and X = 2 leave xmax
                  // at 4 and xmin at 1.
                  if (v1.X >= xmax)
                  {
                     xmax = v1.X;
                  }

                  if (v3.X >= xmax)
                  {
                     xmax = v3.X;
                  }

                  if (v2.X >= xmax)
                  {
                     xmax = v2.X;
                  }

                  if (v1.X < xmin)
                  {
                     xmin = v1.X;
                  }

                  if (v3.X < xmin)
                  {
                     xmin = v3.X;
                  }

                  if (v2.X < xmin)
                  {
                     xmin = v2.X;
                  }

                  if (v1.Y >= ymax)
                  {
                     ymax = v1.Y;
                  }

                  if (v3.Y >= ymax)
                  {
                     ymax = v3.Y;
                  }

                  if (v2.Y >= ymax)
                  {
                     ymax = v2.Y;
                  }

                  if (v1.Y < ymin)
                  {
                     ymin = v1.Y;
                  }

                  if (v3.Y < ymin)
                  {
                     ymin = v3.Y;
                  }

                  if (v2.Y < ymin)
                  {
                     ymin = v2.Y;
                  }

                  if (v1.Z >= zmax)
                  {
                     zmax = v1.Z;
                  }

                  if (v3.Z >= zmax)
                  {
                     zmax = v3.Z;
                  }

                  if (v2.Z >= zmax)
                  {
                     zmax = v2.Z;
                  }

                  if (v1.Z < zmin)
                  {
                     zmin = v1.Z;
                  }

                  if (v3.Z < zmin)
                  {
                     zmin = v3.Z;
                  }

                  if (v2.Z < zmin)
                  {
                     zmin = v2.Z;
                  }

               }

            }

            retVal.Min = new XYZ(xmin, ymin, zmin);
            retVal.Max = new XYZ(xmax, ymax, zmax);
            BoundingBoxXYZ retVal0 = retVal;
            return retVal0;
        }

        ///<summary>
        ///Creates an enclosing bounding box based on meshes entered.
        ///</summary>
        ///<param name="meshes">Meshes to calculate bounding box from</param>
        ///<returns>Bounding box enclosing all meshes</returns>
        static public BoundingBoxXYZ boundingBoxByMeshes(List<Mesh> meshes)
        {
            BoundingBoxXYZ retVal = boundingBoxByMeshes(meshes, null);
            return retVal;
        }

        ///<summary>
        ///True, if bounding box is empty.
        ///</summary>
        ///<param name="bBox">Bounding box to test</param>
        ///<returns>True, if bounding box is empty</returns>
        [return : MarshalAs(UnmanagedType.U1)]
        static public bool isBoundingBoxEmpty(BoundingBoxXYZ bBox)
        {
            bool retVal;

            // A null box counts as empty.
            if (bBox == null)
            {
               retVal = true;
            }
            else
            {
               // A box collapsed to one point is empty, which covers the zero box the bounding
               // helpers return when they found nothing, and so is a box inverted on any axis. A
               // flat box is not: Min (0,0,0) and Max (1,1,0) give false.
               if (bBox.Min.X == bBox.Max.X && bBox.Min.Y == bBox.Max.Y && bBox.Min.Z == bBox.Max.Z)
               {
                  retVal = true;
               }
               else if (bBox.Min.X > bBox.Max.X || bBox.Min.Y > bBox.Max.Y || bBox.Min.Z > bBox.Max.Z)
               {
                  retVal = true;
               }
               else
               {
                  retVal = false;
               }

            }

            return retVal;
        }

        ///<summary>
        ///Creates a bounding box enclosing all elements entered.
        ///</summary>
        ///<param name="elements">Elements to calculate bounding box from</param>
        ///<param name="takeInsulationAccount">True, if insulation of duct, pipe and fabrication parts is included</param>
        ///<returns>Bounding box enclosing all elements, or null</returns>
        static public BoundingBoxXYZ boundingBoxOfElements(List<Element> elements, [MarshalAs(UnmanagedType.U1)] bool takeInsulationAccount)
        {
            XYZ minPoint = null;
            XYZ maxPoint = null;
            List<BoundingBoxXYZ> boxes = null;
            // An empty list returns null; the list itself must not be null.
            if (elements.Count == 0)
            {
               return null;
            }

            // Capacity allows two boxes per element, its own box and an optional insulation box.
            boxes = new List<BoundingBoxXYZ>(elements.Count * 2);
            foreach (Element element in elements)
            {
               // Deleted or otherwise invalid elements are skipped.
               if (!element.IsValidObject)
               {
                  continue;
               }

               // Each element gets a fresh wrapper without symbol geometry, so its box comes from
               // faces, sub components included, or from meshes, under the identity transform.
               CRevElementGeometry elementGeometry = new CRevElementGeometry(element, false);
               BoundingBoxXYZ elementBox = elementGeometry.boundingBox;
               if (elementBox == null)
               {
                  continue;
               }

               boxes.Add(elementBox);
               // Insulation boxes are added only for duct, pipe and fabrication parts with
               // non-zero insulation thickness and obtainable insulation geometry; an element
               // whose own box is null was skipped above, so its insulation is never counted.
               if (takeInsulationAccount)
               {
                  CRevDetailedElement detailedElement = new CRevDetailedElement(element);
                  if (detailedElement.isDuctPart() || detailedElement.isPipePart() || detailedElement.isFabPart())
                  {
                     if (detailedElement.iThickness != 0.0)
                     {
                        CRevElementGeometry insulationGeometry = detailedElement.insulationGeometry();
                        if (insulationGeometry != null)
                        {
                           BoundingBoxXYZ insulationBox = insulationGeometry.boundingBox;
                           if (insulationBox != null)
                           {
                              boxes.Add(insulationBox);
                           }

                        }

                     }

                  }

               }

            }

            // The first box seeds min and max, then every box widens them axis by axis. Example:
            // boxes (0,0,0)-(1,1,1) and (-1,2,0)-(0.5,3,4) give Min (-1,0,0) and Max (1,3,4).
            foreach (BoundingBoxXYZ box in boxes)
            {
               if (minPoint == null || maxPoint == null)
               {
                  minPoint = new XYZ(box.Min.X, box.Min.Y, box.Min.Z);
                  maxPoint = new XYZ(box.Max.X, box.Max.Y, box.Max.Z);
               }

               if (box.Min.X < minPoint.X)
               {
                  minPoint = new XYZ(box.Min.X, minPoint.Y, minPoint.Z);
               }

               if (box.Min.Y < minPoint.Y)
               {
                  minPoint = new XYZ(minPoint.X, box.Min.Y, minPoint.Z);
               }

               if (box.Min.Z < minPoint.Z)
               {
                  minPoint = new XYZ(minPoint.X, minPoint.Y, box.Min.Z);
               }

               if (box.Max.X > maxPoint.X)
               {
                  maxPoint = new XYZ(box.Max.X, maxPoint.Y, maxPoint.Z);
               }

               if (box.Max.Y > maxPoint.Y)
               {
                  maxPoint = new XYZ(maxPoint.X, box.Max.Y, maxPoint.Z);
               }

               if (box.Max.Z > maxPoint.Z)
               {
                  maxPoint = new XYZ(maxPoint.X, maxPoint.Y, box.Max.Z);
               }

            }

            BoundingBoxXYZ retVal = new BoundingBoxXYZ();
            // Null when no element produced a box.
            if (minPoint != null && maxPoint != null)
            {
               retVal.Max = maxPoint;
               retVal.Min = minPoint;
               return retVal;
            }

            return null;
        }

        ///<summary>
        ///Returns element's geometry as curves: face edges, polyline segments and curves.
        ///</summary>
        ///<param name="options">Geometry options used in fetching the geometry object</param>
        ///<returns>List of curves</returns>
        public List<Curve> getGeometryAsCurves(Options options)
        {
            List<Curve> curves = new List<Curve>();
            // getGeometries resets the lists and refills them; when it reports failure an empty
            // list is returned.
            if (!getGeometries(options))
            {
               return curves;
            }

            foreach (Face face in m_faces)
            {
               // Every edge of every edge loop of each face is turned into a curve.
               foreach (EdgeArray edgeLoop in face.EdgeLoops)
               {
                  foreach (Edge edge in edgeLoop)
                  {
                     curves.Add(edge.AsCurve());
                  }

               }

            }

            foreach (PolyLine polyLine in m_polylines)
            {
               // A polyline of N coordinates gives N - 1 segments between consecutive points; with
               // fewer than two coordinates it gives none.
               for (int pi = 0; pi < polyLine.NumberOfCoordinates - 1; pi++)
               {
                  Line line = Line.CreateBound(polyLine.GetCoordinate(pi), polyLine.GetCoordinate(pi + 1));
                  if (line != null)
                  {
                     curves.Add(line);
                  }

               }

            }

            // Output order is face edges, then polyline segments, then the free curves.
            curves.AddRange(m_curves);
            GC.KeepAlive(this);
            return curves;
        }

        ///<summary>
        ///Returns the curves of element's geometry.
        ///</summary>
        ///<param name="options">Geometry options used in fetching the geometry object</param>
        ///<returns>List of curves</returns>
        public List<Curve> getGeometryCurves(Options options)
        {
            List<Curve> curves = new List<Curve>();
            if (!getGeometries(options))
            {
               return curves;
            }

            // Only free curves are returned; face edges and polylines are left out, unlike
            // getGeometryAsCurves.
            curves.AddRange(m_curves);
            GC.KeepAlive(this);
            return curves;
        }

        ///<summary>
        ///Returns the solids of element's geometry.
        ///</summary>
        ///<param name="options">Geometry options used in fetching the geometry object</param>
        ///<param name="extraTransform">Additional transformation</param>
        ///<param name="addSubComponentsSolids">True, if solids of sub components are added</param>
        ///<returns>List of solids</returns>
        public List<Solid> getGeometrySolids(Options options, Transform extraTransform, [MarshalAs(UnmanagedType.U1)] bool addSubComponentsSolids)
        {
            List<Solid> solids = new List<Solid>();
            // extraTransform is combined with the element's transform inside getGeometries.
            if (!getGeometries(options, extraTransform))
            {
               return solids;
            }

            List<Solid> validSolids = new List<Solid>();
            foreach (Solid solid in m_solids)
            {
               // A solid is kept when it has volume, or when it has none but carries a graphics
               // style; solids with neither are dropped.
               if (SolidHelper.GetSolidVolume(solid) != 0.0 || solid.GraphicsStyleId != ElementId.InvalidElementId)
               {
                  validSolids.Add(solid);
               }

            }

            // Sub component solids come before the element's own solids in the result.
            if (addSubComponentsSolids)
            {
               solids.AddRange(getGeometrySubComponentsSolids(options));
            }

            solids.AddRange(validSolids);
            GC.KeepAlive(this);
            return solids;
        }

        ///<summary>
        ///Returns the solids of element's geometry.
        ///</summary>
        ///<param name="options">Geometry options used in fetching the geometry object</param>
        ///<returns>List of solids</returns>
        public List<Solid> getGeometrySolids(Options options)
        {
            List<Solid> retVal = getGeometrySolids(options, null, false);
            return retVal;
        }

        ///<summary>
        ///Returns the solids of the sub components of a family instance.
        ///</summary>
        ///<param name="options">Geometry options used in fetching the geometry object</param>
        ///<returns>List of sub component solids</returns>
        public List<Solid> getGeometrySubComponentsSolids(Options options)
        {
            List<Solid> solids = new List<Solid>();
            // Only family instances have sub components here; other elements give an empty list.
            FamilyInstance familyInstance = m_element as FamilyInstance;
            if (familyInstance == null)
            {
               return solids;
            }

            // A null result from GetSubComponentIds is treated like no sub components.
            ICollection<ElementId> subComponentIds = familyInstance.GetSubComponentIds();
            if (subComponentIds == null)
            {
               GC.KeepAlive(this);
               return solids;
            }

            Document document = m_element.Document;
            foreach (ElementId subComponentId in subComponentIds)
            {
               Element subComponent = document.GetElement(subComponentId);
               if (subComponent == null)
               {
                  continue;
               }

               using (CRevElement revElement = new CRevElement(subComponent))
               {
                  // Only sub components that resolve to a family instance contribute.
                  FamilyInstance subInstance = revElement.famInstance;
                  if (subInstance == null)
                  {
                     continue;
                  }

                  // Parent inverse times sub maps the sub component's coordinates into the
                  // parent's local space. Example: parent translated by (10,0,0) and sub by
                  // (12,0,0) give a translation of (2,0,0).
                  Transform subTransform = familyInstance.GetTransform().Inverse * subInstance.GetTransform();
                  // Nested sub components are collected recursively at every depth, and their
                  // solids are brought into this parent's space with the sub transform.
                  foreach (Solid nestedSolid in revElement.symbolGeometry.getGeometrySubComponentsSolids(options))
                  {
                     solids.Add(SolidUtils.CreateTransformed(nestedSolid, subTransform));
                  }

                  // The sub component's own solids are fetched with subTransform as extra
                  // transform and without recursion, since its nested components were gathered
                  // just above.
                  solids.AddRange(revElement.symbolGeometry.getGeometrySolids(options, subTransform, false));
               }

            }

            GC.KeepAlive(this);
            return solids;
        }

        ///<summary>
        ///Returns the faces of element's geometry.
        ///</summary>
        ///<param name="addSubComponentsFaces">True, if faces of sub components are added</param>
        ///<returns>List of faces</returns>
        public List<Face> getGeometryFaces([MarshalAs(UnmanagedType.U1)] bool addSubComponentsFaces)
        {
            Transform retTrans;
            CRevDetailedElement detailedElement;
            CRevDetailedElement detailedElement1;
            Element host;
            InsulationLiningBase insBase;
            GeometryElement geom = null;
            List<Face> faces = null;
            // Null options makes getGeometryElement use geometryOptions; this method takes no
            // options parameter.
            geom = getGeometryElement(null);
            retTrans = transform;
            // The transform chosen here mirrors getGeometries: for symbol geometry, elements of
            // two specific category ids take the insulation transform of their host, curve
            // elements take their detailed transform, and others keep the transform property.
            if (isSymbolGeometry)
            {
               if (ElementBase.CategoryOf64(m_element) == -2008123L || ElementBase.CategoryOf64(m_element) == -2008122L)
               {
                  // The cast and host lookup expect elements of those categories to be
                  // InsulationLiningBase with a resolvable host.
                  insBase = m_element as InsulationLiningBase;
                  host = m_document.GetElement(insBase.HostElementId);
                  detailedElement1 = CRevElementFactory.instance.createDetailedElement(host);
                  retTrans = detailedElement1.insulationTransform;
               }
               else
               {
                  detailedElement = CRevElementFactory.instance.createDetailedElement(m_element);
                  if (detailedElement.isCurve())
                  {
                     retTrans = detailedElement.transform;
                  }

               }

            }

            // The faces come back from fetchFaces rather than from the cached lists, and no reset
            // happens here.
            faces = fetchFaces(geom, retTrans);
            if (addSubComponentsFaces)
            {
               FamilyInstance familyInstance = m_element as FamilyInstance;
               if (familyInstance != null)
               {
                  faces.AddRange(fetchSubComponentFaces(familyInstance));
               }

            }

            GC.KeepAlive(this);
            return faces;
        }

        ///<summary>
        ///Returns the non-empty meshes of element's geometry.
        ///</summary>
        ///<param name="options">Geometry options used in fetching the geometry object</param>
        ///<returns>List of meshes</returns>
        public List<Mesh> getGeometryMeshes(Options options)
        {
            List<Mesh> result = new List<Mesh>();
            if (!getGeometries(options))
            {
               return result;
            }

            foreach (Mesh mesh in m_meshes)
            {
               // Null meshes and meshes without triangles are dropped.
               if (mesh != null && mesh.NumTriangles > 0)
               {
                  result.Add(mesh);
               }

            }

            GC.KeepAlive(this);
            return result;
        }

        ///<summary>
        ///Returns the points of the polylines and tessellated curves of element's geometry.
        ///</summary>
        ///<param name="options">Geometry options used in fetching the geometry object</param>
        ///<returns>List of points</returns>
        public List<XYZ> getGeometryPoints(Options options)
        {
            List<XYZ> points = new List<XYZ>();
            if (!getGeometries(options))
            {
               return points;
            }

            foreach (PolyLine polyLine in m_polylines)
            {
               // Polyline coordinates are added as they stand, and each curve contributes its
               // tessellation points.
               points.AddRange(polyLine.GetCoordinates());
            }

            foreach (Curve curve in m_curves)
            {
               points.AddRange(curve.Tessellate());
            }

            GC.KeepAlive(this);
            return points;
        }

        /// <summary>
        /// Recursively reports whether a solid with positive volume exists; the flag pointer lets
        /// one flag pass through several scans, and a set flag returns true at once. The scan stops
        /// at the first GeometryInstance it meets and returns the result of searching that
        /// instance's geometry, so later objects at the same level are not examined.
        /// </summary>
        [return : MarshalAs(UnmanagedType.U1)]
        unsafe public static bool hasSolids(GeometryElement geomElem, bool* solidFound)
        {
            System.Collections.Generic.IEnumerator<GeometryObject> en = null;
            GeometryInstance gi;
            Solid solid;
            GeometryObject geom = null;
            solid = null;
            gi = null;
            // Returns early when an earlier scan already set the flag.
            if (*solidFound)
            {
               return true;
            }

            en = geomElem.GetEnumerator();
               try
               {
                  while (en.MoveNext())
                  {
                     geom = en.Current;
                     solid = geom as Solid;
                     if (solid != null && SolidHelper.GetSolidVolume(solid) > 0.0)
                     {
                        *solidFound = true;
                        return true;
                     }

                     gi = geom as GeometryInstance;
                     if (gi != null)
                     {
                        // The instance geometry is requested with the instance's own transform.
                        GeometryElement geomInst = gi.GetInstanceGeometry(gi.Transform);
                        return hasSolids(geomInst, solidFound);
                     }

                  }
               }
               finally
               {
                  en.Dispose();
               }

            return false;
        }

        /// <summary>
        /// Same scan as hasSolids but for any Mesh, with no size test, so a mesh without triangles
        /// also sets the flag.
        /// </summary>
        [return : MarshalAs(UnmanagedType.U1)]
        unsafe public static bool hasMesh(GeometryElement geomElem, bool* meshFound)
        {
            System.Collections.Generic.IEnumerator<GeometryObject> en = null;
            GeometryInstance gi;
            Mesh mesh = null;
            GeometryObject geom = null;
            gi = null;
            if (*meshFound)
            {
               return true;
            }

            en = geomElem.GetEnumerator();
               try
               {
                  while (en.MoveNext())
                  {
                     geom = en.Current;
                     mesh = geom as Mesh;
                     if (mesh != null)
                     {
                        *meshFound = true;
                        return true;
                     }

                     gi = geom as GeometryInstance;
                     if (gi != null)
                     {
                        GeometryElement geomInst = gi.GetInstanceGeometry(gi.Transform);
                        return hasMesh(geomInst, meshFound);
                     }

                  }
               }
               finally
               {
                  en.Dispose();
               }

            return false;
        }

        ///<summary>
        ///True, if element's geometry intersects with some other element's geometry.
        ///</summary>
        [return : MarshalAs(UnmanagedType.U1)]
        public bool elementIntersects(Element element)
        {
            Options options = null;
            // IncludeNonVisibleObjects false keeps hidden geometry out of the test; the options
            // overload performs the check.
            options = new Options();
            options.IncludeNonVisibleObjects = false;
            GC.KeepAlive(this);
            bool retVal = elementIntersects(element, options);
            return retVal;
        }

        ///<summary>
        ///Returns the element's geometry.
        ///</summary>
        ///<param name="options">Geometry options used in fetching the geometry object, if not ready available in the element</param>
        ///<returns>Element's geometry object</returns>
        protected virtual GeometryElement getGeometryElement(Options options)
        {
            Options gOptions;
            // A prebuilt GeometryElement wins and the options argument is ignored.
            if (m_geomElem != null)
            {
               GC.KeepAlive(this);
               return m_geomElem;
            }

            if (options != null)
            {
               gOptions = options;
            }
            else
            {
               // geometryOptions is built fresh from the active view and the element's category on
               // each call.
               gOptions = geometryOptions;
            }

            GeometryElement retVal = m_element.get_Geometry(gOptions);
            GC.KeepAlive(this);
            return retVal;
        }

        ///<summary>
        ///Returns a list of the fetched faces.
        ///</summary>
        ///<param name="gObject">Geometry object to fetch faces from</param>
        ///<returns>List of faces</returns>
        protected List<Face> fetchFaces(GeometryObject gObject)
        {
            GraphicsStyle gs = null;
            ElementId gsId = null;
            gs = null;
            gsId = gObject.GraphicsStyleId;
            // Geometry whose graphics style belongs to the lighting fixture source category yields
            // no faces; objects without a style pass through.
            if (gsId != ElementId.InvalidElementId)
            {
               Element elm = m_document.GetElement(gsId);
               gs = elm as GraphicsStyle;
               if (gs != null)
               {
                  if (ElemId.GetCategoryValue(gs.GraphicsStyleCategory.Id) == BuiltInCategory.OST_LightingFixtureSource)
                  {
                     GC.KeepAlive(this);
                     return new List<Face>();
                  }

               }

            }

            List<Face> retVal = CRevGeomUtils.fetchFacesOf(gObject);
            GC.KeepAlive(this);
            return retVal;
        }

        ///<summary>
        ///Returns a list of sub component faces.
        ///</summary>
        ///<param name="familyInstance">Family instance</param>
        ///<returns>List of sub component faces</returns>
        protected List<Face> fetchSubComponentFaces(FamilyInstance familyInstance, Transform parentTrans = null)
        {
            System.Collections.Generic.IEnumerator<ElementId> en = null;
            List<Face> faces = null;
            en = null;
            GeometryElement geom;
            Transform transform;
            Transform subcompTrans;
            Transform retTrans;
            Element element = null;
            ElementId elementId = null;
            element = null;
            geom = null;
            retTrans = null;
            subcompTrans = null;
            transform = null;
            faces = new List<Face>();
            // A null instance gives an empty list.
            if (familyInstance != null)
            {
               en = familyInstance.GetSubComponentIds().GetEnumerator();
                  try
                  {
                     while (en.MoveNext())
                     {
                        elementId = en.Current;
                        element = familyInstance.Document.GetElement(elementId);
                        FamilyInstance subComp = element as FamilyInstance;
                        if (subComp != null)
                        {
                           // Sub components are read with this wrapper's geometryOptions.
                           geom = subComp.get_Geometry(geometryOptions);
                           if (geom != null)
                           {
                              transform = familyInstance.GetTransform();
                              subcompTrans = subComp.GetTransform();
                              // retTrans maps the sub component into this instance's space, and
                              // parentTrans chains it on into the top parent's space. Example: top
                              // at (10,0,0), child at (12,0,0), grandchild at (13,0,0): the child
                              // gets (2,0,0); the grandchild gets (1,0,0), which parentTrans turns
                              // into (3,0,0).
                              retTrans = transform.Inverse.Multiply(subcompTrans);
                              if (parentTrans != null)
                              {
                                 retTrans = parentTrans.Multiply(retTrans);
                              }
                              faces.AddRange(fetchFaces(geom, retTrans));
                              // Recursion collects nested sub components, brought into the top
                              // parent's space through this one; elements that are not family
                              // instances are skipped.
                              faces.AddRange(fetchSubComponentFaces(subComp, retTrans));
                           }

                        }

                     }
                  }
                  finally
                  {
                     en.Dispose();
                  }

            }

            GC.KeepAlive(this);
            return faces;
        }

        ///<summary>
        ///Fetches faces from element's geometry.
        ///</summary>
        ///<param name="options">Geometry options used in fetching the geometry object</param>
        ///<param name="extraTransform">Additional transformation</param>
        ///<returns>True, if fetching succeeded</returns>
        [return : MarshalAs(UnmanagedType.U1)]
        protected bool getGeometries(Options options, Transform extraTransform)
        {
            Transform retTrans;
            CRevDetailedElement detailedElement;
            CRevDetailedElement detailedElement1;
            Element host;
            InsulationLiningBase insBase;
            GeometryElement geom = null;
            retTrans = null;
            insBase = null;
            host = null;
            detailedElement1 = null;
            detailedElement = null;
            // Clearing first means each call sees only geometry from this fetch.
            reset();
            geom = getGeometryElement(options);
            retTrans = transform;
            if (isSymbolGeometry)
            {
               if (ElementBase.CategoryOf64(m_element) == -2008123L || ElementBase.CategoryOf64(m_element) == -2008122L)
               {
                  insBase = m_element as InsulationLiningBase;
                  host = m_document.GetElement(insBase.HostElementId);
                  detailedElement1 = CRevElementFactory.instance.createDetailedElement(host);
                  retTrans = detailedElement1.insulationTransform;
               }
               else
               {
                  detailedElement = CRevElementFactory.instance.createDetailedElement(m_element);
                  if (detailedElement.isCurve())
                  {
                     retTrans = detailedElement.transform;
                  }

               }

            }

            // extraTransform.Multiply(retTrans) applies retTrans first and then extraTransform.
            // Example: retTrans translating by (1,0,0) and extraTransform by (0,2,0) give a
            // translation of (1,2,0).
            if (extraTransform != null)
            {
               retTrans = extraTransform.Multiply(retTrans);
            }

            GC.KeepAlive(this);
            // The result reports whether the fetch succeeded; the getters return empty lists on
            // false.
            bool retVal = fetchGeometries(geom, retTrans);
            return retVal;
        }

        ///<summary>
        ///Fetches faces from element's geometry.
        ///</summary>
        ///<param name="options">Geometry options used in fetching the geometry object</param>
        ///<returns>True, if fetching succeeded</returns>
        [return : MarshalAs(UnmanagedType.U1)]
        protected bool getGeometries(Options options)
        {
            bool retVal = getGeometries(options, null);
            return retVal;
        }

        ///<summary>
        ///Collects faces, solids, curves, polylines and meshes from a geometry object.
        ///</summary>
        ///<param name="gObject">Geometry object</param>
        protected void fetchGeometries(GeometryObject gObject)
        {
            Solid solid;
            System.Collections.IEnumerator theEnum = null;
            GraphicsStyle gs;
            Mesh mesh;
            PolyLine pL;
            Curve cur;
            Face face;
            ElementId gsId = null;
            IDisposable disp_2 = null;
            Face face1;
            Element elm = null;
            gs = null;
            face = null;
            solid = null;
            theEnum = null;
            face1 = null;
            cur = null;
            pL = null;
            mesh = null;
            // Objects styled with the lighting fixture source category, or whose style category
            // name contains "OPR_Ring", are skipped entirely.
            gsId = gObject.GraphicsStyleId;
            if (gsId != ElementId.InvalidElementId)
            {
               elm = m_document.GetElement(gsId);
               gs = elm as GraphicsStyle;
               if (gs != null)
               {
                  if (ElemId.GetCategoryValue(gs.GraphicsStyleCategory.Id) == BuiltInCategory.OST_LightingFixtureSource || gs.GraphicsStyleCategory.Name.Contains("OPR_Ring"))
                  {
                     GC.KeepAlive(this);
                     return;
                  }

               }

            }

            // Dispatch by runtime type into face, solid, curve, polyline or mesh; any other type
            // adds nothing in this overload.
            face = gObject as Face;
            if (face != null)
            {
               m_faces.Add(face);
               GC.KeepAlive(this);
            }
            else
            {
               solid = gObject as Solid;
               if (solid != null)
               {
                  // A solid is kept only with positive surface area, but its faces are added in
                  // every case.
                  if (solid.SurfaceArea > 0.0)
                  {
                     m_solids.Add(solid);
                  }

                  theEnum = solid.Faces.GetEnumerator();
                     try
                     {
                        while (theEnum.MoveNext())
                        {
                           face1 = (Face)theEnum.Current;
                           m_faces.Add(face1);
                        }
                     }
                     finally
                     {
                        // The non-generic enumerator is disposed only when it implements
                        // IDisposable.
                        disp_2 = theEnum as IDisposable;
                        if (disp_2 != null)
                        {
                           disp_2.Dispose();
                        }

                     }

                  GC.KeepAlive(this);
               }
               else
               {
                  cur = gObject as Curve;
                  if (cur != null)
                  {
                     m_curves.Add(cur);
                     GC.KeepAlive(this);
                  }
                  else
                  {
                     pL = gObject as PolyLine;
                     if (pL != null)
                     {
                        m_polylines.Add(pL);
                        GC.KeepAlive(this);
                     }
                     else
                     {
                        mesh = gObject as Mesh;
                        if (mesh != null)
                        {
                           m_meshes.Add(mesh);
                           GC.KeepAlive(this);
                        }

                     }

                  }

               }

            }

        }

        ///<summary>
        ///Transforms a geometry element.
        ///</summary>
        ///<param name="transform">Transform that is applied to the geometry element or the entries in the level 1 child list</param>
        ///<returns>Transformed geometry element</returns>
        static protected GeometryElement transformElement(GeometryElement elem, Transform transform)
        {
            GeometryElement retVal = null;
            // KeepAlive holds the argument reachable until GetTransformed has returned.
            retVal = elem.GetTransformed(transform);
            GC.KeepAlive(elem);
            GeometryElement retVal0 = retVal;
            return retVal0;
        }

        ///<summary>
        ///Returns the symbol geometry from the geometry instance.
        ///</summary>
        ///<param name="elem">Geometry instance to get symbol geometry from</param>
        ///<returns>Symbol geometry</returns>
        static protected GeometryElement getSymbolGeometry(GeometryInstance elem)
        {
            GeometryElement retVal = null;
            // SymbolGeometry is the family symbol's geometry in its own coordinates, without the
            // instance placement.
            retVal = elem.SymbolGeometry;
            GC.KeepAlive(elem);
            GeometryElement retVal0 = retVal;
            return retVal0;
        }

        ///<summary>
        ///Returns the instance geometry of a geometry instance.
        ///</summary>
        ///<param name="elem">Geometry instance to get instance geometry from</param>
        ///<returns>Geometry instance's geometry</returns>
        static protected GeometryElement getInstanceGeometry(GeometryInstance elem)
        {
            GeometryElement retVal = null;
            // Unlike getSymbolGeometry, this returns geometry at the instance's placed position.
            retVal = elem.GetInstanceGeometry();
            GC.KeepAlive(elem);
            GeometryElement retVal0 = retVal;
            return retVal0;
        }

        ///<summary>
        ///Returns an element's geometry that is scaled according to the project's unit setup. Uses 
        ///FamilyInstance.GetOriginalGeometry and scales it.
        ///</summary>
        ///<returns>Geometry placed at the element's location point, or null</returns>
        private GeometryElement getOriginalGeometryInProject(Options options)
        {
            FamilyInstance familyInstance = null;
            GeometryElement geomElem;
            Transform tr;
            Location loc;
            LocationPoint locPoint;
            GeometryElement geomElemInProjectLen = null;
            tr = null;
            loc = null;
            locPoint = null;
            familyInstance = m_element as FamilyInstance;
            // Only family instances are handled; other elements return null.
            if (familyInstance == null)
            {
               return null;
            }

            geomElemInProjectLen = familyInstance.GetOriginalGeometry(options);
            // The total transform keeps its rotation and scale but its origin is replaced by the
            // location point; elements without a LocationPoint, such as line-based ones, return
            // null.
            tr = familyInstance.GetTotalTransform();
            loc = familyInstance.Location;
            locPoint = loc as LocationPoint;
            if (locPoint != null)
            {
               tr.Origin = locPoint.Point;
               GeometryElement retVal0 = transformElement(geomElemInProjectLen, tr);
               GC.KeepAlive(this);
               return retVal0;
            }
            else
            {
               GC.KeepAlive(this);
               return null;
            }

        }

        /// <summary>
        /// Transform used when fetching geometry; identity after construction.
        /// </summary>
        private Transform m_transform;
        ///<summary>
        ///Element to get geometry from.
        ///</summary>
        ///
        private Element m_element;
        /// <summary>
        /// Document used to resolve graphics styles and insulation hosts; with the element
        /// constructor it is the element's own document.
        /// </summary>
        private Document m_document;
        /// <summary>
        /// When true, getGeometries and getGeometryFaces replace the transform with one taken from
        /// the element itself.
        /// </summary>
        private bool m_isSymbolGeometry;
        /// <summary>
        /// Non-null only through the GeometryElement constructor, where it stands in for reading
        /// geometry from m_element.
        /// </summary>
        private GeometryElement m_geomElem;
        ///<summary>
        ///Indicates if references shall be computed for reference objects in geometry.
        ///</summary>
        ///
        private bool m_computeReferences;
        private bool m_checkAllObjects;
        /// <summary>
        /// These five lists are the cache that fetchGeometries fills; readonly fixes the list
        /// objects, while their contents change on every reset and fetch.
        /// </summary>
        private readonly List<Face> m_faces = new List<Face>();
        private readonly List<Curve> m_curves = new List<Curve>();
        private readonly List<Solid> m_solids = new List<Solid>();
        private readonly List<Mesh> m_meshes = new List<Mesh>();
        private readonly List<PolyLine> m_polylines = new List<PolyLine>();
    }

}
