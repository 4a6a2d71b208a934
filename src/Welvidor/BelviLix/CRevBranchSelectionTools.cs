using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Welvidor;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitAPI.Element;
using Welvidor.BelviLix.Interop.Calculation;
using Welvidor.BelviLix.ViewModels;
using System.Timers;

namespace Welvidor.BelviLix
{
    public partial class CRevBranchSelectionTools
    {
        #region Constructor
        #endregion Constructor

        #region Methods
        /// <summary>
        /// Lets the user pick several branches and collects the elements of every branch,
        /// the connector where each branch starts and the point where each branch meets its main segment.
        /// Elements shared between branches are kept only in the branch where they were found first.
        /// </summary>
        public static List<List<ElementId>> SelectMultipleBranches(UIDocument uidoc, ISelectionFilter inMainFilter,
            ref List<Connector> startConnectorsOfBranches, ref List<List<ElementId>> elementIdsFromBranchesToTrunks,
            ref List<List<ElementId>> mainSegmentIdsInTrunk, ref List<XYZ> pointsOnMainSegments, ref bool hasDuplicatedElementBetweenBranches,
            List<BuiltInCategory> acceptedCategories, string selectionText)
        {
            #region Initialisation
            List<List<ElementId>> elementListsInBranch = null;

            // Each entry pairs a picked element id with the point where it was picked; that point
            // later decides which end connector starts the branch.
            IList<KeyValuePair<ElementId, XYZ>> selectedRefNdChoicePoints = SelectMultipleBranchesInternal(false, uidoc, inMainFilter, null,null, acceptedCategories, selectionText);
            #endregion

            // Connectors are appended to whatever the caller passes in, and the lists built below
            // get one entry per connector in this list, so a non-empty list shifts them against
            // the returned branch lists.
            if (startConnectorsOfBranches == null)
                startConnectorsOfBranches = new List<Connector>();

            elementListsInBranch = new List<List<ElementId>>();

            foreach (KeyValuePair<ElementId, XYZ> selectedRefNdCP in selectedRefNdChoicePoints)
            {
                List<ElementId> elementIdsInBranch = new List<ElementId>();
                Connector startConnectorOfBranch = null;
                // If the pick point is null this returns early, leaving the element list empty and
                // the connector null, but both are still added so every list stays index-aligned
                // with the picked branches.
                SearchAllElementsInBranch(uidoc.Document, selectedRefNdCP, ref elementIdsInBranch, ref startConnectorOfBranch);

                elementListsInBranch.Add(elementIdsInBranch);
                startConnectorsOfBranches.Add(startConnectorOfBranch);
            }

            // Remove the duplicated element in all branches
            hasDuplicatedElementBetweenBranches = false;

            // The first branch seeds the set, so an element reached from several branches stays
            // only in the earliest branch that holds it and is removed from every later one.
            HashSet<ElementId> tmpElementIdSet = null;
            foreach (List<ElementId> elementListInBranch in elementListsInBranch)
            {
                if (tmpElementIdSet == null)
                {
                    tmpElementIdSet = new HashSet<ElementId>(elementListInBranch);
                }
                else
                {
                    // Get duplicated elements
                    HashSet<ElementId> duplicatedSet = new HashSet<ElementId>(elementListInBranch);
                    // The intersection is taken against the union of all earlier branches, not
                    // only the one before. For example, with branches {A,B}, {B,C} and {C,D}, the
                    // second becomes {C} and the third becomes {D}.
                    duplicatedSet.IntersectWith(tmpElementIdSet);

                    if (duplicatedSet.Count != 0)
                    {
                        hasDuplicatedElementBetweenBranches = true;
                    }

                    // Remove duplicated elements from the current element list
                    foreach (ElementId duplicatedEId in duplicatedSet)
                    {
                        // This edits the list already stored in elementListsInBranch, so the
                        // returned lists are the pruned ones.
                        elementListInBranch.Remove(duplicatedEId);
                    }
                    
                    // Merge current element list to the general element set
                    tmpElementIdSet.UnionWith(elementListInBranch);
                }
            }

            if (tmpElementIdSet != null)
                tmpElementIdSet.Clear();

            // These three output lists are replaced, not appended to. Index i in each of them
            // belongs to startConnectorsOfBranches[i].
            elementIdsFromBranchesToTrunks = new List<List<ElementId>>();
            mainSegmentIdsInTrunk = new List<List<ElementId>>();
            pointsOnMainSegments = new List<XYZ>();

            foreach (Connector cntr in startConnectorsOfBranches)
            {
                List<ElementId> elementIdsFromBranchToTrunk = new List<ElementId>();
                List<ElementId> mainSegmentIds = new List<ElementId>();
                // The split into main segments and leading elements is done per branch and is not
                // pruned for duplicates the way the element lists above are.
                XYZ pointOnMainSegment = GetPointOnMainSegment(uidoc.Document, new CRevConnector(cntr), ref elementIdsFromBranchToTrunk, ref mainSegmentIds);                
                
                elementIdsFromBranchesToTrunks.Add(elementIdsFromBranchToTrunk);
                mainSegmentIdsInTrunk.Add(mainSegmentIds);
                pointsOnMainSegments.Add(pointOnMainSegment);
            }

            return elementListsInBranch;
        }

