/*
 * Edits the family document behind an MEP distribution part (a ventilation box or a manhole) so
 * that it matches a placed project instance. The init methods run first. They copy the instance
 * state into the family document, fill m_existingConnectors and, for the box, build a face set.
 * addConnectorHolderManhole follows a connected pipe's centreline into the manhole's solids to
 * find the face where the pipe enters. It then calls getTemplateSolidFaceAtConnector to find the
 * matching solid face in the family document and places a rotating connector holder family on that
 * face. Dispose follows the standard pattern and releases managed resources through
 * disposeManaged.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Geometry;
using Welvidor.RevitCommonUtils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using Point = Autodesk.Revit.DB.XYZ;

namespace Welvidor.BelviLix
{
    public partial class CRevMEPDistributionPartEditor : IDisposable
    {
        /// <summary>
        /// Set when the edited part is a manhole; it selects between the initManhole and initVentDB
        /// setup paths.
        /// </summary>
        protected bool m_isManhole;
        protected FamilyInstance m_instance;
        protected Document m_projectDoc;
        protected Document m_familyDoc;
        /// <summary>
        /// Box faces keyed by a string name, filled by getFaceSet during initVentDB.
        /// </summary>
        protected Dictionary<string, PlanarFace> m_boxFaces;
        /// <summary>
        /// Box dimensions read from the instance's shared length, width and height parameters.
        /// </summary>
        protected double m_boxLength;
        protected double m_boxWidth;
        protected double m_boxHeight;

        /// <summary>
        /// Connector data collected from the instance; collectExistingConnectors appends to it, so
        /// it must already exist before either init method runs.
        /// </summary>
        protected List<ConnectorDataByInstanceCS> m_existingConnectors;
        protected List<CParameter> m_parameterSet;

        /// <summary>
        /// Reads the three box dimensions first, so the field values are set before the family
        /// document is updated, connectors are gathered and the face set is built.
        /// </summary>
        protected void initVentDB()
        {
            using (CElementParameters instParams = new CElementParameters(m_instance))
            {
                instParams.tryGetValue(CSharedParamId.dimensionLength, ref m_boxLength);
                instParams.tryGetValue(CSharedParamId.dimensionWidth, ref m_boxWidth);
                instParams.tryGetValue(CSharedParamId.dimensionHeight, ref m_boxHeight);

                setInstanceDimensionsToFamilyDocument();
                collectExistingConnectors();
                getFaceSet();
            }
        } //protected void initVentDB()
        /// <summary>
        /// Manhole setup skips the dimension read and the face set; it only syncs the family
        /// document and gathers connectors.
        /// </summary>
        protected void initManhole()
        {
            setInstanceDimensionsToFamilyDocument();
            collectExistingConnectors();
        }


        /// <summary>
        /// This method add a ConnectorHolder family instance to the familydocument of the manhole
        /// using the position and rotation of the connector (that is connected to the pipe).
        /// Because the holder can only rotate position of its connector around the z-axis
        /// Additionally the direction of the pipe is used to align the holder with the pipe 
        /// </summary>        
        protected PlanarFace addConnectorHolderManhole(ConnectorDataByInstanceCS cd, ref FamilyInstance holderInstance)
        {
            #region Get essentials
            // Returns null without placing anything when the owner is not a Pipe, when exactly one
            // pipe end is not inside the instance bounding box, when no entry point is found, or
            // when no matching family face exists.
            Point connectorPosition = cd.ProjectConnector.CoordinateSystem.Origin;
            Point normalOfConnector = cd.ProjectConnector.CoordinateSystem.BasisZ;
            Pipe pipe1 = cd.ProjectConnector.Owner as Pipe;

            //This should not happen unless something else then 
            //pipes are connected to manhole which is not possible (in the current managed addin at least
            if (pipe1 == null)
            {
                GC.KeepAlive(this);
                return null;
            }

            CRevElementGeometry geoInst = new CRevElementGeometry(m_instance, false);
            Welvidor.RevitAPI.Geometry.BoundingBox bbFI = new Welvidor.RevitAPI.Geometry.BoundingBox(geoInst.boundingBox);
            #endregion //Get essentials
            // Only End connectors are kept; a straight pipe normally has two, and the index logic
            // below depends on that.
            List<Point> pointsOfConnectedEnds = new List<Point>();
            foreach (Connector pipeConnector in pipe1.ConnectorManager.Connectors)
            {
                if (pipeConnector.ConnectorType == ConnectorType.End)
                {
                    pointsOfConnectedEnds.Add(pipeConnector.Origin);
                }
            }
            // Counts the pipe ends inside the instance bounding box. Exactly one must be inside,
            // meaning the pipe runs from outside into the part.
            int bbCount = 0;
            int indexOfConnectorInBB = 0;
            for (int i = 0; i < pointsOfConnectedEnds.Count; i++)
            {
                Point p = pointsOfConnectedEnds[i];
                if (bbFI.IsPointInBoundingBox(p))
                {
                    bbCount++;
                    indexOfConnectorInBB = i;
                }
            }
            if (bbCount != 1)
            {     //No connector or more than is in the boundingbox, something is very wrong
                GC.KeepAlive(this);
                return null;
            }

            // With two ends, the outside end is the other index. For example, if end 1 is inside,
            // then end 0 is outside, and the line runs from end 0 toward end 1.
            int indexOfConnectorOutOfBB = 0;
            if (indexOfConnectorInBB == 0)
            {
                indexOfConnectorOutOfBB = 1;
            }

            //Line to represent the pipe
            Line pipeLocationLine = Line.CreateBound(pointsOfConnectedEnds[indexOfConnectorOutOfBB], pointsOfConnectedEnds[indexOfConnectorInBB]);

            CurveArray curveArray = new CurveArray();
            List<Solid> solidsInInstance = new List<Solid>();
            #region Get Solids and Curves from FamilyInstance
            Options opt = new Options();
            opt.ComputeReferences = true;
            opt.DetailLevel = ViewDetailLevel.Fine;
            opt.IncludeNonVisibleObjects = false;
            GeometryElement geomElm = m_instance.get_Geometry(opt);
            // Collects curves and solids from the instance geometry at fine detail, with
            // references computed so faces can later be used for placement.
            GeometryUtils.CurvesAndSolidsFromInstance(geomElm, ref curveArray, ref solidsInInstance, true);
            #endregion //get Solids and Curves from familyInstance
            #region intesect solid with line
            SolidCurveIntersectionOptions surfaceIntOption = new SolidCurveIntersectionOptions();
            surfaceIntOption.ResultType = SolidCurveIntersectionMode.CurveSegmentsInside;
            // Only curveIntOption is used. It returns the parts of the pipe line that lie outside
            // each solid, so one such part ends where the pipe meets the solid.
            SolidCurveIntersectionOptions curveIntOption = new SolidCurveIntersectionOptions();
            curveIntOption.ResultType = SolidCurveIntersectionMode.CurveSegmentsOutside;
            Point facePoint = null;
            Solid solidHelper = null;
            SolidCurveIntersection curveSegs = null;
            List<Point> pointsOfIntersection = null;
            Curve segment = null;


            foreach (Solid s1 in solidsInInstance)
            {
                // Solids with a volume below 1e-6 are skipped as empty geometry.
                if (SolidHelper.GetSolidVolume(s1) < 0.000001)
                    continue;
                curveSegs = s1.IntersectWithCurve(pipeLocationLine, curveIntOption);

                // Only one or two outside segments are accepted: either the line enters the solid
                // and stops, or it passes through the solid.
                if (curveSegs.SegmentCount != 1 && curveSegs.SegmentCount != 2)
                {
                    continue;
                }
                pointsOfIntersection = new List<Point>();
                for (int i = 0; i < curveSegs.SegmentCount; i++)
                {
                    segment = curveSegs.GetCurveSegment(i);
                    // A segment lying fully inside the part's bounding box cannot be the entry
                    // approach, so it is ignored.
                    if (bbFI.IsPointInBoundingBox(segment.GetEndPoint(0)) && bbFI.IsPointInBoundingBox(segment.GetEndPoint(1)))
                    {
                        continue;
                    }
                    // The entry segment must start at the outside pipe end (within 1e-6). Its
                    // other end is the point where the pipe hits the solid. A segment that spans
                    // the whole pipe means this solid was never touched.
                    if (segment.GetEndPoint(0).DistanceTo(pointsOfConnectedEnds[indexOfConnectorOutOfBB]) < 0.000001)
                    {
                        if (segment.GetEndPoint(1).DistanceTo(pointsOfConnectedEnds[indexOfConnectorInBB]) < 0.000001)
                        {
                            continue;
                        }
                        facePoint = segment.GetEndPoint(1);
                        solidHelper = s1;
                    }
                    else if (segment.GetEndPoint(1).DistanceTo(pointsOfConnectedEnds[indexOfConnectorOutOfBB]) < 0.000001)
                    {
                        if (segment.GetEndPoint(0).DistanceTo(pointsOfConnectedEnds[indexOfConnectorInBB]) < 0.000001)
                        {
                            continue;
                        }
                        facePoint = segment.GetEndPoint(0);
                        solidHelper = s1;
                    }
                    else
                    {
                        continue;
                    }
                    break;
                }

                // The first solid that gives an entry point is used; later solids are not
                // examined.
                if (facePoint != null)
                {
                    break;
                }
            }
            #endregion //intesect solid with line

            if (facePoint == null || solidHelper == default(Solid))
            {
                GC.KeepAlive(this);
                return null;
            }

            #region get point at face and translate it to familyPoint inside instance and transform it to normal space in template document
            Face f = null;
            UV faceIso = null;
            Point centroid = solidHelper.ComputeCentroid();
            solidHelper.IsPointOnSolid(facePoint, out f, out faceIso);

            // The hit point and the solid centroid are mapped through the instance transform
            // before being matched against solids in the family document.
            Point position = facePoint.TransformTo(m_instance.GetTransform());
            Point centroidFam = centroid.TransformTo(m_instance.GetTransform());
            BoundingBoxXYZ solidBB = solidHelper.GetBoundingBox();
            Point solidBBMin = solidBB.Min;
            Point solidBBMax = solidBB.Max;
            Point solidBBMinTemp = solidBBMin;
            Point solidBBMaxTemp = solidBBMax;
            Point normalAtConnectorFacePoint = f.ComputeNormal(faceIso);
            Point dirAtOutsideConnectorFacePoint = null;
            Point dirAtConnectorFacePoint = null;
            // On return, dirAtOutsideConnectorFacePoint holds the family face normal, and
            // dirAtConnectorFacePoint holds that normal crossed with the Z axis.
            Face faceTemplate = getTemplateSolidFaceAtConnector(position, solidHelper, centroidFam, solidBBMinTemp, solidBBMaxTemp,
                ref dirAtOutsideConnectorFacePoint, ref dirAtConnectorFacePoint);
            if (faceTemplate == null)
            {
                GC.KeepAlive(this);
                return null;
            }
            #endregion //get point at face

            FamilySymbol familySymbol = null;
            familySymbol = ElementIter.FamilySymbol(m_familyDoc, "RectRotatingConnectorHolder", "RectRotatingConnectorHolder");
            // A family symbol must be active before Revit can create instances of it.
            familySymbol.Activate();

            FamilyInstance newInstance = null;
            // The holder is hosted on the matched face at the mapped position, and its reference
            // direction is the horizontal vector perpendicular to the face normal.
            newInstance = m_familyDoc.NewFamilyInstance(faceTemplate.Reference, position, dirAtConnectorFacePoint, familySymbol);

            // Regenerates so the new holder has geometry before its face is looked up.
            m_familyDoc.Regenerate();

            holderInstance = newInstance;
            GC.KeepAlive(this);
            // The face on the new holder is found from the insertion position and the face normal.
            return getConnectorFace(newInstance, position, dirAtOutsideConnectorFacePoint);
        }

        /// <summary>
        /// This method retrieves the face of the solid of the templatefamily inside the instance 
        /// that is representative for the face where the connector is placed
        /// </summary>
        /// <param name="normalAtConnectorFacePoint">the normal vector at the detected face</param>
        /// <param name="dirAtConnectorFacePoint">the direction perpendicular to the face normal and the z-axis</param>
        protected Face getTemplateSolidFaceAtConnector(Point facePointFam, Solid solid, Point centroidFam, Point solidBBMinFam, Point solidBBMaxFam,
            ref Point normalAtConnectorFacePoint, ref Point dirAtConnectorFacePoint)
        {
            #region Declarations
            Options opt = null;
            Solid myMatchingSolid = null;
            GenericForm gf = null;
            Element tempEl = null;
            GeomCombinationSet combinations = null;
            GeomCombinationSetIterator combIter = null;
            GeomCombination comb = null;
            Face returnFace = null;
            UV facePointUV = null;
            List<Solid> tempSolids = null;
            GeometryElement geomElem = null;

            #endregion //Declarations
            #region Get all the solids in the family
            List<GenericForm> genericForms = null;
            double distance;
            CurveArray curveArray;

            // Searches the family's solid GenericForms for the one that corresponds to the
            // instance solid found in the project.
            genericForms = ElementIterGeneric.Elements<GenericForm>(m_familyDoc);
            GenericForm allSolidsForm = null;
            myMatchingSolid = null;
            foreach (GenericForm form in genericForms)
            {
                if (form.IsSolid == false)
                    continue;

                //GenericForm 'elem' is the SketchSolid
                tempEl = form;

                //get any Combinable elements from this solid element
                combinations = ((CombinableElement)form).Combinations;

                // iterate through the combinations
                if (combinations != null && combinations.Size > 0)
                {
                    //set the main Solid element to null in case there is no any valid geometry
                    tempEl = null;

                    //get an iterator through the valid geometry
                    combIter = combinations.ForwardIterator();

                    //get any geometry from the list, the first will do in this case
                    while (combIter.MoveNext())
                    {
                        comb = combIter.Current as GeomCombination;
                        if (comb != null)
                        {
                            tempEl = comb;
                            break;
                        }
                    }
                }

                opt = new Options();
                opt.ComputeReferences = true;
                opt.DetailLevel = ViewDetailLevel.Fine;
                opt.IncludeNonVisibleObjects = false;
                geomElem = tempEl.get_Geometry(opt);

                // New curve array and new solid list retrieved from family instance
                curveArray = new CurveArray();
                tempSolids = new List<Solid>();
                // Go through the geometry found in the instance and handle solids and curves
                GeometryUtils.CurvesAndSolidsFromInstance(geomElem, ref curveArray, ref tempSolids, false);

                foreach (Solid solidTemp in tempSolids)
                {
                    // some preparation for the normal calculations
                    Point tempSolidCentroid = solidTemp.ComputeCentroid();

                    // A family solid matches when its centroid lies within 1e-6 of the mapped
                    // centroid or its volume equals the project solid's volume within 1e-6. The
                    // first match wins.
                    distance = tempSolidCentroid.DistanceTo(centroidFam);
                    if (distance < 0.000001 ||
                        Math.Abs(SolidHelper.GetSolidVolume(solidTemp) - SolidHelper.GetSolidVolume(solid)) < 0.000001)
                    {
                        myMatchingSolid = solidTemp;
                        break;
                    }
                }
                if (myMatchingSolid != default(Solid))
                {
                    break;
                }
            }

            if (myMatchingSolid == default(Solid))
            {
                GC.KeepAlive(this);
                return null;
            }
            #endregion // Get all the solids in the family
            #region get the face conform the given point
            Face f = null;
            UV faceIso = null;
            // The face containing the mapped point supplies the normal. For a normal of (1,0,0),
            // the cross product with BasisZ gives (0,-1,0), a horizontal direction along the face.
            myMatchingSolid.IsPointOnSolid(facePointFam, out f, out faceIso);
            normalAtConnectorFacePoint = f.ComputeNormal(faceIso);
            dirAtConnectorFacePoint = normalAtConnectorFacePoint.CrossProduct(XYZ.BasisZ);
            #endregion // get the face conform the given point
            GC.KeepAlive(this);
            return f;
        }

        protected void collectExistingConnectors()
        {
            #region CollectConnectors
            // Returns without adding anything when the instance has no MEP model or connector set.
            if (m_instance.MEPModel == null ||
                    m_instance.MEPModel.ConnectorManager == null ||
                    m_instance.MEPModel.ConnectorManager.Connectors == null)
            {
                GC.KeepAlive(this);
                return;
            }


            foreach (Connector connector in m_instance.MEPModel.ConnectorManager.Connectors)
            {
                //Get data
                XYZ position = connector.CoordinateSystem.Origin.TransformTo(m_instance.GetTransform());
                // Each connector's origin, Z axis (normal) and X axis (direction) are converted
                // with the instance transform. Entries are appended without clearing, so a second
                // call would duplicate them.
                XYZ normal = connector.CoordinateSystem.BasisZ.TransformTo(m_instance.GetTransform(), true);
                XYZ direction = connector.CoordinateSystem.BasisX.TransformTo(m_instance.GetTransform(), true);
                ConnectorDataByInstanceCS cd = new ConnectorDataByInstanceCS(position, normal, direction, connector);
                m_existingConnectors.Add(cd);
            }//foreach connector in connectors
            #endregion
            GC.KeepAlive(this);
        }

        protected string roundAndConvert(double value)
        {
            // Rounds to whole units, e.g. 12.6 becomes "13", and formats with the invariant
            // culture so the decimal format does not depend on the user's locale.
            double roundVal = System.Math.Round(value, 0);
            if (roundVal == 0)
            {
                // Rounding -0.4 gives negative zero, which equals 0. Assigning 0 replaces it with
                // positive zero, so the text does not come out as "-0".
                roundVal = 0;
            }
            string strRoundVal = System.Convert.ToString(roundVal, CultureInfo.InvariantCulture);
            GC.KeepAlive(this);
            return strRoundVal;  //is invariant
        }

        #region IDisposable Members

        /// <summary>
        /// Managed cleanup runs only on an explicit Dispose call, not from a finalizer path.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing) {
                disposeManaged();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
            System.GC.KeepAlive(this);
        }

        #endregion

        
    }
}