        #region Calculations
        /// <summary>
        /// Cacluate intersection point between two lines
        /// Return null if the lines do not intersect. For parallel lines the second start point
        /// is returned when it lies on the first line
        /// </summary>
        /// <param name="direction1">First line's direction vector</param>
        /// <param name="point1">First line's start point coordinate</param>
        /// <param name="direction2">Second line's direction vector</param>
        /// <param name="point2">Second line's start point coordinate</param>
        /// <param name="point2OnDefinePlane">Second line's start point projected onto the plane of both lines</param>
        /// <returns></returns>
        public static XYZ CalculateIntersectedPointIn3DSpace(XYZ direction1, XYZ point1, 
            XYZ direction2, XYZ point2, ref XYZ point2OnDefinePlane)
        {
            if (direction1 == null || point1 == null || direction2 == null || point2 == null)
                return null;

            // Parallel lines have no cross product to build a plane from, so they are handled
            // first. Here only the case where both lines are the same line counts, and point2 is
            // returned as the meeting point.
            if (CRevGeomUtils.isParallel(direction1, direction2, 0.1))
            {
                bool ifPointOnLine = CRevGeomUtils.isPointInLine(point1, direction1, point2, 0.1);
                if (ifPointOnLine)
                    return point2;

                return null;
            }
                
            // The plane contains the first line and is parallel to the second. Projecting point2
            // onto it turns skew lines into coplanar ones, so the result is the point on line 1
            // closest to line 2. For example, line 1 through (0,0,0) along X and line 2 through
            // (3,0,5) along Y give normal Z, a projected point (3,0,0) and the intersection
            // (3,0,0).
            XYZ normal = direction1.CrossProduct(direction2);

            Plane definePlane = Plane.CreateByNormalAndOrigin(normal, point1);

            // point2OnDefinePlane is written only on this non-parallel path; on the early returns
            // it keeps the caller's value.
            point2OnDefinePlane = CRevGeomUtils.projectOnto(definePlane, point2);

            Line rayLine1 = Line.CreateUnbound(point1, direction1);
            Line rayLine2 = Line.CreateUnbound(point2OnDefinePlane, direction2);

            IntersectionResultArray results = null;
            SetComparisonResult result = rayLine1.Intersect(rayLine2, out results);

            // Unbound lines that were made coplanar above meet in a single point, so anything
            // other than one Overlap result is treated as no intersection.
            if (result == SetComparisonResult.Overlap && results != null && results.Size == 1)
            {
                IntersectionResult iResult = results[0];
                if (iResult != null && iResult.XYZPoint != null)
                {
                    XYZ ptOnLine1 = iResult.XYZPoint;
                    return ptOnLine1;
                }
            }

            return null;
        }
        #endregion        

        #region Select Main Segment

        public static IList<KeyValuePair<ElementId, XYZ>> SelectMultipleMainSegments(UIDocument uidoc, ISelectionFilter inMainFilter,
            List<XYZ> pointsOnMainSegments, List<MEPSystemClassification> systemClassificationOfBranches,
            CopyBranchData copyBranchData)
        {
            IList<KeyValuePair<ElementId, XYZ>> selectedRefNdChoicePoints = SelectMultipleMainSegmentsInternal(uidoc, inMainFilter, null, pointsOnMainSegments, systemClassificationOfBranches, copyBranchData);

            return selectedRefNdChoicePoints;
        }

        #endregion

        #endregion Methods


        private static bool bPickSingle = false; // To select one branch only [and its trunk lines]
        private static bool bClickedByProgramSimulation = false; // A flag to indicate that mouse clicked is simulated by program not by user, the action of clicking behaves differently depending on this flag
        private static bool bMouseDown = false; // Used in Pick using PickBox, handle Mouse Left Button Down event to draw drag rectangle or point
        private static bool bBoxSelectMode = false; // Used in Pick using PickBox
        private static ValueType boxStartPt = null; // Used in Pick using PickBox, for Box-Selection
        private static ValueType boxEndPt = null; // Used in Pick using PickBox, for Box-Selection
        private static bool bShowRectangleSelectWarning = false; // Used in Pick using PickBox
        private static ValueType MousePt = null;
        private static UIDocument UIDoc = null;

        /// <summary>
        /// Timer to control the delaying between marker's anchoring and click finish
        /// </summary>
        private static System.Timers.Timer ClickFinishTimer = null;

        /// <summary>
        /// Data to record how many times the window with the specified position is made
        /// When build window tree node, this is necessary to record how many same window is built
        /// This is necessary to distinguish it from each other
        /// </summary>
        private static Dictionary<string, int> PostionCounter = new Dictionary<string, int>();

        // Data for recording the direction of selected branch
        private static DirectShape arrowDirectShape = null;
        private static ElementId snapMEPCurveId = null;
        private static XYZ snapArrowDirection = null;

        /// <summary>
        /// The allowed category to be select
        /// </summary>
        private static List<BuiltInCategory> allowedCategories = null;

        /// <summary>
        /// This method is used to handle the mouse down event
        /// This is important when draging the picker to create a rectangle
        /// </summary>
        public static void PickMouseDownEventHandler(object sender, MouseEventArgs e)
        {
            // The middle button is ignored completely, so it neither sets the mouse-down state nor
            // starts a box.
            if (e.Button == MouseButtons.Middle)
            {
                return;
            }

            // The flag is set before the simulated-click check, so a click sent by ClickFinish
            // still counts as a press and stops the arrow preview in the move handler.
            bMouseDown = true;

            if (bClickedByProgramSimulation)
                return;

            // Only a single left click records the box start; a double click keeps the previous
            // start point.
            if ((e.Button == MouseButtons.Left) && (e.Clicks == 1))
            {
                // Maintain the start point of box selection
                boxStartPt = System.Windows.Forms.Cursor.Position;
            }
        }

        /// <summary>
        /// This method is used to handle the mouse move event
        /// This is important when the picker detects the direction of branch, we need to 
        /// create the arrow and place it to indicate the direction of the branch under the cursor
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
        public static void PickMouseMoveEventHandler(object sender, MouseEventArgs e)
        {
            // If selection by dragging a rectangle, then don't process showing direction
            if (e.Button == MouseButtons.Middle)
            {
                return;
            }

            // While a button is held or a box is being dragged, no arrow is created or removed.
            if (bMouseDown || bBoxSelectMode)
                return;

            // If out of the main window, don't process showing direction
            System.Drawing.Point mousePt = System.Windows.Forms.Cursor.Position;
            // The last cursor position is kept even when it turns out to lie outside the view.
            MousePt = mousePt;

            Autodesk.Revit.DB.View activeView = UIDoc.Document.ActiveView;
            CRevView revView = new CRevView(activeView);
            UIView curColoseView = revView.uiView(UIDoc);
            Autodesk.Revit.DB.Rectangle curViewRect = curColoseView.GetWindowRectangle();

            // Each edge is tested against both sides of the rectangle, so the check holds
            // whichever of Top and Bottom, or Left and Right, is the larger value.
            if ((mousePt.X > curViewRect.Right && mousePt.X >curViewRect.Left) ||
                (mousePt.X < curViewRect.Right && mousePt.X < curViewRect.Left) ||
                (mousePt.Y > curViewRect.Top && mousePt.Y > curViewRect.Bottom) ||
                (mousePt.Y < curViewRect.Top && mousePt.Y < curViewRect.Bottom))
                return;
            
            XYZ modelCoordinate = revView.toModelCoordinatesInAllViews(UIDoc, mousePt);
            // Search element with searching
            XYZ choicePoint = null;
            // The search is limited to allowedCategories, which is set by the search methods and
            // reset to null when they finish.
            Autodesk.Revit.DB.Element nearestElement = SearchNearbyElement(UIDoc, modelCoordinate, allowedCategories, ref choicePoint);

            MEPCurve curve = nearestElement as MEPCurve;
            if (curve != null)
            {
                // Create arror direct shape
                CreateArrowForBranchDirection(UIDoc, curve, choicePoint);
            }
            else
            {
                // Anything other than an MEP curve under the cursor removes the current arrow.
                ClearArrowData();
            }
        }

        /// <summary>
        /// Get the point where the branch starting at the given connector meets its main segment.
        /// The elements traversed from the branch side are split into main segments
        /// [duct/pipe/cable tray/conduit] and the elements leading from the branch to them.
        /// 1. If the connector has no connected neighbour or no main segment is traversed, the connector's origin is returned.
        /// 2. If one main segment is traversed and it is parallel to the branch, the nearest connector of the main segment is used,
        /// otherwise the intersection point between the main segment and the branch is used.
        /// 3. If two main segments are traversed, the intersection with the first one not parallel to the branch is used.
        /// 4. If three main segments are traversed, the intersection with the first one perpendicular to the branch is used.
        /// If no intersection is found, the connector's origin is returned.
        /// </summary>
        /// <param name="revitDocument"></param>
        /// <param name="revConnector"></param>
        /// <param name="elementIdsFromBranchToTrunk"></param>
        /// <param name="mainSegmentIds"></param>
        /// <returns></returns>
        public static XYZ GetPointOnMainSegment(Document revitDocument, CRevConnector revConnector, ref List<ElementId> elementIdsFromBranchToTrunk, ref List<ElementId> mainSegmentIds)
        {
            // Null is returned only when no connector is given; every other path falls back to the
            // connector's own origin.
            XYZ result = null;

            if (elementIdsFromBranchToTrunk == null)
                elementIdsFromBranchToTrunk = new List<ElementId>();
            if (mainSegmentIds == null)
                mainSegmentIds = new List<ElementId>();

            if (revConnector != null)
            {
                // Get the connected connector and we will find the perpend-line based the connected one                    
                CRevConnector secondConnector = revConnector.neighbour();

                CRevElement secondEle = revConnector.neighbourElement();

                if (secondConnector != null && secondEle != null)
                {
                    List<ElementId> hasTraversedIds = new List<ElementId>();
                    
                    // Here we will traverse the curves which begin or sub-branch from the seleected branch till meet the trunk curve
                    TraverseElements(secondEle, secondConnector, false, ref hasTraversedIds);

                    foreach (ElementId eleId in hasTraversedIds)
                    {
                        Autodesk.Revit.DB.Element eleInBranch = revitDocument.GetElement(eleId);
                        // Elements in the four curve categories are main segments. Everything else
                        // traversed, such as fittings, is recorded as leading from the branch to
                        // the trunk.
                        BuiltInCategory eleCate = ElemId.GetCategoryValue(eleInBranch.Category.Id);
                        if (eleCate == BuiltInCategory.OST_DuctCurves
                            || eleCate == BuiltInCategory.OST_PipeCurves
                            || eleCate == BuiltInCategory.OST_Conduit
                            || eleCate == BuiltInCategory.OST_CableTray)
                        {
                            mainSegmentIds.Add(eleId);
                        }
                        else
                        {
                            elementIdsFromBranchToTrunk.Add(eleId);
                        }
                    }

                    if (mainSegmentIds.Count == 0)
                    {
                        return revConnector.connector.Origin;
                    }
                    else
                    {
                        // Only one main segment found                        
                        if (mainSegmentIds.Count == 1)
                        {
                            Autodesk.Revit.DB.Element eleInMain = revitDocument.GetElement(mainSegmentIds[0]);
                            CRevCurveElement mainSegment = new CRevCurveElement(eleInMain);
                            XYZ mainSegmentDir = mainSegment.direction;
                            XYZ mainSegmentStartPoint = mainSegment.startPoint;
                            // The neighbour connector's Z axis is taken as the branch direction at
                            // the joint.
                            XYZ branchDir = secondConnector.connector.CoordinateSystem.BasisZ;
                            XYZ branchStartPt = secondConnector.connector.Origin;
                            // A branch that is parallel to the main segment cannot intersect it,
                            // so the main segment's connector nearest the branch is used instead.
                            if (CRevGeomUtils.isParallel(branchDir, mainSegmentDir, 0.1))
                            {
                                // Both branch and main segment branch are in the vertical direction
                                CRevConnector inConnector = mainSegment.connectors.nearestConnector(branchStartPt);
                                if (inConnector != null)
                                {
                                    return inConnector.connector.Origin;
                                }
                            }
                            else
                            {
                                // Check if its has an intersectio point with the branch's path                        
                                XYZ point2OnDefinePlane = null;
                                XYZ intersectPoint = CalculateIntersectedPointIn3DSpace(mainSegmentDir, mainSegmentStartPoint, branchDir, branchStartPt, ref point2OnDefinePlane);
                                if (intersectPoint != null)
                                {
                                    return intersectPoint;
                                }
                            }
                        }
                        // There are two main segments connected, in this case, we must select the connector to which
                        // it is connected with a elbow with 90 degree angle, in order to distinguish it from the overlapped part of projected path
                        else if (mainSegmentIds.Count == 2)
                        {
                            // The branch's direction
                            XYZ branchDir = secondConnector.connector.CoordinateSystem.BasisZ;
                            XYZ branchStartPt = secondConnector.connector.Origin;

                            Autodesk.Revit.DB.Element eleInMain1 = revitDocument.GetElement(mainSegmentIds[0]);
                            CRevCurveElement mainSegment1 = new CRevCurveElement(eleInMain1);
                            XYZ mainSegment1Dir = mainSegment1.direction;
                            XYZ mainSegment1StartPoint = mainSegment1.startPoint;

                            Autodesk.Revit.DB.Element eleInMain2 = revitDocument.GetElement(mainSegmentIds[1]);
                            CRevCurveElement mainSegment2 = new CRevCurveElement(eleInMain2);
                            XYZ mainSegment2Dir = mainSegment2.direction;
                            XYZ mainSegment2StartPoint = mainSegment2.startPoint;

                            // Use the first main segment which is not parallel to the branch
                            if (!CRevGeomUtils.isParallel(branchDir, mainSegment1Dir, 0.1))
                            {
                                XYZ point2OnDefinePlane = null;
                                XYZ intersectPoint = CalculateIntersectedPointIn3DSpace(mainSegment1Dir, mainSegment1StartPoint, branchDir, branchStartPt, ref point2OnDefinePlane);
                                if (intersectPoint != null)
                                {
                                    return intersectPoint;
                                }
                            }
                            else
                            {
                                if (!CRevGeomUtils.isParallel(branchDir, mainSegment2Dir, 0.1))
                                {
                                    XYZ point2OnDefinePlane = null;
                                    XYZ intersectPoint = CalculateIntersectedPointIn3DSpace(mainSegment2Dir, mainSegment2StartPoint, branchDir, branchStartPt, ref point2OnDefinePlane);
                                    if (intersectPoint != null)
                                    {
                                        return intersectPoint;
                                    }
                                }
                            }
                        }
                        // At most three main segments are connected: one trunk and two branches in trunk lines                        
                        else if (mainSegmentIds.Count == 3)
                        {
                            // Use the first main segment which is perpendicular to the branch
                            Autodesk.Revit.DB.Element eleInMain1 = revitDocument.GetElement(mainSegmentIds[0]);
                            CRevCurveElement mainSegment1 = new CRevCurveElement(eleInMain1);
                            XYZ mainSegment1Dir = mainSegment1.direction;
                            XYZ mainSegment1StartPoint = mainSegment1.startPoint;

                            Autodesk.Revit.DB.Element eleInMain2 = revitDocument.GetElement(mainSegmentIds[1]);
                            CRevCurveElement mainSegment2 = new CRevCurveElement(eleInMain2);
                            XYZ mainSegment2Dir = mainSegment2.direction;
                            XYZ mainSegment2StartPoint = mainSegment2.startPoint;

                            Autodesk.Revit.DB.Element eleInMain3 = revitDocument.GetElement(mainSegmentIds[2]);
                            CRevCurveElement mainSegment3 = new CRevCurveElement(eleInMain3);
                            XYZ mainSegment3Dir = mainSegment3.direction;
                            XYZ mainSegment3StartPoint = mainSegment3.startPoint;

                            // The current branch's direction
                            XYZ currBranchDir = secondConnector.connector.CoordinateSystem.BasisZ;
                            XYZ currBranchStartPt = secondConnector.connector.Origin;

                            XYZ currMainDir = null;
                            XYZ currMainStartPoint = null;
                            // The segments are tried in traversal order and the first one
                            // perpendicular within tolerance 0.1 wins. If none is perpendicular,
                            // the connector origin is returned.
                            if (CRevGeomUtils.isPerpendicular(currBranchDir, mainSegment1Dir, 0.1))
                            {
                                currMainDir = mainSegment1Dir;
                                currMainStartPoint = mainSegment1StartPoint;
                            }
                            else if (CRevGeomUtils.isPerpendicular(currBranchDir, mainSegment2Dir, 0.1))
                            {
                                currMainDir = mainSegment2Dir;
                                currMainStartPoint = mainSegment2StartPoint;
                            }
                            else if (CRevGeomUtils.isPerpendicular(currBranchDir, mainSegment3Dir, 0.1))
                            {
                                currMainDir = mainSegment3Dir;
                                currMainStartPoint = mainSegment3StartPoint;
                            }

                            if (currMainDir != null && currMainStartPoint != null)
                            {
                                XYZ point2OnDefinePlane = null;
                                XYZ intersectPoint = CalculateIntersectedPointIn3DSpace(currMainDir, currMainStartPoint, currBranchDir, currBranchStartPt, ref point2OnDefinePlane);
                                if (intersectPoint != null)
                                {
                                    return intersectPoint;
                                }
                            }
                        }

                        // This is the fallback for more than three segments, for no intersection,
                        // and for a parallel main segment that has no nearest connector.
                        return revConnector.connector.Origin;
                    }
                }

                return revConnector.connector.Origin;
            }

            return result;
        }

        /// <summary>
        /// For every offset value, searches the main segments at the points on the main segments moved by that offset.
        /// </summary>
        /// <param name="uidoc"></param>
        /// <param name="inMainFilter"></param>
        /// <param name="pointsOnMainSegments"></param>
        /// <param name="startConnectorsOfBranches"></param>
        /// <param name="offsetValues"></param>
        /// <param name="systemClassificationOfBranches"></param>
        /// <param name="copyBranchData"></param>
        /// <param name="ifFreePoint">If true, found main segments are ignored and all points are treated as free points</param>
        /// <param name="freePoints">Pairs of the first point and the offset value for the offsets where no main segment was found at any point</param>
        /// <returns></returns>
        public static Dictionary<XYZ, IList<KeyValuePair<ElementId, XYZ>>> SearchAllMainSegmentsByOffsetValue(UIDocument uidoc, ISelectionFilter inMainFilter, 
            List<XYZ> pointsOnMainSegments, List<Connector> startConnectorsOfBranches, List<XYZ> offsetValues, 
            List<MEPSystemType> systemClassificationOfBranches, CopyBranchData copyBranchData, [MarshalAs(UnmanagedType.U1)] bool ifFreePoint, ref List<KeyValuePair<XYZ, XYZ>> freePoints)
        {
            // freePoints must be non-null, because the internal method clears it before use.
            Dictionary<XYZ, IList<KeyValuePair<ElementId, XYZ>>> result = SearchAllMainSegmentsByOffsetValueInternal(uidoc, inMainFilter, pointsOnMainSegments,
                startConnectorsOfBranches, offsetValues, systemClassificationOfBranches, copyBranchData, ifFreePoint, ref freePoints);

            return result;
        }

        /// <summary>
        /// For every offset value, searches the main segments at the points on the main segments moved by that offset.
        /// The offset is applied relative to the level elevation of the first branch; the other points are moved by the same offset.
        /// Points where a main segment is found are stored with the id of that segment, other points are stored
        /// with the id of the branch's owner and the start connector's position at the target height.
        /// </summary>
        /// <param name="uidoc"></param>
        /// <param name="inMainFilter"></param>
        /// <param name="pointsOnMainSegments"></param>
        /// <param name="startConnectorsOfBranches"></param>
        /// <param name="offsetValues"></param>
        /// <param name="systemClassificationOfBranches"></param>
        /// <param name="copyBranchData"></param>
        /// <param name="ifFreePoint">If true, found main segments are ignored and all points are treated as free points</param>
        /// <param name="freePoints">Pairs of the first point and the offset value for the offsets where no main segment was found at any point</param>
        /// <returns></returns>
        private static Dictionary<XYZ, IList<KeyValuePair<ElementId, XYZ>>> SearchAllMainSegmentsByOffsetValueInternal(UIDocument uidoc, ISelectionFilter inMainFilter, 
            List<XYZ> pointsOnMainSegments, List<Connector> startConnectorsOfBranches, List<XYZ> offsetValues, 
            List<MEPSystemType> systemClassificationOfBranches, CopyBranchData copyBranchData, [MarshalAs(UnmanagedType.U1)] bool ifFreePoint, ref List<KeyValuePair<XYZ, XYZ>> freePoints)
        {
            #region Initialisation
            XYZ offset = null;
            
            Dictionary<XYZ, IList<KeyValuePair<ElementId, XYZ>>> result = null;

            // freePoints is cleared, not replaced, so the caller's list must already exist.
            freePoints.Clear();

            // These statics are shared with the mouse handlers and the element search. They are
            // reset at the end of this method.
            UIDoc = uidoc;
            allowedCategories = new List<BuiltInCategory>();
            allowedCategories.Add(BuiltInCategory.OST_DuctCurves);
            allowedCategories.Add(BuiltInCategory.OST_PipeCurves);
            allowedCategories.Add(BuiltInCategory.OST_CableTray);
            allowedCategories.Add(BuiltInCategory.OST_Conduit);

            ISelectionFilter curSelLogic = inMainFilter;
            
            if(curSelLogic == null)
            {
                curSelLogic = new CrossingElementSelectionFilter();
            }            
            #endregion

            // Keys are offset values, compared with XYZEqualityComparer, so an offset repeated in
            // offsetValues merges into one entry.
            result = new Dictionary<XYZ, IList<KeyValuePair<ElementId, XYZ>>>(new XYZEqualityComparer());

            // Create a rotation to the pointU
            Transform transform = Transform.CreateRotation(XYZ.BasisZ, copyBranchData.RotateAngle * Math.PI / 180);            

            // For every offset value, we create candidate lists of nearst MEPCurve based on given selection points
            foreach (XYZ pointU in offsetValues)
            {
                // The offset is recomputed for each offset value from its first point and then
                // reused for the remaining points.
                offset = new XYZ();

                List<XYZ> pointsOfMainSegments = new List<XYZ>();

                Dictionary<XYZ, IList<KeyValuePair<ElementId, XYZ>>> currDict = new Dictionary<XYZ, IList<KeyValuePair<ElementId, XYZ>>>(new XYZEqualityComparer());

                // startConnectorsOfBranches and systemClassificationOfBranches are indexed with
                // the same i, so they need at least as many entries as pointsOnMainSegments.
                for (int i = 0; i < pointsOnMainSegments.Count; i++)
                {
                    XYZ currPointOnSeg = pointsOnMainSegments[i];
                    double levelOfStartConnector = 0.0;

                    // Take the level elevation of the branch into account
                    CRevElement curBranchEle = new CRevElement(uidoc.Document, startConnectorsOfBranches[i].Owner.Id);
                    Autodesk.Revit.DB.Level curLevel = curBranchEle.level;
                    if (curLevel != null)
                    {
                        levelOfStartConnector = curLevel.ProjectElevation;
                    }

                    XYZ sp = null;
                    // The Z part of pointU is taken relative to the level of the first branch. For
                    // example, point (10,5,3), pointU (2,0,12) and level elevation 4 give target
                    // (12,5,11) and offset (2,0,8). A second point (20,5,3) then moves to
                    // (22,5,11) whatever its own level is.
                    XYZ pointOnTargetedLine = currPointOnSeg + pointU - new XYZ(0, 0, levelOfStartConnector);
                    if (i == 0)
                    {
                        offset = pointOnTargetedLine - currPointOnSeg;
                    }
                    else
                    {
                        pointOnTargetedLine = currPointOnSeg + offset;
                    }

                    Autodesk.Revit.DB.Element eleOnMainline = null;

                    // Restrict the search to the system type of the current branch
                    MEPSystemType systemTypeOfBranch = systemClassificationOfBranches[i];
                    // The system-type rule is added only when the selection filter is a
                    // CRevElementFilter; any other filter type is not combined into the search.
                    CRevElementFilter mainElementFilter = curSelLogic as CRevElementFilter;
                    CRevElementFilter searchElementFilter = new CRevElementFilter(uidoc.Document);
                    if (mainElementFilter != null)
                    {
                        searchElementFilter.combineFilter(mainElementFilter);
                        if (systemTypeOfBranch != null)
                        {
                            List<MEPSystemType> systemTypes = new List<MEPSystemType>();
                            systemTypes.Add(systemTypeOfBranch);
                            CRevMepSystemFilterRule systemRule = new CRevMepSystemFilterRule(systemTypes);
                            searchElementFilter.addRule(systemRule);
                        }
                    }

                    ISelectionFilter searchFilter = null;
                    if (searchElementFilter != null)
                    {
                        searchFilter = searchElementFilter;
                    }
                    else
                    {
                        searchFilter = curSelLogic;
                    }

                    // The search uses the static UIDoc that was set above from uidoc.
                    eleOnMainline = SearchMainElementByPos(UIDoc, pointOnTargetedLine, allowedCategories, searchFilter, false, ref sp);

                    // With ifFreePoint every point takes the free branch, even when a segment was
                    // found.
                    if (eleOnMainline != null && eleOnMainline.IsValidObject && !ifFreePoint)
                    {
                        // First Handle the invalid point, the point stored in the current dictionary is to be store in the 
                        // previous dictionary
                        if (currDict.Count != 0)
                        {
                            foreach (var pair in currDict)
                            {
                                if (!result.ContainsKey(pointU))
                                {
                                    result.Add(pointU, pair.Value);
                                }
                                else
                                {
                                    foreach (var valPair in pair.Value)
                                    {
                                        result[pointU].Add(valPair);
                                    }
                                }
                            }

                            // After the flush, free points that come later collect again in
                            // currDict and are added after the loop.
                            currDict.Clear();
                        }

                        if (!result.ContainsKey(pointU))
                        {
                            result.Add(pointU, new List<KeyValuePair<ElementId, XYZ>>());

                            KeyValuePair<ElementId, XYZ> pairForEle = new KeyValuePair<ElementId, XYZ>(eleOnMainline.Id, pointOnTargetedLine);

                            result[pointU].Add(pairForEle);
                        }
                        else
                        {
                            KeyValuePair<ElementId, XYZ> pairForEle = new KeyValuePair<ElementId, XYZ>(eleOnMainline.Id, pointOnTargetedLine);

                            result[pointU].Add(pairForEle);
                        }
                    }
                    else
                    {
                        // If no element founded, save the current point with the start point belongs to its branch as a free branch
                        if (!currDict.ContainsKey(pointU))
                        {
                            currDict.Add(pointU, new List<KeyValuePair<ElementId, XYZ>>());

                            Connector conn = startConnectorsOfBranches[i];
                            // A free point keeps the branch's own XY position and takes the target
                            // height, paired with the id of the branch owner rather than a main
                            // segment.
                            XYZ refPos = new XYZ(conn.Origin.X, conn.Origin.Y, pointOnTargetedLine.Z);

                            KeyValuePair<ElementId, XYZ> pairForEle = new KeyValuePair<ElementId, XYZ>(startConnectorsOfBranches[i].Owner.Id, refPos);

                            currDict[pointU].Add(pairForEle);
                        }
                        else
                        {
                            Connector conn = startConnectorsOfBranches[i];
                            XYZ refPos = new XYZ(conn.Origin.X, conn.Origin.Y, pointOnTargetedLine.Z);

                            KeyValuePair<ElementId, XYZ> pairForEle = new KeyValuePair<ElementId, XYZ>(startConnectorsOfBranches[i].Owner.Id, refPos);

                            currDict[pointU].Add(pairForEle);
                        }

                        // Target points are collected without duplicates. Their count equals the
                        // number of input points only when every point was free and all targets
                        // differ.
                        if(!pointsOfMainSegments.Contains(pointOnTargetedLine))
                        {
                            pointsOfMainSegments.Add(pointOnTargetedLine);
                        }
                    }
                }

                // If every point was free, only the first target and the offset are reported, and
                // the result gets no entry for this offset.
                if (pointsOfMainSegments.Count == pointsOnMainSegments.Count)
                {
                    // No main segment was found at any point of this offset
                    KeyValuePair<XYZ, XYZ> pairRepresentFreePoint = new KeyValuePair<XYZ, XYZ>(pointsOfMainSegments[0], pointU);
                    freePoints.Add(pairRepresentFreePoint);
                }
                else
                {
                    // Otherwise the remaining free points are appended after the found segments of
                    // this offset.
                    foreach (var pair in currDict)
                    {
                        if (!result.ContainsKey(pointU))
                        {
                            result.Add(pointU, pair.Value);
                        }
                        else
                        {
                            foreach (var valPair in pair.Value)
                            {
                                result[pointU].Add(valPair);
                            }
                        }
                    }
                }
            }

            // Clear the allowed Categories
            allowedCategories = null;
            // Clear the arrow data with every key part being null or default values
            ClearArrowData();
            // The arrow is deleted from the document here, so this cleanup runs inside the
            // caller's transaction context.
            bShowRectangleSelectWarning = false;

            return result;
        }

        #region Modeless Pick Windows Control
        /// <summary>
        /// Get the [Finish...] button in the UI hierarchy of Revit
        /// Click the [Finish...] button which will make picker [modal-less] window disappear
        /// </summary>
        private static unsafe void ClickFinish()
        {
            WindowTreeBuilder controlsBuilder = null;
            WindowTreeNode finishNode = null;
            // The window tree is rebuilt on every call, so the button is looked up fresh each
            // time.
            IntPtr hwnd = new IntPtr(GalbeFenModule.activeAddIn.WindowHandle.ToPointer());

            controlsBuilder = new WindowTreeBuilder(hwnd);
            controlsBuilder.BuildAllWindowsTree();
            finishNode = new WindowTreeNode();

            // Find the [Finish] button of point picker
            global::Module1.FindPickFinishBtn(controlsBuilder.RootNode, ref finishNode);

            IntPtr hwndObj = finishNode.Hwnd;
            if (hwndObj != IntPtr.Zero)
            {
                // The flag is raised before the message is sent, so the mouse-down handler that
                // the simulated click triggers does not record a box start.
                bClickedByProgramSimulation = true;

                // Send a button click to the [Finish] button
                global::Module1.SendMessage((global::HWND__*)hwndObj.ToPointer(), 0xf5, 0, 0);
            }
        }

        /// <summary>
        /// Delay a segment of time then click the finish button
        /// </summary>
        /// <param name="interval"></param>
        private static void EnableFinishTimer(int interval)
        {
            // The timer is created only once. Later calls reuse it with the interval from the
            // first call, and the interval argument is ignored.
            if(ClickFinishTimer == null)
            {
                ClickFinishTimer = new System.Timers.Timer(interval);
                // With AutoReset off, the timer fires once per start. Elapsed runs on a
                // thread-pool thread, not on the UI thread.
                ClickFinishTimer.AutoReset = false;

                ClickFinishTimer.Elapsed += FinishTimer_Elapsed;
            }

            ClickFinishTimer.Enabled = true;
            ClickFinishTimer.Start();
        }

        private static void FinishTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            ClickFinish();
        }
        #endregion

        #region Initialisation
        /// <summary>
        /// Re-initialise the state of all data
        /// </summary>
        private static void Initialize()
        {
            // The timer is dropped without being stopped or unsubscribed; an earlier instance that
            // was already started can still fire.
            ClickFinishTimer = null;
            bBoxSelectMode = false; // Used in Pick using PickBox
            bMouseDown = false; // Used in Pick using PickBox
            boxStartPt = null; // Used in Pick using PickBox, for Box-Selection
            boxEndPt = null; // Used in Pick using PickBox, for Box-Selection
            MousePt = null;
            bClickedByProgramSimulation = false; // A flag to indicate that mouse clicked is simulated by program not by user
            PostionCounter.Clear();
        }
        #endregion

        #region Pick Helpers
        /// <summary>
        /// Collects the elements of the branch which starts at the picked element and
        /// the connector where the branch starts
        /// </summary>
        private static void SearchAllElementsInBranch(Document revitDocument, KeyValuePair<ElementId, XYZ> selectedReference, ref List<ElementId> elementIdsInBranch, ref Connector startConnectorOfBranch)
        {
            XYZ pointOnSegment = selectedReference.Value;
            // Without a pick point, both outputs stay as the caller gave them.
            if (pointOnSegment == null)
                return;            

            CRevNetworkNew curNetwork = null;
            List<Autodesk.Revit.DB.Element> availableElements = null;
            CRevNetWorkBuilderNew networkBuilder = new CRevNetWorkBuilderNew();
            // This is set before any build call, because it changes how shunts and manifolds are
            // grouped for branch copying.
            networkBuilder.dealWithShuntAndManifoldForBranchCopy = true;

            Autodesk.Revit.DB.Element ductInBranch = revitDocument.GetElement(selectedReference.Key);
            CRevElement revEleInBranch = new CRevElement(ductInBranch);
            CRevConnector conn = null;
            CRevElement neibourEle = null;

            // conn is dereferenced just below, so the picked element must have at least one end
            // connector.
            GetStartConnectorAndElement(revitDocument, revEleInBranch, pointOnSegment, ref conn, ref neibourEle);

            availableElements = new List<Autodesk.Revit.DB.Element>();

            startConnectorOfBranch = conn.connector;

            // The neighbour is added first, so availableElements[0] is the neighbour when there is
            // one, and the picked element otherwise. The category checks below rely on this order.
            if (neibourEle != null)
            {
                availableElements.Add(neibourEle.element);
            }

            availableElements.Add(ductInBranch);

            BuiltInCategory eleCate = ElemId.GetCategoryValue(ductInBranch.Category.Id);

            if (eleCate == BuiltInCategory.OST_DuctCurves)
            {
                curNetwork = networkBuilder.buildDuctBranch(availableElements, false);
            }
            else if (eleCate == BuiltInCategory.OST_PipeCurves)
            {
                curNetwork = networkBuilder.buildPipeBranch(availableElements, false);
            }
            else if (eleCate == BuiltInCategory.OST_CableTray)
            {
                curNetwork = networkBuilder.buildBranch(availableElements, true, false);

                if (curNetwork != null)
                {
                    if (ElementBase.CategoryOf64(availableElements[0]) == -2008126L)  // cable tray + cable tray fitting
                    {
                        curNetwork.removeElement(availableElements[0]);
                    }
                    else if (ElementBase.CategoryOf64(availableElements[0]) == -2008130L) // cable tray + cable tray
                    {

                        // A neighbour that is itself a curve of the same kind is removed only when
                        // it is not the picked element, so the picked segment always stays in the
                        // network.
                        if (availableElements.Count > 1 && availableElements[0].Id != ductInBranch.Id)
                            curNetwork.removeElement(availableElements[0]);
                    }
                }
            }
            else if (eleCate == BuiltInCategory.OST_Conduit)
            {
                curNetwork = networkBuilder.buildBranch(availableElements, true, false);
                if (curNetwork != null)
                {
                    if (ElementBase.CategoryOf64(availableElements[0]) == -2008128L) // conduit + conduit fitting
                    {
                        curNetwork.removeElement(availableElements[0]);
                    }
                }
            }
            else
            {
                // Categories other than the four curve kinds produce an empty element list.
                return;
            }

            List<Autodesk.Revit.DB.Element> eleListInBranch = curNetwork.elements;
            if (eleListInBranch != null && eleListInBranch.Count > 0)
            {
                CRevElement revEle = new CRevElement(eleListInBranch[0]);

                // A leading element that is neither a curve nor a fitting, such as equipment at
                // the start, is dropped from the branch.
                if (!revEle.isCurve() && !revEle.isFitting())
                    eleListInBranch.RemoveAt(0);
            }

            foreach (var eleInBranch in eleListInBranch)
            {
                elementIdsInBranch.Add(eleInBranch.Id);
            }
        }

        /// <summary>
        /// Traverse Elements in branch including the first main trunk element which is traversed not by function [SearchAllElementsInBranch]
        /// </summary>
        private static void TraverseElements(CRevElement currentElement, CRevConnector currentConnector, [MarshalAs(UnmanagedType.U1)] bool bIsTraverseBranch, 
            ref List<ElementId> hasTraversedIds)
        {
            if (currentElement == null || currentConnector == null)
                return;

            if (hasTraversedIds == null)
                hasTraversedIds = new List<ElementId>();

            // In branch mode every connected element is visited once. In trunk mode the walk
            // passes only through fittings and ends at curves.
            if (bIsTraverseBranch)
            {
                if (hasTraversedIds.Contains(currentElement.ElemID))
                    return;
                else
                    hasTraversedIds.Add(currentElement.ElemID);
            }
            else
            {
                // For calcultating the main segment intersecting with this branch,
                // we should not only consider fittings
                if (!currentElement.isCurve() && !currentElement.isFitting())
                    return;
                else
                {
                    if (!hasTraversedIds.Contains(currentElement.ElemID))
                        hasTraversedIds.Add(currentElement.ElemID);

                    // Break point
                    if (currentElement.isCurve())
                        return;
                }
            }

            CRevConnectorSet connectorSet = currentElement.connectorSet();
            if (connectorSet != null && connectorSet.size > 0)
            {
                System.Diagnostics.Debug.Assert((connectorSet.size >= 1));

                foreach (CRevConnector connector in connectorSet)
                {
                    // Has reached the last connector of current element.
                    if (currentConnector.connector.Id == connector.connector.Id)
                        continue;

                    if (!connector.connector.IsConnected)
                        continue;

                    CRevConnector secondConnector = connector.neighbour();
                    CRevElement secondEle = connector.neighbourElement();
                    if (secondConnector != null && secondEle != null)
                    {
                        if (bIsTraverseBranch)
                        {
                            TraverseElements(secondEle, secondConnector, true, ref hasTraversedIds);
                        }
                        else
                        {
                            // A neighbouring curve is recorded without recursion, so each path
                            // stops at the first main segment it reaches.
                            if (secondEle.isCurve())
                            {
                                if (!hasTraversedIds.Contains(secondEle.ElemID))
                                    hasTraversedIds.Add(secondEle.ElemID);
                            }
                            else
                            {
                                // For calcultating the main segment intersecting with this branch,
                                // we should not only consider fittings
                                if (!currentElement.isCurve() && !currentElement.isFitting())
                                    continue;
                                else
                                    TraverseElements(secondEle, secondConnector, false, ref hasTraversedIds);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Get the element whose faces are hit by the ray line nearest to its start point, and that hit point
        /// </summary>
        private static void GetNearestElementAndIntersectPt(IList<Autodesk.Revit.DB.Element> elementList,Line rayLine, ref Autodesk.Revit.DB.Element nearestElement, ref XYZ intersectPoint)
        {
            // nearestElement and intersectPoint are written only when some face is hit, so the
            // caller's values stay otherwise.
            double minDistance = double.MaxValue;

            XYZ interPoint = null; 
            // Distances are measured from the ray's first end point.
            XYZ sp = rayLine.GetEndPoint(0);

            foreach (Autodesk.Revit.DB.Element ele in elementList)
            {
                CRevElement eleest = new CRevElement(ele);
                CRevElementGeometry eleGeo = eleest.geometry;

                List<Autodesk.Revit.DB.Face> faces = eleGeo.faces;
                if (faces == null || faces.Count == 0)
                    continue;
                
                foreach (Autodesk.Revit.DB.Face face in faces)
                {
                    interPoint = CRevGeomUtils.intersectLineWithFaceNearest(rayLine, face, sp);
                    if (interPoint == null)
                    {
                        continue;
                    }

                    double dist = sp.DistanceTo(interPoint);
                    if (dist < minDistance)
                    {
                        minDistance = dist;
                        nearestElement = ele;
                        intersectPoint = interPoint;
                    }
                }
            }
        }

        /// <summary>
        /// Clear all data which is user to decide the direction of branch elements
        /// </summary>
        private static void ClearArrowData()
        {
            snapMEPCurveId = null;
            snapArrowDirection = null;

            if (arrowDirectShape != null && arrowDirectShape.IsValidObject)
            {
                // Document.Delete needs an open transaction in Revit.
                UIDoc.Document.Delete(arrowDirectShape.Id);
            }

            arrowDirectShape = null;
        }

        /// <summary>
        /// Get the correct connector and the current connector's neighbour element
        /// </summary>
        private static void GetStartConnectorAndElement(Document revitDocument, CRevElement selectedElement, XYZ targetPt, ref CRevConnector inConnector, ref CRevElement inNeighbourElement)
        {
            CRevConnectorSet conns = selectedElement.endConnectors;
            if (conns == null || conns.size == 0)
                return;

            // By default the end nearest the pick point starts the branch.
            inConnector = conns.nearestConnector(targetPt);
            inNeighbourElement = inConnector.neighbourElement();

            // If current branch is a parallel to the view direction in a non-3D view, It should give priority to the Tee or Cross based
            // structure to become the base of calculation in case of collapse reference between elements
            Autodesk.Revit.DB.View curActiveView = revitDocument.ActiveView;
            // In a plan or section view, a curve that runs along the view direction shows both
            // ends at the same screen point, so the nearest end is ambiguous and the fitting types
            // decide instead.
            if (curActiveView.ViewType != ViewType.ThreeD)
            {
                XYZ horFaceVector = curActiveView.ViewDirection;
                CRevCurveElement curCurve = new CRevCurveElement(selectedElement.element);
                if (curCurve != null && CRevGeomUtils.isParallel(horFaceVector, curCurve.direction, 0.1))
                {
                    CRevConnector anotherConn = conns.farthestConnector(targetPt);
                    CRevElement anotherNeighbourEle = anotherConn.neighbourElement();

                    CRevDetailedElement secondEleDetail = inNeighbourElement as CRevDetailedElement;
                    CRevDetailedElement firstEleDetail = anotherNeighbourEle as CRevDetailedElement;

                    // Preference goes to the end whose neighbour is a tee or cross. When only one
                    // side is a detailed element, its type alone decides.
                    if(secondEleDetail != null || firstEleDetail != null)
                    {
                        if (secondEleDetail == null)
                        {
                            int firstPartType = firstEleDetail.partType;
                            if (IsTeeOrCross(firstPartType))
                            {
                                inConnector = anotherConn;
                                inNeighbourElement = anotherNeighbourEle;
                            }
                        }
                        else if (firstEleDetail == null)
                        {
                            int secondPartType = secondEleDetail.partType;
                            if (!IsTeeOrCross(secondPartType))
                            {
                                inConnector = anotherConn;
                                inNeighbourElement = anotherNeighbourEle;
                            }
                        }
                        else if (secondEleDetail != null && firstEleDetail != null)
                        {
                            int secondPartType = secondEleDetail.partType;
                            int firstPartType = firstEleDetail.partType;

                            // When both neighbours are detailed elements, the far end is taken
                            // only if it has the tee or cross and the near end does not.
                            if (IsTeeOrCross(firstPartType) && !IsTeeOrCross(secondPartType))
                            {
                                inConnector = anotherConn;
                                inNeighbourElement = anotherNeighbourEle;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Judge if the current part type is a Tee or Cross type
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private static bool IsTeeOrCross(int partType)
        {
            // Several groups of part types all return true; any value not listed counts as neither
            // tee nor cross.
            switch (partType)
            {
                case 6:
                case 8:
                case 10:
                case 11:
                case 21:
                case 22:
                case 25:
                case 26:
                case 24:
                case 27:
                case 38:
                case 46:
                    return true;

                case 30:
                case 37:
                case 45:
                    return true;

                case 31:
                    return true;

                default:
                    break;
            }

            return false;
        }


        /// <summary>
        /// Returns the point on the element's location line nearest to ptIn, or null for elements
        /// without a straight location curve.
        /// </summary>
        private static XYZ GetSegmentProjectPoint(Autodesk.Revit.DB.Element ele, XYZ ptIn)
        {
            XYZ intersectPt;

            if (ele == null)
                return null;

            LocationCurve lc = ele.Location as LocationCurve;
            if (lc == null)
                return null;

            Autodesk.Revit.DB.Line sysLine = lc.Curve as Autodesk.Revit.DB.Line;

            if (sysLine == null)
                return null;

            // Projecting onto a bound line gives the nearest point within the segment, so the
            // result can be an end point.
            IntersectionResult iResult = sysLine.Project(ptIn);
            intersectPt = iResult.XYZPoint;

            return intersectPt;
        }

        #endregion Pick Helpers
    }
}
