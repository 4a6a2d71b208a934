/*
 * Connects two to four selected curve segments (pipes, ducts, cable trays) by choosing a routine
 * from a connect style and handing it the segments, then returns a ConnectState.
 * connectMainSegmentsInternal wraps that routine in a transaction group and makes at most two
 * passes. The second pass re-detects the style and sets m_isTryingSecondTime, which widens the
 * overlap tolerance. After a successful pass it deletes previously attached fittings that are left
 * with no end neighbours. Each style routine opens its own transaction and commits or rolls it
 * back. The private helpers load fitting families by rfa name from a folder under the program-data
 * path, then orient, resize and connect tee, cross, zigzag and reducer instances, copy insulation
 * and cable tray service type, and collect the fittings chained between segments.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit;
using Autodesk.Revit.DB.Structure;
using System.Windows.Shapes;
using Welvidor.RevitAPI.Common;
using Welvidor.BelviLix.Modify;
using BelviLixPluginsInteraction;
using BelviLixModifyUtility;
using System.Threading;
using BelviLix.Modify.UI;
using NorroVan;

namespace Welvidor.BelviLix.Modify
{
    public partial class SegmentConnectInterfaceUtils
    {
        /// <summary>
        /// Kept so getCurDoc can ask for the active document on every call instead of relying only
        /// on the document captured at construction.
        /// </summary>
        private UIApplication m_uiApplication;
        private UIDocument m_uiDocument;
        /// <summary>
        /// Document captured at construction; getCurDoc returns it only when the application or its
        /// active UI document is null at call time.
        /// </summary>
        private Document m_document;
        /// <summary>
        /// Sub-folder name appended to the program-data path; the fitting family files are looked
        /// up inside it.
        /// </summary>
        private String RFAFolder = @"ModifyRFAs";
        /// <summary>
        /// Full folder path for the fitting family files, ending in a backslash, built once in the
        /// constructor and passed to every family load.
        /// </summary>
        private String m_RFAPath;
        /// <summary>
        /// Defaults to true. While true, SetErrorFailureHandling and
        /// connectStyleTwoParallelConcentric install the shared error failure handling on each
        /// connect transaction. SetIgnoreErrorWaring can turn this off.
        /// </summary>
        private bool m_ignoreErrorWaring = true;
        /// <summary>
        /// True only during the second pass of connectMainSegmentsInternal, from the start of that
        /// pass until its style routine returns normally. getToleranceForOverlappedTwoLine reads it
        /// to widen the overlap tolerance.
        /// </summary>
        private bool m_isTryingSecondTime = false;
        public SegmentConnectInterfaceUtils(UIApplication uiApp, String programdataPath)
        {
            m_uiApplication = uiApp;
            // The constructor requires an active UI document: if ActiveUIDocument is null, the
            // next line throws a NullReferenceException.
            m_uiDocument = uiApp.ActiveUIDocument;
            m_document = m_uiDocument.Document;
            String split_flag = @"\";
            // Example: a programdataPath of C:\Data gives C:\Data\ModifyRFAs\. The trailing
            // separator lets file names be appended directly.
            m_RFAPath = programdataPath + split_flag + RFAFolder + split_flag;
            // GC.KeepAlive only keeps this instance reachable up to this call and has no effect on
            // results. The same call recurs before most returns in the class.
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Runs the whole connect operation. Angles arrive in degrees and are passed on in radians
        /// as a candidate list. The first pass uses the caller's style. If it does not succeed,
        /// everything is rolled back and a second pass runs with a style re-detected from the
        /// segments and wider tolerances. On success, fittings that were previously attached
        /// between the segments and are now dangling are deleted, and the group is assimilated so
        /// the user sees one undoable change.
        /// </summary>
        public Welvidor.BelviLix.Common.ConnectState connectMainSegmentsInternal(Welvidor.BelviLix.Common.ConnectStyle connectStyle, List<Autodesk.Revit.DB.Element> mainSegments, double angleSelected, bool canSelectOtherAngle, double switchAngle, BelviLixFittings mcFittings)
        {
            // Clears a static flag on the transaction interaction helper before any transaction
            // starts. The flag stays false after this method returns.
            BelviLixPluginsInteraction.RevitTransactionInteraction.g_canUseFailureDefinitionId = false;
            // Converts degrees to radians. Example: 45 becomes about 0.7854 and 90 becomes about
            // 1.5708.
            double angle = angleSelected * Math.PI / 180;
            double switchAng = switchAngle * Math.PI / 180;
            List<double> angleOptions = new List<double>();
            // The selected angle is always first, so the style routines try it before the switch
            // angle.
            angleOptions.Insert(0, angle);
            // The switch angle is added only when the caller allows another angle and it differs
            // from the selected one by more than 0.0001 rad. Example: 45 and 90 give [0.785,
            // 1.571]. Example: 45 and 45 give just [0.785].
            if (canSelectOtherAngle == true && Math.Abs(angle - switchAng) > 0.0001)
            {
                angleOptions.Add(switchAng);
            }
            // Returned when neither pass sets any other state.
            Welvidor.BelviLix.Common.ConnectState res = Welvidor.BelviLix.Common.ConnectState.UnkownError;

            // tryTimes counts failed passes: 0 is the first pass, 1 the second. The loop also
            // stops as soon as a pass succeeds.
            int tryTimes = 0;
            while (tryTimes <= 1 && res != Welvidor.BelviLix.Common.ConnectState.Successful)
            {
                if (tryTimes == 1)
                {
                    m_isTryingSecondTime = true;
                    // Replaces the caller's style with the one checkSegmentConnectStyle returns
                    // for the same segments, so the second pass may use a different routine.
                    connectStyle = checkSegmentConnectStyle(mainSegments);
                }
                // The group spans the style routine's own transaction and the delete transaction
                // below, so a failed pass can be rolled back as a whole and a successful one
                // merged.
                TransactionGroup transGroup = new TransactionGroup(getCurDoc());
                try
                {
                    transGroup.Start("Delete and connect fitting");
                    Transaction delTrans = new Transaction(getCurDoc());
                    // Collected before connecting because the style routines change connectivity.
                    // The set holds fittings chained off the segment ends that face each other,
                    // and each is tested for dangling ends after success.
                    HashSet <ElementId> connectFittings = GetCommonFittings(mainSegments);
                    try
                    {
                        // Dispatch on style. Parallel and non-coplanar styles receive the angle
                        // candidates; coplanar styles decide fitting geometry themselves.
                        if (connectStyle == Welvidor.BelviLix.Common.ConnectStyle.TwoParallelConcentric)
                        {
                            res = connectStyleTwoParallelConcentric(mainSegments, mcFittings);
                        }
                        else if (connectStyle == Welvidor.BelviLix.Common.ConnectStyle.TwoParallelNotConcentric)
                        {
                            res = connectStyleTwoParallelNotConcentric(mainSegments, angleOptions, mcFittings, true);
                        }
                        else if (connectStyle == Welvidor.BelviLix.Common.ConnectStyle.TwoCoplaneElbow)
                        {
                            res = connectStyleTwoCoplaneIntersection(mainSegments, mcFittings);
                        }
                        else if (connectStyle == Welvidor.BelviLix.Common.ConnectStyle.TwoCoplaneBranch)
                        {
                            res = connectStyleTwoCoplaneBranch(mainSegments, mcFittings);
                        }
                        else if (connectStyle == Welvidor.BelviLix.Common.ConnectStyle.ThreeCoplaneBranch)
                        {
                            res = connectStyleThreeCoplaneBranch(mainSegments, mcFittings);
                        }
                        else if (connectStyle == Welvidor.BelviLix.Common.ConnectStyle.FourCoplaneBranch)
                        {
                            res = connectStyleFourCoplaneBranch(mainSegments, mcFittings);
                        }
                        else if (connectStyle == Welvidor.BelviLix.Common.ConnectStyle.TwoNonCoplanar)
                        {
                            res = connectStyleTwoNonCoplanar(mainSegments, angleOptions, mcFittings);
                        }
                        else if (connectStyle == Welvidor.BelviLix.Common.ConnectStyle.ThreeNonCoplanar)
                        {
                            res = connectStyleThreeNonCoplanar(mainSegments, angleOptions, mcFittings);
                        }
                        else if (connectStyle == Welvidor.BelviLix.Common.ConnectStyle.FourNonCoplanar)
                        {
                            res = connectStyleFourNonCoplanar(mainSegments, angleOptions, mcFittings);
                        }
                        else
                        {
                            // An unrecognised style throws. The outer catch turns this into
                            // UnkownError with no second pass.
                            throw new Exception();
                        }

                        if (m_isTryingSecondTime == true)
                        {
                            m_isTryingSecondTime = false;
                        }
                    }
                    catch (System.Exception e)
                    {
                        // Rethrows to the outer catch, which rolls back the group and returns
                        // UnkownError.
                        throw e;
                    }

                    if (res == Welvidor.BelviLix.Common.ConnectState.Successful)
                    {
                        try
                        {
                            delTrans.Start("Delete fitting");
                            // Deletes each previously attached fitting that still exists but has
                            // no end neighbours any more. A fitting the new connection still uses
                            // keeps its neighbours and survives. A null lookup means the style
                            // routine already removed it.
                            foreach (ElementId connIt in connectFittings)
                            {
                                if (connIt != ElementId.InvalidElementId)
                                {
                                    Autodesk.Revit.DB.Element fitting = m_document.GetElement(connIt);
                                    if (fitting == null)
                                    {
                                        continue;
                                    }
                                    CRevElement cfitting = new CRevElement(fitting);
                                    CRevConnectorSet endConnectset = cfitting.endNeighbours;
                                    if (endConnectset == null || endConnectset.size == 0)
                                    {
                                        getCurDoc().Delete(connIt);
                                    }
                                }
                            }
                            delTrans.Commit();
                        }
                        catch (System.Exception e)
                        {
                            // Undoes partial deletions before rethrowing. The outer catch then
                            // rolls back the whole group, including the successful connection.
                            if (delTrans.HasStarted())
                            {
                                delTrans.RollBack();
                            }
                            throw e;
                        }
                        // Assimilate merges the group's committed transactions into one. Only a
                        // Committed result ends the loop here.
                        if (transGroup.Assimilate() == TransactionStatus.Committed)
                        {
                            break;
                        }
                    }
                    else
                    {
                        // Rolls back whatever the style routine committed on this pass, then
                        // counts the failure. After the second failure the loop exits with that
                        // pass's state.
                        transGroup.RollBack();
                        tryTimes++;
                    }
                }
                catch (System.Exception)
                {
                    // Any exception in a pass rolls back the group and returns UnkownError
                    // immediately, without trying a second pass.
                    if (transGroup.HasStarted())
                    {
                        transGroup.RollBack();
                    }

                    GC.KeepAlive(this);
                    return Welvidor.BelviLix.Common.ConnectState.UnkownError;
                }
            }

            // Successful after a committed assimilation, otherwise the failing state left by the
            // last pass that ran.
            return res;
        }

        /// <summary>
        /// Two collinear segments. If shape and all dimensions match, the segments are joined into
        /// one. Otherwise a transition fitting is placed. A failed transition reports
        /// NoFittinginProject when a still-valid segment's type has no active transition fitting
        /// for its size. Any other failure rolls back and returns UnkownError or RevitCommitError.
        /// If the transaction cannot be started, nothing is done and UnkownError is returned.
        /// </summary>
        public Welvidor.BelviLix.Common.ConnectState connectStyleTwoParallelConcentric(List<Autodesk.Revit.DB.Element> mainSegments, BelviLixFittings mcFittings)
        {
            Autodesk.Revit.DB.Element firstElem = mainSegments[0];
            Autodesk.Revit.DB.Element secondElem = mainSegments[1];

            Welvidor.BelviLix.Common.ConnectState res = Welvidor.BelviLix.Common.ConnectState.UnkownError;
            var connectTrans = new Transaction(getCurDoc());
            if (connectTrans.Start("Connect") == TransactionStatus.Started)
            {
                if (m_ignoreErrorWaring)
                {
                    // Reads the ignore flag directly, which has the same effect as calling
                    // SetErrorFailureHandling.
                    RevitTransactionInteraction.SetErrorFailureHandling(connectTrans);
                }
                GC.KeepAlive(this);
                try
                {
                    var firstSegmentElement = new CRevCurveElement(firstElem);
                    var secondSegmentElement = new CRevCurveElement(secondElem);
                    // Shape is compared first; the full dimension comparison then decides between
                    // a plain join and a transition.
                    if ((firstSegmentElement.dimensions.Shape == secondSegmentElement.dimensions.Shape)
                        && firstSegmentElement.dimensions.Equals(secondSegmentElement.dimensions))
                    {
                        // A false join result leaves res as UnkownError, and the transaction is
                        // rolled back further down.
                        bool joinRes = firstSegmentElement.join(secondSegmentElement);
                        if (joinRes)
                        {
                            if (connectTrans.Commit() == TransactionStatus.Committed)
                            {
                                res = Welvidor.BelviLix.Common.ConnectState.Successful;
                            }
                            else
                            {
                                // A failed commit is reported as RevitCommitError. The transaction
                                // is no longer Started, so the rollback below is skipped.
                                res = Welvidor.BelviLix.Common.ConnectState.RevitCommitError;
                            }
                        }
                    }
                    else
                    {
                        bool transRes = ConnectTwoSegmentsWithTransition(firstSegmentElement, secondSegmentElement, mcFittings);
                        if (transRes)
                        {
                            if (connectTrans.Commit() == TransactionStatus.Committed)
                            {
                                return Welvidor.BelviLix.Common.ConnectState.Successful;
                            }
                            else
                            {
                                res = Welvidor.BelviLix.Common.ConnectState.RevitCommitError;
                            }
                        }

                        // Checks the routing preferences for a transition fitting that fits each
                        // still-valid segment's dimensions. A missing one on either segment
                        // reports NoFittinginProject, which tells the caller the project lacks a
                        // fitting rather than the geometry being wrong.
                        if ((firstSegmentElement.isValid &&
                        firstSegmentElement.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Transitions, firstSegmentElement.dimensions) == null)
                            ||
                            (secondSegmentElement.isValid &&
                            secondSegmentElement.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Transitions, secondSegmentElement.dimensions) == null))
                        {
                            res = Welvidor.BelviLix.Common.ConnectState.NoFittinginProject;
                            if (connectTrans.GetStatus() == TransactionStatus.Started)
                            {
                                connectTrans.RollBack();
                            }
                            return Welvidor.BelviLix.Common.ConnectState.NoFittinginProject;
                        }
                    }
                    if (connectTrans.GetStatus() == TransactionStatus.Started)
                    {
                        connectTrans.RollBack();
                    }
                }
                catch (System.Exception)
                {
                    if (connectTrans.GetStatus() == TransactionStatus.Started)
                    {
                        connectTrans.RollBack();
                    }
                    return Welvidor.BelviLix.Common.ConnectState.UnkownError;
                }
            }

            GC.KeepAlive(this);
            return res;
        }

        /// <summary>
        /// Four segments meeting in one plane are joined with a cross. Segments are first paired so
        /// that a collinear pair can be found. Then, for each candidate collinear pair, the pair
        /// with the largest cross-section becomes the main run, larger end first, and the other
        /// pair becomes the branches, smaller first. The first successful commit wins. A failed
        /// attempt returns NoFittinginProject when any valid segment lacks a cross rule. Otherwise
        /// it falls through to the next candidate in the same open transaction.
        /// </summary>
        public Welvidor.BelviLix.Common.ConnectState connectStyleFourCoplaneBranch(List<Autodesk.Revit.DB.Element> mainSegments, BelviLixFittings mcFittings)
        {
            Autodesk.Revit.DB.Element elem1 = mainSegments[0];
            Autodesk.Revit.DB.Element elem2 = mainSegments[1];
            Autodesk.Revit.DB.Element elem3 = mainSegments[2];
            Autodesk.Revit.DB.Element elem4 = mainSegments[3];

            Welvidor.BelviLix.Common.ConnectState res = Welvidor.BelviLix.Common.ConnectState.UnkownError;
            Transaction connectTrans = new Transaction(getCurDoc());
            try
            {
                if (connectTrans.Start("Connect") == TransactionStatus.Started)
                {
                    SetErrorFailureHandling(connectTrans);
                    CRevCurveElement twoSegmentElement1 = new CRevCurveElement(elem1);
                    CRevCurveElement twoSegmentElement2 = new CRevCurveElement(elem2);
                    CRevCurveElement parallelSegmentElement1 = new CRevCurveElement(elem3);
                    CRevCurveElement parallelSegmentElement2 = new CRevCurveElement(elem4);

                    // A single-pass block; break leaves it early. When element 2 is parallel to
                    // neither element 3 nor element 4, the roles stay as assigned, except that if
                    // 3 and 4 are parallel, elements 1 and 3 exchange roles. When element 2 is
                    // parallel to element 3 or 4, the first two roles are swapped to (2, 1) and 3
                    // and 4 stay as the second pair.
                    do
                    {
                        if (!CRevGeomUtils.isParallel(twoSegmentElement2.direction, parallelSegmentElement1.direction, 0.1) && !CRevGeomUtils.isParallel(twoSegmentElement2.direction, parallelSegmentElement2.direction, 0.1))
                        {
                            if (CRevGeomUtils.isParallel(parallelSegmentElement1.direction, parallelSegmentElement2.direction, 0.1))
                            {
                                parallelSegmentElement1 = new CRevCurveElement(elem1);
                                twoSegmentElement1 = new CRevCurveElement(elem3);
                            }

                            break;
                        }

                        twoSegmentElement1 = new CRevCurveElement(elem2);
                        twoSegmentElement2 = new CRevCurveElement(elem1);
                    }
                    while (false);

                    bool connectFourSegmentRes = false;

                    // First candidate: the first pair is parallel within 0.1 and lies on one line.
                    if (CRevGeomUtils.isParallel(twoSegmentElement1.direction, twoSegmentElement2.direction, 0.1) && GeomUtils.isTwoElementOnLine(twoSegmentElement1, twoSegmentElement2))
                    {
                        // The collinear pair is the main run when either of its members is at
                        // least as large as both members of the other pair. Example: areas of 0.5
                        // and 0.3 against 0.2 and 0.4 give the main run (0.5, 0.3) and the
                        // branches (0.2, 0.4).
                        if ((global::BelviLix.Plugins.RevitEx.Geometry.Greaterthan_Or_Equal(twoSegmentElement1.dimensions.Area(), parallelSegmentElement1.dimensions.Area()) && global::BelviLix.Plugins.RevitEx.Geometry.Greaterthan_Or_Equal(twoSegmentElement1.dimensions.Area(), parallelSegmentElement2.dimensions.Area()))
                            || (global::BelviLix.Plugins.RevitEx.Geometry.Greaterthan_Or_Equal(twoSegmentElement2.dimensions.Area(), parallelSegmentElement1.dimensions.Area()) && global::BelviLix.Plugins.RevitEx.Geometry.Greaterthan_Or_Equal(twoSegmentElement2.dimensions.Area(), parallelSegmentElement2.dimensions.Area())))
                        {
                            if (global::BelviLix.Plugins.RevitEx.Geometry.Greaterthan_Or_Equal(twoSegmentElement1.dimensions.Area(), twoSegmentElement2.dimensions.Area()))
                            {
                                if (parallelSegmentElement1.dimensions.Area() < parallelSegmentElement2.dimensions.Area())
                                {
                                    connectFourSegmentRes = ConnectFourSegmentsWithCrossFitting(twoSegmentElement1, twoSegmentElement2, parallelSegmentElement1, parallelSegmentElement2, mcFittings);
                                }
                                else
                                {
                                    connectFourSegmentRes = ConnectFourSegmentsWithCrossFitting(twoSegmentElement1, twoSegmentElement2, parallelSegmentElement2, parallelSegmentElement1, mcFittings);
                                }
                            }
                            else
                            {
                                if (parallelSegmentElement1.dimensions.Area() < parallelSegmentElement2.dimensions.Area())
                                {
                                    connectFourSegmentRes = ConnectFourSegmentsWithCrossFitting(twoSegmentElement2, twoSegmentElement1, parallelSegmentElement1, parallelSegmentElement2, mcFittings);
                                }
                                else
                                {
                                    connectFourSegmentRes = ConnectFourSegmentsWithCrossFitting(twoSegmentElement2, twoSegmentElement1, parallelSegmentElement2, parallelSegmentElement1, mcFittings);
                                }
                            }
                        }
                        else
                        {
                            // Otherwise the other pair becomes the main run, larger first, and the
                            // collinear pair supplies the branches, smaller first.
                            if (global::BelviLix.Plugins.RevitEx.Geometry.Greaterthan_Or_Equal(parallelSegmentElement1.dimensions.Area(), parallelSegmentElement2.dimensions.Area()))
                            {
                                if (twoSegmentElement1.dimensions.Area() < twoSegmentElement2.dimensions.Area())
                                {
                                    connectFourSegmentRes = ConnectFourSegmentsWithCrossFitting(parallelSegmentElement1, parallelSegmentElement2, twoSegmentElement1, twoSegmentElement2, mcFittings);
                                }
                                else
                                {
                                    connectFourSegmentRes = ConnectFourSegmentsWithCrossFitting(parallelSegmentElement1, parallelSegmentElement2, twoSegmentElement2, twoSegmentElement1, mcFittings);
                                }
                            }
                            else
                            {
                                if (twoSegmentElement1.dimensions.Area() < twoSegmentElement2.dimensions.Area())
                                {
                                    connectFourSegmentRes = ConnectFourSegmentsWithCrossFitting(parallelSegmentElement2, parallelSegmentElement1, twoSegmentElement1, twoSegmentElement2, mcFittings);
                                }
                                else
                                {
                                    connectFourSegmentRes = ConnectFourSegmentsWithCrossFitting(parallelSegmentElement2, parallelSegmentElement1, twoSegmentElement2, twoSegmentElement1, mcFittings);
                                }
                            }
                        }

                        // Success commits and returns at once. A failed commit only records
                        // RevitCommitError, which the checks below may replace.
                        if (connectFourSegmentRes)
                        {
                            if (connectTrans.Commit() == TransactionStatus.Committed)
                            {
                                res = Welvidor.BelviLix.Common.ConnectState.Successful;
                                return Welvidor.BelviLix.Common.ConnectState.Successful;
                            }
                            else
                            {
                                res = Welvidor.BelviLix.Common.ConnectState.RevitCommitError;
                            }
                        }

                        // Any valid segment whose type has no active cross fitting for its size
                        // ends the search with NoFittinginProject after rolling back.
                        if (twoSegmentElement1.isValid && twoSegmentElement1.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Crosses, twoSegmentElement1.dimensions) == null
                            || twoSegmentElement2.isValid && twoSegmentElement2.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Crosses, twoSegmentElement2.dimensions) == null
                            || parallelSegmentElement1.isValid && parallelSegmentElement1.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Crosses, parallelSegmentElement1.dimensions) == null
                            || parallelSegmentElement2.isValid && parallelSegmentElement2.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Crosses, parallelSegmentElement2.dimensions) == null)
                        {
                            res = Welvidor.BelviLix.Common.ConnectState.NoFittinginProject;
                            if (connectTrans.GetStatus() == TransactionStatus.Started)
                            {
                                connectTrans.RollBack();
                            }
                            return Welvidor.BelviLix.Common.ConnectState.NoFittinginProject;
                        }
                    }

                    // Second candidate: the first segment of the first pair is collinear with the
                    // first segment of the second pair, so those two form the straight run.
                    if (CRevGeomUtils.isParallel(twoSegmentElement1.direction, parallelSegmentElement1.direction, 0.1) && GeomUtils.isTwoElementOnLine(twoSegmentElement1, parallelSegmentElement1))
                    {
                        // Same size rule as above. Either member of the collinear pair must be at
                        // least as large as both remaining segments for the pair to be the main
                        // run. Within each pair the larger goes first for the main run and the
                        // smaller first for the branches.
                        if ((global::BelviLix.Plugins.RevitEx.Geometry.Greaterthan_Or_Equal(twoSegmentElement1.dimensions.Area(), twoSegmentElement2.dimensions.Area()) && global::BelviLix.Plugins.RevitEx.Geometry.Greaterthan_Or_Equal(twoSegmentElement1.dimensions.Area(), parallelSegmentElement2.dimensions.Area()))
                            || (global::BelviLix.Plugins.RevitEx.Geometry.Greaterthan_Or_Equal(parallelSegmentElement1.dimensions.Area(), twoSegmentElement2.dimensions.Area()) && global::BelviLix.Plugins.RevitEx.Geometry.Greaterthan_Or_Equal(parallelSegmentElement1.dimensions.Area(), parallelSegmentElement2.dimensions.Area())))
                        {
                            if (global::BelviLix.Plugins.RevitEx.Geometry.Greaterthan_Or_Equal(twoSegmentElement1.dimensions.Area(), parallelSegmentElement1.dimensions.Area()))
                            {
                                if (twoSegmentElement2.dimensions.Area() < parallelSegmentElement2.dimensions.Area())
                                {
                                    connectFourSegmentRes = ConnectFourSegmentsWithCrossFitting(twoSegmentElement1, parallelSegmentElement1, twoSegmentElement2, parallelSegmentElement2, mcFittings);
                                }
                                else
                                {
                                    connectFourSegmentRes = ConnectFourSegmentsWithCrossFitting(twoSegmentElement1, parallelSegmentElement1, parallelSegmentElement2, twoSegmentElement2, mcFittings);
                                }
                            }
                            else
                            {
                                if (twoSegmentElement2.dimensions.Area() < parallelSegmentElement2.dimensions.Area())
                                {
                                    connectFourSegmentRes = ConnectFourSegmentsWithCrossFitting(parallelSegmentElement1, twoSegmentElement1, twoSegmentElement2, parallelSegmentElement2, mcFittings);
                                }
                                else
                                {
                                    connectFourSegmentRes = ConnectFourSegmentsWithCrossFitting(parallelSegmentElement1, twoSegmentElement1, parallelSegmentElement2, twoSegmentElement2, mcFittings);
                                }
                            }
                        }
                        else
                        {
                            if (global::BelviLix.Plugins.RevitEx.Geometry.Greaterthan_Or_Equal(twoSegmentElement2.dimensions.Area(), parallelSegmentElement2.dimensions.Area()))
                            {
                                if (twoSegmentElement1.dimensions.Area() < parallelSegmentElement1.dimensions.Area())
                                {
                                    connectFourSegmentRes = ConnectFourSegmentsWithCrossFitting(twoSegmentElement2, parallelSegmentElement2, twoSegmentElement1, parallelSegmentElement1, mcFittings);
                                }
                                else
                                {
                                    connectFourSegmentRes = ConnectFourSegmentsWithCrossFitting(twoSegmentElement2, parallelSegmentElement2, parallelSegmentElement1, twoSegmentElement1, mcFittings);
                                }
                            }
                            else
                            {
                                if (twoSegmentElement1.dimensions.Area() < parallelSegmentElement1.dimensions.Area())
                                {
                                    connectFourSegmentRes = ConnectFourSegmentsWithCrossFitting(parallelSegmentElement2, twoSegmentElement2, twoSegmentElement1, parallelSegmentElement1, mcFittings);
                                }
                                else
                                {
                                    connectFourSegmentRes = ConnectFourSegmentsWithCrossFitting(parallelSegmentElement2, twoSegmentElement2, parallelSegmentElement1, twoSegmentElement1, mcFittings);
                                }
                            }
                        }

                        if (connectFourSegmentRes)
                        {
                            if (connectTrans.Commit() == TransactionStatus.Committed)
                            {
                                res = Welvidor.BelviLix.Common.ConnectState.Successful;
                                return Welvidor.BelviLix.Common.ConnectState.Successful;
                            }
                            else
                            {
                                res = Welvidor.BelviLix.Common.ConnectState.RevitCommitError;
                            }
                        }

                        if (twoSegmentElement1.isValid && twoSegmentElement1.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Crosses, twoSegmentElement1.dimensions) == null
                            || twoSegmentElement2.isValid && twoSegmentElement2.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Crosses, twoSegmentElement2.dimensions) == null
                            || parallelSegmentElement1.isValid && parallelSegmentElement1.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Crosses, parallelSegmentElement1.dimensions) == null
                            || parallelSegmentElement2.isValid && parallelSegmentElement2.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Crosses, parallelSegmentElement2.dimensions) == null)
                        {
                            res = Welvidor.BelviLix.Common.ConnectState.NoFittinginProject;
                            if (connectTrans.GetStatus() == TransactionStatus.Started)
                            {
                                connectTrans.RollBack();
                            }
                            return Welvidor.BelviLix.Common.ConnectState.NoFittinginProject;
                        }
                    }

                    // Third candidate: the first segment of the first pair is collinear with the
                    // second segment of the second pair.
                    if (CRevGeomUtils.isParallel(twoSegmentElement1.direction, parallelSegmentElement2.direction, 0.1) && GeomUtils.isTwoElementOnLine(twoSegmentElement1, parallelSegmentElement2))
                    {
                        if ((global::BelviLix.Plugins.RevitEx.Geometry.Greaterthan_Or_Equal(twoSegmentElement1.dimensions.Area(), twoSegmentElement2.dimensions.Area()) && global::BelviLix.Plugins.RevitEx.Geometry.Greaterthan_Or_Equal(twoSegmentElement1.dimensions.Area(), parallelSegmentElement1.dimensions.Area()))
                            || (global::BelviLix.Plugins.RevitEx.Geometry.Greaterthan_Or_Equal(parallelSegmentElement2.dimensions.Area(), twoSegmentElement2.dimensions.Area()) && global::BelviLix.Plugins.RevitEx.Geometry.Greaterthan_Or_Equal(parallelSegmentElement2.dimensions.Area(), parallelSegmentElement1.dimensions.Area())))
                        {
                            if (global::BelviLix.Plugins.RevitEx.Geometry.Greaterthan_Or_Equal(twoSegmentElement1.dimensions.Area(), parallelSegmentElement2.dimensions.Area()))
                            {
                                if (twoSegmentElement2.dimensions.Area() < parallelSegmentElement1.dimensions.Area())
                                {
                                    connectFourSegmentRes = ConnectFourSegmentsWithCrossFitting(twoSegmentElement1, parallelSegmentElement2, twoSegmentElement2, parallelSegmentElement1, mcFittings);
                                }
                                else
                                {
                                    connectFourSegmentRes = ConnectFourSegmentsWithCrossFitting(twoSegmentElement1, parallelSegmentElement2, parallelSegmentElement1, twoSegmentElement2, mcFittings);
                                }
                            }
                            else
                            {
                                if (twoSegmentElement2.dimensions.Area() < parallelSegmentElement1.dimensions.Area())
                                {
                                    connectFourSegmentRes = ConnectFourSegmentsWithCrossFitting(parallelSegmentElement2, twoSegmentElement1, twoSegmentElement2, parallelSegmentElement1, mcFittings);
                                }
                                else
                                {
                                    connectFourSegmentRes = ConnectFourSegmentsWithCrossFitting(parallelSegmentElement2, twoSegmentElement1, parallelSegmentElement1, twoSegmentElement2, mcFittings);
                                }
                            }
                        }
                        else
                        {
                            if (global::BelviLix.Plugins.RevitEx.Geometry.Greaterthan_Or_Equal(twoSegmentElement2.dimensions.Area(), parallelSegmentElement1.dimensions.Area()))
                            {
                                if (twoSegmentElement1.dimensions.Area() < parallelSegmentElement2.dimensions.Area())
                                {
                                    connectFourSegmentRes = ConnectFourSegmentsWithCrossFitting(twoSegmentElement2, parallelSegmentElement1, twoSegmentElement1, parallelSegmentElement2, mcFittings);
                                }
                                else
                                {
                                    connectFourSegmentRes = ConnectFourSegmentsWithCrossFitting(twoSegmentElement2, parallelSegmentElement1, parallelSegmentElement2, twoSegmentElement1, mcFittings);
                                }
                            }
                            else
                            {
                                if (twoSegmentElement1.dimensions.Area() < parallelSegmentElement2.dimensions.Area())
                                {
                                    connectFourSegmentRes = ConnectFourSegmentsWithCrossFitting(parallelSegmentElement1, twoSegmentElement2, twoSegmentElement1, parallelSegmentElement2, mcFittings);
                                }
                                else
                                {
                                    connectFourSegmentRes = ConnectFourSegmentsWithCrossFitting(parallelSegmentElement1, twoSegmentElement2, parallelSegmentElement2, twoSegmentElement1, mcFittings);
                                }
                            }
                        }

                        if (connectFourSegmentRes)
                        {
                            if (connectTrans.Commit() == TransactionStatus.Committed)
                            {
                                res = Welvidor.BelviLix.Common.ConnectState.Successful;
                                return Welvidor.BelviLix.Common.ConnectState.Successful;
                            }
                            else
                            {
                                res = Welvidor.BelviLix.Common.ConnectState.RevitCommitError;
                            }
                        }

                        if (twoSegmentElement1.isValid && twoSegmentElement1.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Crosses, twoSegmentElement1.dimensions) == null
                            || twoSegmentElement2.isValid && twoSegmentElement2.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Crosses, twoSegmentElement2.dimensions) == null
                            || parallelSegmentElement1.isValid && parallelSegmentElement1.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Crosses, parallelSegmentElement1.dimensions) == null
                            || parallelSegmentElement2.isValid && parallelSegmentElement2.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Crosses, parallelSegmentElement2.dimensions) == null)
                        {
                            res = Welvidor.BelviLix.Common.ConnectState.NoFittinginProject;
                            if (connectTrans.GetStatus() == TransactionStatus.Started)
                            {
                                connectTrans.RollBack();
                            }
                            return Welvidor.BelviLix.Common.ConnectState.NoFittinginProject;
                        }
                    }

                    // No candidate matched or succeeded, so the open transaction is discarded and
                    // res keeps UnkownError, or RevitCommitError after a failed commit.
                    if (connectTrans.GetStatus() == TransactionStatus.Started)
                    {
                        connectTrans.RollBack();
                    }
                }
            }
            catch (System.Exception)
            {
                // Exceptions are absorbed after a rollback; res keeps whatever state it had
                // reached.
                if (connectTrans.GetStatus() == TransactionStatus.Started)
                {
                    connectTrans.RollBack();
                }
            }

            GC.KeepAlive(this);

            return res;
        }

        /// <summary>
        /// Four segments not in one plane are split into two groups of mutually parallel segments.
        /// The first pairing whose two pairs are both parallel within 0.1 is handed to
        /// connectTwoParalleGroupSegment with the angle candidates. Only that first matching
        /// pairing is tried. No pairing leaves UnkownError. Exceptions are absorbed and the state
        /// reached so far is returned. No transaction is opened here.
        /// </summary>
        public Welvidor.BelviLix.Common.ConnectState connectStyleFourNonCoplanar(List<Autodesk.Revit.DB.Element> mainSegments, List<double> angleOptions, BelviLixFittings mcFittings)
        {
            Autodesk.Revit.DB.Element elem1 = mainSegments[0];
            Autodesk.Revit.DB.Element elem2 = mainSegments[1];
            Autodesk.Revit.DB.Element elem3 = mainSegments[2];
            Autodesk.Revit.DB.Element elem4 = mainSegments[3];

            Welvidor.BelviLix.Common.ConnectState res = Welvidor.BelviLix.Common.ConnectState.UnkownError;
            try
            {
                CRevCurveElement crevCurve1 = new CRevCurveElement(elem1);
                CRevCurveElement crevCurve2 = new CRevCurveElement(elem2);
                CRevCurveElement crevCurve3 = new CRevCurveElement(elem3);
                CRevCurveElement crevCurve4 = new CRevCurveElement(elem4);
                // Pairing (1,2)+(3,4); the else-if chain means later pairings are tried only when
                // this one does not match.
                if (CRevGeomUtils.isParallel(crevCurve1.direction, crevCurve2.direction, 0.1) && CRevGeomUtils.isParallel(crevCurve3.direction, crevCurve4.direction, 0.1))
                {
                    List<CRevCurveElement> firstGroupSegment = new List<CRevCurveElement>();
                    firstGroupSegment.Add(crevCurve1);
                    firstGroupSegment.Add(crevCurve2);
                    List<CRevCurveElement> secondGroupSegment = new List<CRevCurveElement>();
                    secondGroupSegment.Add(crevCurve3);
                    secondGroupSegment.Add(crevCurve4);
                    res = connectTwoParalleGroupSegment(firstGroupSegment, secondGroupSegment, angleOptions, mcFittings);
                    if (res == Welvidor.BelviLix.Common.ConnectState.Successful)
                    {
                        GC.KeepAlive(this);
                        return Welvidor.BelviLix.Common.ConnectState.Successful;
                    }
                }
                else if (CRevGeomUtils.isParallel(crevCurve1.direction, crevCurve3.direction, 0.1) && CRevGeomUtils.isParallel(crevCurve2.direction, crevCurve4.direction, 0.1))
                {
                    List<CRevCurveElement> firstGroupSegment = new List<CRevCurveElement>();
                    firstGroupSegment.Add(crevCurve1);
                    firstGroupSegment.Add(crevCurve3);
                    List<CRevCurveElement> secondGroupSegment = new List<CRevCurveElement>();
                    secondGroupSegment.Add(crevCurve2);
                    secondGroupSegment.Add(crevCurve4);
                    res = connectTwoParalleGroupSegment(firstGroupSegment, secondGroupSegment, angleOptions, mcFittings);
                    if (res == Welvidor.BelviLix.Common.ConnectState.Successful)
                    {
                        GC.KeepAlive(this);
                        return Welvidor.BelviLix.Common.ConnectState.Successful;
                    }
                }
                else if (CRevGeomUtils.isParallel(crevCurve1.direction, crevCurve4.direction, 0.1) && CRevGeomUtils.isParallel(crevCurve2.direction, crevCurve3.direction, 0.1))
                {
                    List<CRevCurveElement> firstGroupSegment = new List<CRevCurveElement>();
                    firstGroupSegment.Add(crevCurve1);
                    firstGroupSegment.Add(crevCurve4);
                    List<CRevCurveElement> secondGroupSegment = new List<CRevCurveElement>();
                    secondGroupSegment.Add(crevCurve2);
                    secondGroupSegment.Add(crevCurve3);
                    res = connectTwoParalleGroupSegment(firstGroupSegment, secondGroupSegment, angleOptions, mcFittings);
                    if (res == Welvidor.BelviLix.Common.ConnectState.Successful)
                    {
                        GC.KeepAlive(this);
                        return Welvidor.BelviLix.Common.ConnectState.Successful;
                    }
                }
            }
            catch (System.Exception)
            {

            }
            return res;
        }

        /// <summary>
        /// Controls whether later connect transactions get the shared error failure handling. It
        /// affects only transactions started after the call.
        /// </summary>
        public void SetIgnoreErrorWaring(bool flag)
        {
            m_ignoreErrorWaring = flag;
        }

        /// <summary>
        /// Installs the shared error failure handling on the given transaction only while
        /// m_ignoreErrorWaring is true; otherwise the transaction is left as is.
        /// </summary>
        public void SetErrorFailureHandling(Transaction tran)
        {
            if (m_ignoreErrorWaring)
            {
                RevitTransactionInteraction.SetErrorFailureHandling(tran);
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Returns, in feet, how far apart two overlapping lines may be and still count as
        /// overlapping. Rectangular: half the first curve's width on the first pass, double it on
        /// the second. Round: the larger outer diameter on the first pass, doubled on the second.
        /// 304.8 converts millimetres to Revit's internal feet. Example: width 400 mm gives 0.656
        /// ft, then 2.625 ft. Example: diameters 100 and 150 mm give 0.492 ft, then 0.984 ft.
        /// </summary>
        private double getToleranceForOverlappedTwoLine(CRevCurveElement firstCurve, CRevCurveElement secondCurve)
        {
            double res = 0.0;
            if (GeomUtils.isRectangularCurve(firstCurve))
            {
                if (m_isTryingSecondTime == false)
                {
                    res = firstCurve.width_mm * 0.5 / 304.8;
                }
                else
                {
                    res = firstCurve.width_mm * 2.0 / 304.8;
                }
            }
            else
            {
                // Starts from the first diameter and switches to the second when the second is
                // larger or equal; equal values give the same result.
                double max_diameter = firstCurve.outerDiameter_mm;
                if (firstCurve.outerDiameter_mm <= secondCurve.outerDiameter_mm)
                {
                    max_diameter = secondCurve.outerDiameter_mm;
                }

                if (m_isTryingSecondTime == false)
                {
                    res = max_diameter / 304.8;
                }
                else
                {
                    res = max_diameter*2.0 / 304.8;
                }
            }

            return res;
        }

        /// <summary>
        /// Each getter below reads an rfa file name from the resource table by key and loads the
        /// family symbol through LoadAndGetSymbolByRfaFileName, so the family lands in the current
        /// document from the fitting folder.
        /// </summary>
        private Autodesk.Revit.DB.FamilySymbol getDuctYTeeFitting()
        {
            String DuctFittingYTeeName = NorroVanRes.ResourceManager.GetString("DuctYTeeFittingName");
            GC.KeepAlive(this);
            return LoadAndGetSymbolByRfaFileName(DuctFittingYTeeName);
        }

        private Autodesk.Revit.DB.FamilySymbol getRoundDuctYTeeFitting()
        {
            String DuctFittingYTeeName = NorroVanRes.ResourceManager.GetString("RoundDuctYTeeFittingName");
            GC.KeepAlive(this);
            return LoadAndGetSymbolByRfaFileName(DuctFittingYTeeName);
        }

        private Autodesk.Revit.DB.FamilySymbol getDuctTeeFitting()
        {
            String DuctFittingTeeName = NorroVanRes.ResourceManager.GetString("DuctTeeFittingName");
            GC.KeepAlive(this);
            return LoadAndGetSymbolByRfaFileName(DuctFittingTeeName);
        }

        private Autodesk.Revit.DB.FamilySymbol getRoundDuctTeeFitting()
        {
            String DuctFittingTeeName = NorroVanRes.ResourceManager.GetString("RoundDuctTeeFittingName");
            GC.KeepAlive(this);
            return LoadAndGetSymbolByRfaFileName(DuctFittingTeeName);
        }

        private Autodesk.Revit.DB.FamilySymbol getRectDuctZigzagFitting()
        {
            String DuctFittingZigzagName = NorroVanRes.ResourceManager.GetString("RectDuctZigzagFittingName");
            GC.KeepAlive(this);
            return LoadAndGetSymbolByRfaFileName(DuctFittingZigzagName);
        }

        private Autodesk.Revit.DB.FamilySymbol getRoundDuctZigzagFitting()
        {
            String DuctFittingZigzagName = NorroVanRes.ResourceManager.GetString("RoundDuctZigzagFittingName");
            GC.KeepAlive(this);
            return LoadAndGetSymbolByRfaFileName(DuctFittingZigzagName);
        }

        /// <summary>
        /// The ladder flag switches from the channel cable tray family to the ladder one; the same
        /// pattern repeats in the cable tray getters below.
        /// </summary>
        private Autodesk.Revit.DB.FamilySymbol getCableTeeFitting(bool isLadder)
        {
            String cableTeeFittingName = NorroVanRes.ResourceManager.GetString("CableTrayChannelTeeFittngName");
            if (isLadder)
            {
                cableTeeFittingName = NorroVanRes.ResourceManager.GetString("CableTrayLadderTeeFittngName");
            }
            GC.KeepAlive(this);
            return LoadAndGetSymbolByRfaFileName(cableTeeFittingName);
        }

        /// <summary>
        /// Rectangular duct cross; getRoundDuctCrossFitting below supplies the round variant.
        /// </summary>
        private Autodesk.Revit.DB.FamilySymbol getDuctCrossFitting()
        {
            String DuctCrossFittingName = NorroVanRes.ResourceManager.GetString("DuctCrossFittingName");
            GC.KeepAlive(this);
            return LoadAndGetSymbolByRfaFileName(DuctCrossFittingName);
        }

        private Autodesk.Revit.DB.FamilySymbol getRoundDuctCrossFitting()
        {
            String DuctCrossFittingName = NorroVanRes.ResourceManager.GetString("RoundDuctCrossFittingName");
            GC.KeepAlive(this);
            return LoadAndGetSymbolByRfaFileName(DuctCrossFittingName);
        }

        private Autodesk.Revit.DB.FamilySymbol getCableCrossFitting(bool isLadder)
        {
            String cableTeeFittingName = NorroVanRes.ResourceManager.GetString("CableTrayChannelCrossFittngName");
            if (isLadder)
            {
                cableTeeFittingName = NorroVanRes.ResourceManager.GetString("CableTrayLadderCrossFittngName");
            }
            GC.KeepAlive(this);
            return LoadAndGetSymbolByRfaFileName(cableTeeFittingName);
        }

        /// <summary>
        /// The eccentric reducer for rectangular ducts. ConnectTwoSegmentsWithTransition injects it
        /// as the top transition rule when duct reducers are enabled.
        /// </summary>
        private Autodesk.Revit.DB.FamilySymbol getDuctRectEccentricReducerFitting()
        {
            String DuctRectEccentricReducerName = NorroVanRes.ResourceManager.GetString("DuctRectEccentricReducerName");
            GC.KeepAlive(this);
            return LoadAndGetSymbolByRfaFileName(DuctRectEccentricReducerName);
        }

        /// <summary>
        /// Used by ConnectWithRoundDuctReducerFitting, which places this reducer by hand rather
        /// than through routing preferences.
        /// </summary>
        private Autodesk.Revit.DB.FamilySymbol getDuctRoundEccentricReducerFitting()
        {
            String DuctRoundEccentricReducerName = NorroVanRes.ResourceManager.GetString("DuctRoundEccentricReducerName");
            GC.KeepAlive(this);
            return LoadAndGetSymbolByRfaFileName(DuctRoundEccentricReducerName);
        }

        /// <summary>
        /// Rectangular-to-round duct transition. ConnectTwoSegmentsWithTransition adds it as the
        /// top rule of its routing preference group when the two ducts differ in shape.
        /// </summary>
        private Autodesk.Revit.DB.FamilySymbol getDuctRectAndRoundReducerFitting()
        {
            String DuctRectAndRoundReducerName = NorroVanRes.ResourceManager.GetString("DuctRectAndRoundReducerName");
            GC.KeepAlive(this);
            return LoadAndGetSymbolByRfaFileName(DuctRectAndRoundReducerName);
        }

        /// <summary>
        /// ConnectTwoSegmentsWithTransition assigns this as the cable tray type's Transition while
        /// connecting, then restores the previous one.
        /// </summary>
        private Autodesk.Revit.DB.FamilySymbol getCableTrayEccentricReducerFitting(bool isLadder)
        {
            String cableTrayEccentricReducerName = NorroVanRes.ResourceManager.GetString("CableTrayChannelEccentricReducerFittngName");
            if (isLadder)
            {
                cableTrayEccentricReducerName = NorroVanRes.ResourceManager.GetString("CableTrayLadderEccentricReducerFittngName");
            }
            GC.KeepAlive(this);
            return LoadAndGetSymbolByRfaFileName(cableTrayEccentricReducerName);
        }

        private Autodesk.Revit.DB.FamilySymbol getDuctRectReducingBendFitting()
        {
            String DuctRectReducingBendName = NorroVanRes.ResourceManager.GetString("DuctRectReducingBendName");
            GC.KeepAlive(this);
            return LoadAndGetSymbolByRfaFileName(DuctRectReducingBendName);
        }

        private Autodesk.Revit.DB.FamilySymbol getDuctRoundReducingBendFitting()
        {
            String DuctRectReducingBendName = NorroVanRes.ResourceManager.GetString("DuctRoundReducingBendName");
            GC.KeepAlive(this);
            return LoadAndGetSymbolByRfaFileName(DuctRectReducingBendName);
        }

        private Autodesk.Revit.DB.FamilySymbol getCableTrayInnerReducingBendFitting(bool isLadder)
        {
            String cableTrayInnerReducingBendName = NorroVanRes.ResourceManager.GetString("CableTrayChannelInnerReducingBendName");
            if (isLadder)
            {
                cableTrayInnerReducingBendName = NorroVanRes.ResourceManager.GetString("CableTrayLadderInnerReducingBendName");
            }
            GC.KeepAlive(this);
            return LoadAndGetSymbolByRfaFileName(cableTrayInnerReducingBendName);
        }

        private Autodesk.Revit.DB.FamilySymbol getCableTrayOuterReducingBendFitting(bool isLadder)
        {
            String cableTrayOuterReducingBendName = NorroVanRes.ResourceManager.GetString("CableTrayChannelOuterReducingBendName");
            if (isLadder)
            {
                cableTrayOuterReducingBendName = NorroVanRes.ResourceManager.GetString("CableTrayLadderOuterReducingBendName");
            }
            GC.KeepAlive(this);
            return LoadAndGetSymbolByRfaFileName(cableTrayOuterReducingBendName);
        }

        private Autodesk.Revit.DB.FamilySymbol getCableTrayHoriReducingBendFitting(bool isLadder)
        {
            String cableTrayHoriReducingBendName = NorroVanRes.ResourceManager.GetString("CableTrayChannelHoriReducingBendName");
            if (isLadder)
            {
                cableTrayHoriReducingBendName = NorroVanRes.ResourceManager.GetString("CableTrayLadderHoriReducingBendName");
            }
            GC.KeepAlive(this);
            return LoadAndGetSymbolByRfaFileName(cableTrayHoriReducingBendName);
        }

        private Autodesk.Revit.DB.FamilySymbol getCableTrayHoriZigzagFitting(bool isLadder)
        {
            String cableTrayHoriZigzafName = NorroVanRes.ResourceManager.GetString("CableTrayChannelHoriZigzagName");
            if (isLadder)
            {
                cableTrayHoriZigzafName = NorroVanRes.ResourceManager.GetString("CableTrayLadderHoriZigzagName");
            }
            GC.KeepAlive(this);
            return LoadAndGetSymbolByRfaFileName(cableTrayHoriZigzafName);
        }

        /// <summary>
        /// Air terminal taps use a separate family key; every other tap uses the plain rectangular
        /// tap.
        /// </summary>
        private Autodesk.Revit.DB.FamilySymbol getDuctRectTapFitting(bool isAirTerminal)
        {
            String ductRectTapName = "";
            if (isAirTerminal == false)
            {
                ductRectTapName = NorroVanRes.ResourceManager.GetString("DuctRectTapName");
            }
            else
            {
                ductRectTapName = NorroVanRes.ResourceManager.GetString("DuctAirTerminalRectTapName");
            }
            GC.KeepAlive(this);
            return LoadAndGetSymbolByRfaFileName(ductRectTapName);
        }

        /// <summary>
        /// Pipe tees and crosses in mechanical threaded and mechanical coupling variants follow the
        /// same load pattern.
        /// </summary>
        private Autodesk.Revit.DB.FamilySymbol getTeeMechanicalThreadedFitting()
        {
            String DuctFittingTeeName = NorroVanRes.ResourceManager.GetString("PipeTeeMechanicalThreadName");
            GC.KeepAlive(this);
            return LoadAndGetSymbolByRfaFileName(DuctFittingTeeName);
        }

        private Autodesk.Revit.DB.FamilySymbol getCrossMechanicalThreadedFitting()
        {
            String DuctFittingXName = NorroVanRes.ResourceManager.GetString("PipeCrossMechanicalThreadName");
            GC.KeepAlive(this);
            return LoadAndGetSymbolByRfaFileName(DuctFittingXName);
        }

        private Autodesk.Revit.DB.FamilySymbol getTeeMechanicalCouplingFitting()
        {
            String DuctFittingTeeName = NorroVanRes.ResourceManager.GetString("PipeTeeMechanicalCouplingName");
            GC.KeepAlive(this);
            return LoadAndGetSymbolByRfaFileName(DuctFittingTeeName);
        }

        private Autodesk.Revit.DB.FamilySymbol getCrossMechanicalCouplingFitting()
        {
            String DuctFittingXName = NorroVanRes.ResourceManager.GetString("PipeCrossMechanicalCouplingName");
            GC.KeepAlive(this);
            return LoadAndGetSymbolByRfaFileName(DuctFittingXName);
        }

        /// <summary>
        /// Sanitary stream fittings: tee, wye and cross, each also in a clamp variant.
        /// </summary>
        private Autodesk.Revit.DB.FamilySymbol getSanitaryTeeFitting()
        {

            String DuctFittingTeeName = NorroVanRes.ResourceManager.GetString("PipeSanitaryStreamTee");
            GC.KeepAlive(this);
            return LoadAndGetSymbolByRfaFileName(DuctFittingTeeName);
        }

        private Autodesk.Revit.DB.FamilySymbol getSanitaryWyeFitting()
        {

            String DuctFittingYName = NorroVanRes.ResourceManager.GetString("PipeSanitaryStreamWye");
            GC.KeepAlive(this);
            return LoadAndGetSymbolByRfaFileName(DuctFittingYName);
        }

        private Autodesk.Revit.DB.FamilySymbol getSanitaryCrossFitting()
        {

            String DuctFittingXName = NorroVanRes.ResourceManager.GetString("PipeSanitaryStreamCross");
            GC.KeepAlive(this);
            return LoadAndGetSymbolByRfaFileName(DuctFittingXName);
        }

        private Autodesk.Revit.DB.FamilySymbol getSanitaryClampTeeFitting()
        {

            String DuctFittingClampTeeName = NorroVanRes.ResourceManager.GetString("PipeSanitaryStreamClampTee");
            GC.KeepAlive(this);
            return LoadAndGetSymbolByRfaFileName(DuctFittingClampTeeName);
        }

        private Autodesk.Revit.DB.FamilySymbol getSanitaryClampWyeFitting()
        {

            String DuctFittingClampWyeName = NorroVanRes.ResourceManager.GetString("PipeSanitaryStreamClampWye");
            GC.KeepAlive(this);
            return LoadAndGetSymbolByRfaFileName(DuctFittingClampWyeName);
        }

        private Autodesk.Revit.DB.FamilySymbol getSanitaryClampCrossFitting()
        {

            String DuctFittingClampXName = NorroVanRes.ResourceManager.GetString("PipeSanitaryStreamClampCross");
            GC.KeepAlive(this);
            return LoadAndGetSymbolByRfaFileName(DuctFittingClampXName);
        }

        /// <summary>
        /// Orients a placed sanitary tee to two main curve ends and one branch end, sizes its
        /// connectors and connects them. The wrapper's bool conversion gates the work. A missing
        /// branch connector, a failed rotation or an InvalidOperationException returns false. Other
        /// exceptions propagate. Parameters are copied from the curve owning mainCurveConn1.
        /// </summary>
        private bool ConnectWithSanitaryTeeFitting(CRevProductElement teeElem, CRevConnector branchCurveConn, CRevConnector mainCurveConn1, CRevConnector mainCurveConn2)
        {
            if ((bool)teeElem)
            {
                using (var curveElem = new CRevCurveElement(mainCurveConn1.owner))
                {
                    {
                        XYZ teeLocPt = teeElem.locationPoint;
                        CRevConnector teeBranchConn = teeElem.branchConnectors().connectorAt(0);
                        if (teeBranchConn == null)
                        {
                            GC.KeepAlive(this);
                            return false;
                        }

                        try
                        {
                            CRevConnector teeMainConn = teeElem.mainConnectors().connectorAt(0);
                            // Picks the main connector whose cross product with the branch
                            // direction points up (+Z, tolerance 0.1). If the first does not, the
                            // second is used, which fixes the tee's handedness before rotating.
                            if (teeMainConn.direction.CrossProduct(teeBranchConn.direction).Normalize().IsAlmostEqualTo(XYZ.BasisZ, 0.1) == false)
                            {
                                teeMainConn = teeElem.mainConnectors().connectorAt(1);
                            }
                            var rotateMainConn = mainCurveConn1;
                            // Rotates so the chosen tee connectors face the given curve
                            // connectors. The move back to the stored location point keeps the tee
                            // at its placed spot after rotating about its own frame.
                            bool transRes = teeElem.rotate(teeMainConn, rotateMainConn, teeBranchConn, branchCurveConn);
                            if (transRes == false)
                            {
                                GC.KeepAlive(this);
                                return false;
                            }

                            teeElem.moveTo(teeLocPt);
                            // Regeneration makes connector directions and origins reflect the
                            // rotation before they are compared below.
                            teeElem.OwnerDocument.Regenerate();
                            Thread _thread = Thread.CurrentThread;
                            CultureInfo _culture = _thread.CurrentCulture;
                            // Connector sizes are written while the thread culture is en-US; the
                            // previous culture is put back just before returning true.
                            if (_thread.CurrentCulture.Name != "en-US")
                            {
                                _thread.CurrentCulture = new CultureInfo("en-US");
                            }
                            teeBranchConn.size = branchCurveConn.size;

                            CRevConnector mainNedighbourConn1 = null;
                            CRevConnector mainNedighbourConn2 = null;

                            // A tee main connector facing opposite to a curve end is the one that
                            // mates with it, so it takes that curve's size. A side with no
                            // opposite-facing connector stays null and is left unconnected below.
                            foreach (CRevConnector mainCRevConn in teeElem.mainConnectors())
                            {
                                if (mainCRevConn.isOppositeDirection(mainCurveConn1.direction))
                                {
                                    mainCRevConn.size = mainCurveConn1.size;
                                    mainNedighbourConn1 = mainCRevConn;
                                }
                                if (mainCRevConn.isOppositeDirection(mainCurveConn2.direction))
                                {
                                    mainCRevConn.size = mainCurveConn2.size;
                                    mainNedighbourConn2 = mainCRevConn;
                                }
                            }

                            teeElem.OwnerDocument.Regenerate();
                            // The curve end is pulled onto the fitting connector's origin first,
                            // so that ConnectTo or the transition joins coincident points.
                            branchCurveConn.connector.Origin = teeBranchConn.connector.Origin;
                            // When the sizes still differ, a transition fitting is inserted
                            // between the two instead of connecting them directly.
                            if (branchCurveConn.isReducerNeededWith(teeBranchConn))
                            {
                                CRevCurveElement.connectWithTransition(branchCurveConn, teeBranchConn);
                            }
                            else
                            {
                                teeBranchConn.connector.ConnectTo(branchCurveConn.connector);
                            }

                            if ((bool)mainNedighbourConn1)
                            {
                                mainCurveConn1.connector.Origin = mainNedighbourConn1.connector.Origin;
                                if (mainCurveConn1.isReducerNeededWith(mainNedighbourConn1))
                                {
                                    CRevCurveElement.connectWithTransition(mainCurveConn1, mainNedighbourConn1);
                                }
                                else
                                {
                                    mainNedighbourConn1.connector.ConnectTo(mainCurveConn1.connector);
                                }
                            }

                            if ((bool)mainNedighbourConn2)
                            {
                                mainCurveConn2.connector.Origin = mainNedighbourConn2.connector.Origin;
                                if (mainCurveConn2.isReducerNeededWith(mainNedighbourConn2))
                                {
                                    CRevCurveElement.connectWithTransition(mainCurveConn2, mainNedighbourConn2);
                                }
                                else
                                {
                                    mainNedighbourConn2.connector.ConnectTo(mainCurveConn2.connector);
                                }
                            }

                            _thread.CurrentCulture = _culture;
                            // Parameters are inherited from the first main curve, then the fitting
                            // recomputes its own.
                            teeElem.inheritParameters(curveElem);
                            teeElem.updateParameters();
                            GC.KeepAlive(this);
                            return true;
                        }
                        catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                        {
                            GC.KeepAlive(this);
                            return false;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Orients a placed sanitary cross to two main and two branch curve ends. The fitting
        /// connectors are first identified by their placement directions: -X and +X are main 1 and
        /// main 2. The branches are told apart by which side of main 1 they lie on, compared with
        /// the curves' plane normal. After rotating, each fitting connector is re-matched to the
        /// curve end it faces, sized and connected. Returns false when either branch connector is
        /// missing or the rotation fails.
        /// </summary>
        private bool ConnectWithSanitaryCrossFitting(CRevProductElement crossElem, CRevConnector mainCurveConn1, CRevConnector mainCurveConn2, CRevConnector branchCurveConn1, CRevConnector branchCurveConn2)
        {
            if ((bool)crossElem)
            {
                using (var curveElem = new CRevCurveElement(mainCurveConn1.owner))
                {
                    {
                        // Normal of the plane spanned by the first main and first branch curve
                        // ends, used as the reference for which side a branch is on.
                        var xDirection = mainCurveConn1.direction.CrossProduct(branchCurveConn1.direction).Normalize();
                        XYZ xLocPt = crossElem.locationPoint;
                        CRevConnector mainConn1Conn = null;
                        CRevConnector mainConn2Conn = null;
                        foreach (CRevConnector xConn in crossElem.mainConnectors())
                        {
                            if (xConn.direction.IsAlmostEqualTo(XYZ.BasisX))
                            {
                                mainConn2Conn = xConn;
                            }
                            else if (xConn.direction.IsAlmostEqualTo(-XYZ.BasisX))
                            {
                                mainConn1Conn = xConn;
                            }
                        }

                        CRevConnector branchConn1Conn = null;
                        CRevConnector branchConn2Conn = null;

                        var branchConnectorSet = crossElem.endConnectors;
                        foreach (CRevConnector xConn in branchConnectorSet)
                        {
                            // Connectors parallel to main 1 (within 0.1) are the mains, so they
                            // are skipped when looking for branches.
                            if (CRevGeomUtils.isParallel(xConn.direction, mainConn1Conn.direction, 0.1))
                            {
                                continue;
                            }

                            // A branch whose cross product with main 1 matches the curves' normal
                            // within 1e-6 becomes branch 1; any other branch becomes branch 2.
                            if (mainConn1Conn.direction.CrossProduct(xConn.direction).Normalize().IsAlmostEqualTo(xDirection, 1e-06))
                            {
                                branchConn1Conn = xConn;
                            }
                            else
                            {
                                branchConn2Conn = xConn;
                            }
                        }

                        if (branchConn1Conn == null)
                        {
                            GC.KeepAlive(this);
                            return false;
                        }
                        if (branchConn2Conn == null)
                        {
                            GC.KeepAlive(this);
                            return false;
                        }
                        var rotateMainConn = mainCurveConn1;
                        var rotateBranchConn = branchCurveConn1;

                        bool transRes = crossElem.rotate(mainConn1Conn, rotateMainConn, branchConn1Conn, rotateBranchConn);
                        if (transRes == false)
                        {
                            GC.KeepAlive(this);
                            return false;
                        }

                        crossElem.moveTo(xLocPt);
                        crossElem.OwnerDocument.Regenerate();
                        Thread _thread = Thread.CurrentThread;
                        CultureInfo _culture = _thread.CurrentCulture;
                        if (_thread.CurrentCulture.Name != "en-US")
                        {
                            _thread.CurrentCulture = new CultureInfo("en-US");
                        }

                        bool isCrossParallelToMain = true;
                        // When the cross's main axis lines up with the main curve (tolerance 0.5),
                        // connectors are matched by facing opposite each curve end.
                        if (CRevGeomUtils.isParallel(mainConn1Conn.direction, mainCurveConn1.direction, 0.5))
                        {
                            isCrossParallelToMain = true;
                            foreach (CRevConnector mainConn in crossElem.connectors)
                            {
                                if (mainConn.isOppositeDirection(mainCurveConn1.direction))
                                {
                                    mainConn.size = mainCurveConn1.size;
                                    mainConn1Conn = mainConn;
                                }

                                if (mainConn.isOppositeDirection(mainCurveConn2.direction))
                                {
                                    mainConn.size = mainCurveConn2.size;
                                    mainConn2Conn = mainConn;
                                }
                            }

                            foreach (CRevConnector branchConn in crossElem.connectors)
                            {
                                if (branchConn.isOppositeDirection(branchCurveConn1.direction))
                                {
                                    branchConn.size = branchCurveConn1.size;
                                    branchConn1Conn = branchConn;
                                }
                                if (branchConn.isOppositeDirection(branchCurveConn2.direction))
                                {
                                    branchConn.size = branchCurveConn2.size;
                                    branchConn2Conn = branchConn;
                                }
                            }
                        }
                        else
                        {
                            // Otherwise the cross lies turned 90 degrees, so its main connectors
                            // face the branch curves and take their sizes, and its branch
                            // connectors take the main curves' sizes.
                            isCrossParallelToMain = false;
                            foreach (CRevConnector mainConn in crossElem.mainConnectors())
                            {
                                if (mainConn.isOppositeDirection(branchCurveConn1.direction))
                                {
                                    mainConn.size = branchCurveConn1.size;
                                    branchConn1Conn = mainConn;
                                }

                                if (mainConn.isOppositeDirection(branchCurveConn2.direction))
                                {
                                    mainConn.size = branchCurveConn2.size;
                                    branchConn2Conn = mainConn;
                                }
                            }

                            foreach (CRevConnector branchConn in crossElem.branchConnectors())
                            {
                                if (branchConn.isOppositeDirection(mainCurveConn1.direction))
                                {
                                    branchConn.size = mainCurveConn1.size;
                                    mainConn1Conn = branchConn;
                                }

                                if (branchConn.isOppositeDirection(mainCurveConn2.direction))
                                {
                                    branchConn.size = mainCurveConn2.size;
                                    mainConn2Conn = branchConn;
                                }
                            }
                        }

                        crossElem.OwnerDocument.Regenerate();
                        XYZ connOrigin = null;

                        // A non-vertical curve end keeps its own elevation and takes the fitting
                        // connector's plan position; a vertical one keeps its plan position and
                        // takes the fitting's elevation. Example: a horizontal end at (10, 5, 3)
                        // with the fitting connector at (10.4, 5, 3.02) moves to (10.4, 5, 3).
                        if (!branchCurveConn1.direction.IsAlmostEqualTo(XYZ.BasisZ) && !branchCurveConn1.direction.IsAlmostEqualTo(-XYZ.BasisZ))
                        {
                            connOrigin = new XYZ(branchConn1Conn.connector.Origin.X, branchConn1Conn.connector.Origin.Y, branchCurveConn1.connector.Origin.Z);
                        }
                        else
                        {
                            connOrigin = new XYZ(branchCurveConn1.connector.Origin.X, branchCurveConn1.connector.Origin.Y, branchConn1Conn.connector.Origin.Z);
                        }
                        branchCurveConn1.connector.Origin = connOrigin;
                        if (branchCurveConn1.isReducerNeededWith(branchConn1Conn))
                        {
                            CRevCurveElement.connectWithTransition(branchCurveConn1, branchConn1Conn);
                        }
                        else
                        {
                            branchConn1Conn.connector.ConnectTo(branchCurveConn1.connector);
                        }

                        if (!branchCurveConn2.direction.IsAlmostEqualTo(XYZ.BasisZ) && !branchCurveConn2.direction.IsAlmostEqualTo(-XYZ.BasisZ))
                        {
                            connOrigin = new XYZ(branchConn2Conn.connector.Origin.X, branchConn2Conn.connector.Origin.Y, branchCurveConn2.connector.Origin.Z);
                        }
                        else
                        {
                            connOrigin = new XYZ(branchCurveConn2.connector.Origin.X, branchCurveConn2.connector.Origin.Y, branchConn2Conn.connector.Origin.Z);
                        }
                        branchCurveConn2.connector.Origin = connOrigin;
                        if (branchCurveConn2.isReducerNeededWith(branchConn2Conn))
                        {
                            CRevCurveElement.connectWithTransition(branchCurveConn2, branchConn2Conn);
                        }
                        else
                        {
                            branchConn2Conn.connector.ConnectTo(branchCurveConn2.connector);
                        }

                        // Unlike the branches, the main connections are guarded: a main with no
                        // matched fitting connector is left unconnected.
                        if ((bool)mainConn1Conn)
                        {
                            if (!mainCurveConn1.direction.IsAlmostEqualTo(XYZ.BasisZ) && !mainCurveConn1.direction.IsAlmostEqualTo(-XYZ.BasisZ))
                            {
                                connOrigin = new XYZ(mainConn1Conn.connector.Origin.X, mainConn1Conn.connector.Origin.Y, mainCurveConn1.connector.Origin.Z);
                            }
                            else
                            {
                                connOrigin = new XYZ(mainCurveConn1.connector.Origin.X, mainCurveConn1.connector.Origin.Y, mainConn1Conn.connector.Origin.Z);
                            }
                            mainCurveConn1.connector.Origin = connOrigin;
                            if (mainCurveConn1.isReducerNeededWith(mainConn1Conn))
                            {
                                CRevCurveElement.connectWithTransition(mainCurveConn1, mainConn1Conn);
                            }
                            else
                            {
                                mainConn1Conn.connector.ConnectTo(mainCurveConn1.connector);
                            }
                        }

                        if ((bool)mainConn2Conn)
                        {
                            if (!mainCurveConn2.direction.IsAlmostEqualTo(XYZ.BasisZ) && !mainCurveConn2.direction.IsAlmostEqualTo(-XYZ.BasisZ))
                            {
                                connOrigin = new XYZ(mainConn2Conn.connector.Origin.X, mainConn2Conn.connector.Origin.Y, mainCurveConn2.connector.Origin.Z);
                            }
                            else
                            {
                                connOrigin = new XYZ(mainCurveConn2.connector.Origin.X, mainCurveConn2.connector.Origin.Y, mainConn2Conn.connector.Origin.Z);
                            }
                            mainCurveConn2.connector.Origin = connOrigin;
                            if (mainCurveConn2.isReducerNeededWith(mainConn2Conn))
                            {
                                CRevCurveElement.connectWithTransition(mainCurveConn2, mainConn2Conn);
                            }
                            else
                            {
                                mainConn2Conn.connector.ConnectTo(mainCurveConn2.connector);
                            }
                        }

                        _thread.CurrentCulture = _culture;
                        crossElem.inheritParameters(curveElem);
                        crossElem.updateParameters();
                        GC.KeepAlive(this);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Places an eccentric round reducer between two round duct ends. The larger end is the
        /// base, and the fitting is set at the midpoint in plan at the base elevation. The height
        /// difference becomes the fitting's offset parameter. The fitting is then rotated, sized
        /// and connected directly. Returns false on a failed rotation or an
        /// InvalidOperationException.
        /// </summary>
        private bool ConnectWithRoundDuctReducerFitting(CRevConnector mainCurveConn1, CRevConnector mainCurveConn2)
        {
            Autodesk.Revit.DB.FamilySymbol elbowfs = getDuctRoundEccentricReducerFitting();
            // A family symbol must be active before instances of it can be placed.
            if (elbowfs.IsActive == false)
            {
                elbowfs.Activate();
            }

            CRevConnector baseConn = mainCurveConn1;
            CRevConnector newConn = mainCurveConn2;
            // The larger cross-section becomes the base. Example: areas of 0.1 and 0.2 make
            // mainCurveConn2 the base.
            if (global::BelviLix.Plugins.RevitEx.Geometry.LessThan(mainCurveConn1.size.Area(), mainCurveConn2.size.Area()))
            {
                baseConn = mainCurveConn2;
                newConn = mainCurveConn1;
            }
            // Midpoint in X and Y, base Z. Example: (0, 0, 3) and (4, 2, 3.5) give (2, 1, 3).
            XYZ origin = new XYZ((newConn.connector.Origin.X + baseConn.connector.Origin.X) * 0.5, (newConn.connector.Origin.Y + baseConn.connector.Origin.Y) * 0.5, baseConn.connector.Origin.Z);

            CRevDetailedElement ductRes = new CRevDetailedElement(baseConn.owner);
            Autodesk.Revit.DB.Level level = ductRes.level;
            if (level != null)
            {
                // Shifts the point down by the level's project elevation before placing it on that
                // level.
                origin += new XYZ(0.0, 0.0, -level.ProjectElevation);
            }
            Autodesk.Revit.DB.FamilyInstance fi = ductRes.OwnerDocument.Create.NewFamilyInstance(origin, elbowfs, level, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
            // The offset is the new end's Z minus the base's Z in internal feet. Example: 3.5 - 3
            // gives 0.5.
            BelviLixModifyUtility.RevitInteractionEx.SetInstanceParameterValue(fi, NorroVanRes.ResourceManager.GetString("RoundDuctReducerHeightOffset"), (newConn.connector.Origin.Z - baseConn.connector.Origin.Z));
            try
            {
                CRevProductElement rd = new CRevProductElement(fi);
                CRevConnector mc1 = rd.mainConnectors().connectorAt(0);
                CRevConnector mc2 = rd.mainConnectors().connectorAt(1);
                // Makes mc1 the main connector that does not face +X (tolerance 0.1), so mc1 is
                // aligned to the base end and mc2 to the other end.
                if (mc1.direction.IsAlmostEqualTo(XYZ.BasisX, 0.1))
                {
                    mc1 = rd.mainConnectors().connectorAt(1);
                    mc2 = rd.mainConnectors().connectorAt(0);
                }
                CRevConnector baseCon = null;
                CRevConnector newCon = null;

                bool rollRes = rd.rotate(mc1, baseConn, mc2, newConn);
                if (rollRes == false)
                {
                    GC.KeepAlive(this);
                    return false;
                }
                // Only X and Y are moved back, so the vertical offset set above is kept.
                rd.moveToXy(origin);
                rd.OwnerDocument.Regenerate();
                Thread _thread = Thread.CurrentThread;
                CultureInfo _culture = _thread.CurrentCulture;
                if (_thread.CurrentCulture.Name != "en-US")
                {
                    _thread.CurrentCulture = new CultureInfo("en-US");
                }

                // Each fitting connector takes the size of whichever curve end it faces opposite;
                // the base end is checked first.
                if (mc1.isOppositeDirection(baseConn.direction))
                {
                    mc1.size = baseConn.size;
                    baseCon = mc1;
                }
                else if (mc1.isOppositeDirection(newConn.direction))
                {
                    mc1.size = newConn.size;
                    baseCon = mc1;
                }
                if (mc2.isOppositeDirection(baseConn.direction))
                {
                    mc2.size = baseConn.size;
                    newCon = mc2;
                }
                else if (mc2.isOppositeDirection(newConn.direction))
                {
                    mc2.size = newConn.size;
                    newCon = mc2;
                }

                rd.OwnerDocument.Regenerate();
                // Connections here are always direct, with no extra transition check.
                if ((bool)baseCon)
                {
                    baseConn.connector.Origin = baseCon.connector.Origin;
                    baseCon.connector.ConnectTo(baseConn.connector);
                }
                if ((bool)newCon)
                {
                    newConn.connector.Origin = newCon.connector.Origin;
                    newCon.connector.ConnectTo(newConn.connector);
                }
                _thread.CurrentCulture = _culture;
                rd.inheritParameters(ductRes);
                rd.updateParameters();
                GC.KeepAlive(this);
                return true;
            }
            catch (Autodesk.Revit.Exceptions.InvalidOperationException)
            {
                GC.KeepAlive(this);
                return false;
            }
        }

        /// <summary>
        /// Orients a placed tee to a branch curve end and two main curve ends, sizes its connectors
        /// and connects them, inserting transitions where sizes still differ. Sizes are copied with
        /// width and height exchanged when isSwapped reports the connectors as swapped. A missing
        /// branch connector, a failed rotation or an InvalidOperationException returns false.
        /// </summary>
        private bool ConnectWithTeeFitting(CRevProductElement teeElem, CRevConnector branchCurveConn, CRevConnector mainCurveConn1, CRevConnector mainCurveConn2)
        {
            if ((bool)teeElem)
            {
                using (var curveElem = new CRevCurveElement(mainCurveConn1.owner))
                {
                    {
                        double angle1 = mainCurveConn1.direction.AngleTo(branchCurveConn.direction);
                        XYZ teeLocPt = teeElem.locationPoint;
                        CRevConnector teeBranchConn = teeElem.branchConnectors().connectorAt(0);

                        if (teeBranchConn == null)
                        {
                            GC.KeepAlive(this);
                            return false;
                        }

                        try
                        {
                            CRevConnector teeMainConn = teeElem.mainConnectors().connectorAt(0);
                            // The main connector used for rotation must point along branch × Z
                            // (tolerance 0.1). If the first does not, the second is used.
                            XYZ directionFitting = teeBranchConn.direction.CrossProduct(XYZ.BasisZ);
                            if (directionFitting.IsAlmostEqualTo(teeMainConn.direction, 0.1) == false)
                            {
                                teeMainConn = teeElem.mainConnectors().connectorAt(1);
                            }
                            var rotateMainConn = mainCurveConn1;
                            // For the two sanitary tee part types, the curve end used for rotation
                            // follows the same rule. If branch × Z does not point along the first
                            // main curve end, the second main curve end is used. Example: a branch
                            // along +Y gives +X, so a first main end pointing -X switches to the
                            // second.
                            if(teeElem.partType == CRevElement.ProductPartType.Fitting_Sanitary_Stream_Reducing_Tee_Clamp || teeElem.partType == CRevElement.ProductPartType.Fitting_Sanitary_Stream_Tee_Square)
                            {
                                directionFitting = branchCurveConn.direction.CrossProduct(XYZ.BasisZ);
                                if(directionFitting.IsAlmostEqualTo(mainCurveConn1.direction, 0.1) == false)
                                {
                                    rotateMainConn = mainCurveConn2;
                                }
                            }
                            bool transRes = teeElem.rotate(teeMainConn, rotateMainConn, teeBranchConn, branchCurveConn);
                            if (transRes == false)
                            {
                                GC.KeepAlive(this);
                                return false;
                            }

                            teeElem.moveTo(teeLocPt);
                            teeElem.OwnerDocument.Regenerate();
                            Thread _thread = Thread.CurrentThread;
                            CultureInfo _culture = _thread.CurrentCulture;
                            if (_thread.CurrentCulture.Name != "en-US")
                            {
                                _thread.CurrentCulture = new CultureInfo("en-US");
                            }

                            CRevConnector mainNedighbourConn1 = null;
                            CRevConnector mainNedighbourConn2 = null;

                            // Copies the branch size with its two dimensions exchanged when the
                            // connector pair reports swapped orientation; otherwise it copies the
                            // size as is.
                            if (teeBranchConn.isSwapped(branchCurveConn))
                            {
                                Welvidor.RevitAPI.Common.DimensionData swapSize = branchCurveConn.size;
                                swapSize.Swap();
                                teeBranchConn.size = swapSize;
                            }
                            else
                            {
                                teeBranchConn.size = branchCurveConn.size;
                            }

                            // Each main connector facing opposite a main curve end takes that
                            // end's size, swapped when isSwapped says so, and becomes the
                            // neighbour used for connecting.
                            foreach (CRevConnector mainCRevConn in teeElem.mainConnectors())
                            {
                                if (mainCRevConn.isOppositeDirection(mainCurveConn1.direction))
                                {
                                    if (mainCRevConn.isSwapped(mainCurveConn1))
                                    {
                                        Welvidor.RevitAPI.Common.DimensionData swapSize = mainCurveConn1.size;
                                        swapSize.Swap();
                                        mainCRevConn.size = swapSize;
                                    }
                                    else
                                    {
                                        mainCRevConn.size = mainCurveConn1.size;
                                    }
                                    mainNedighbourConn1 = mainCRevConn;
                                }

                                if (mainCRevConn.isOppositeDirection(mainCurveConn2.direction))
                                {
                                    if (mainCRevConn.isSwapped(mainCurveConn2))
                                    {
                                        Welvidor.RevitAPI.Common.DimensionData swapSize = mainCurveConn2.size;
                                        swapSize.Swap();
                                        mainCRevConn.size = swapSize;
                                    }
                                    else
                                    {
                                        mainCRevConn.size = mainCurveConn2.size;
                                    }
                                    mainNedighbourConn2 = mainCRevConn;
                                }
                            }

                            teeElem.OwnerDocument.Regenerate();
                            // The branch curve end is moved fully onto the fitting connector's
                            // origin, all three coordinates.
                            branchCurveConn.connector.Origin = teeBranchConn.connector.Origin;
                            if (branchCurveConn.isReducerNeededWith(teeBranchConn))
                            {
                                CRevCurveElement.connectWithTransition(branchCurveConn, teeBranchConn);
                            }
                            else
                            {
                                teeBranchConn.connector.ConnectTo(branchCurveConn.connector);
                            }

                            if ((bool)mainNedighbourConn1)
                            {
                                mainCurveConn1.connector.Origin = mainNedighbourConn1.connector.Origin;
                                if (mainCurveConn1.isReducerNeededWith(mainNedighbourConn1))
                                {
                                    CRevCurveElement.connectWithTransition(mainCurveConn1, mainNedighbourConn1);
                                }
                                else
                                {
                                    mainNedighbourConn1.connector.ConnectTo(mainCurveConn1.connector);
                                }
                            }

                            if ((bool)mainNedighbourConn2)
                            {
                                mainCurveConn2.connector.Origin = mainNedighbourConn2.connector.Origin;
                                if (mainCurveConn2.isReducerNeededWith(mainNedighbourConn2))
                                {
                                    CRevCurveElement.connectWithTransition(mainCurveConn2, mainNedighbourConn2);
                                }
                                else
                                {
                                    mainNedighbourConn2.connector.ConnectTo(mainCurveConn2.connector);
                                }
                            }

                            _thread.CurrentCulture = _culture;
                            teeElem.inheritParameters(curveElem);
                            teeElem.updateParameters();
                            GC.KeepAlive(this);
                            return true;
                        }
                        catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                        {
                            GC.KeepAlive(this);
                            return false;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Orients a placed cross to two main and two branch curve ends. The fitting's connectors
        /// are identified by local direction: -Y and +Y are branch 1 and branch 2, -X and +X are
        /// main 1 and main 2. The curve branch used for rotation is the one lying along Z × main 1.
        /// After rotating, connectors are re-matched to the curve ends they face, sized and
        /// connected with the same elevation rule as the sanitary cross.
        /// </summary>
        private bool ConnectWithCrossFitting(CRevProductElement crossElem, CRevConnector mainCurveConn1, CRevConnector mainCurveConn2, CRevConnector branchCurveConn1, CRevConnector branchCurveConn2)
        {
            if ((bool)crossElem)
            {
                using (var curveElem = new CRevCurveElement(mainCurveConn1.owner))
                {
                    {
                        XYZ xLocPt = crossElem.locationPoint;
                        // The first two branch connectors serve as defaults and must both exist;
                        // the loop below replaces them by direction when it can.
                        CRevConnector branchConn1 = crossElem.branchConnectors().connectorAt(0);
                        CRevConnector branchConn2 = crossElem.branchConnectors().connectorAt(1);
                        if (branchConn1 == null)
                        {
                            GC.KeepAlive(this);
                            return false;
                        }
                        if (branchConn2 == null)
                        {
                            GC.KeepAlive(this);
                            return false;
                        }

                        foreach (CRevConnector xConn in crossElem.branchConnectors())
                        {
                            if (xConn.direction.IsAlmostEqualTo(-XYZ.BasisY))
                            {
                                branchConn1 = xConn;
                            }
                            else if (xConn.direction.IsAlmostEqualTo(XYZ.BasisY))
                            {
                                branchConn2 = xConn;
                            }
                        }

                        CRevConnector mainConn1 = null;
                        CRevConnector mainConn2 = null;
                        foreach (CRevConnector xConn in crossElem.mainConnectors())
                        {
                            if (xConn.direction.IsAlmostEqualTo(XYZ.BasisX))
                            {
                                mainConn2 = xConn;
                            }
                            else if (xConn.direction.IsAlmostEqualTo(-XYZ.BasisX))
                            {
                                mainConn1 = xConn;
                            }
                        }

                        var rotateMainConn = mainCurveConn1;
                        var rotateBranchConn = branchCurveConn1;

                        {
                            // Example: a main curve end pointing along +X gives Z × X = +Y. A
                            // first branch pointing +Y is used; otherwise the second branch is.
                            if (Autodesk.Revit.DB.XYZ.BasisZ.CrossProduct(mainCurveConn1.direction).IsAlmostEqualTo(branchCurveConn1.direction))
                            {
                                rotateBranchConn = branchCurveConn1;
                            }
                            else
                            {
                                rotateBranchConn = branchCurveConn2;
                            }
                        }

                        bool transRes = crossElem.rotate(mainConn1, rotateMainConn, branchConn1, rotateBranchConn);
                        if (transRes == false)
                        {
                            GC.KeepAlive(this);
                            return false;
                        }

                        crossElem.moveTo(xLocPt);
                        crossElem.OwnerDocument.Regenerate();
                        Thread _thread = Thread.CurrentThread;
                        CultureInfo _culture = _thread.CurrentCulture;
                        if (_thread.CurrentCulture.Name != "en-US")
                        {
                            _thread.CurrentCulture = new CultureInfo("en-US");
                        }

                        bool isCrossParallelToMain = true;
                        // Aligned within 0.5 means the cross's mains sit on the main curves.
                        // Otherwise the cross is turned 90 degrees and mains and branches swap
                        // which curves they serve.
                        if (CRevGeomUtils.isParallel(mainConn1.direction, mainCurveConn1.direction, 0.5))
                        {
                            isCrossParallelToMain = true;
                            foreach (CRevConnector mainConn in crossElem.connectors)
                            {
                                if (mainConn.isOppositeDirection(mainCurveConn1.direction))
                                {
                                    mainConn.size = mainCurveConn1.size;
                                    mainConn1 = mainConn;
                                }

                                if (mainConn.isOppositeDirection(mainCurveConn2.direction))
                                {
                                    mainConn.size = mainCurveConn2.size;
                                    mainConn2 = mainConn;
                                }
                            }

                            foreach (CRevConnector branchConn in crossElem.connectors)
                            {
                                if (branchConn.isOppositeDirection(branchCurveConn1.direction))
                                {
                                    branchConn.size = branchCurveConn1.size;
                                    branchConn1 = branchConn;
                                }
                                if (branchConn.isOppositeDirection(branchCurveConn2.direction))
                                {
                                    branchConn.size = branchCurveConn2.size;
                                    branchConn2 = branchConn;
                                }
                            }
                        }
                        else
                        {
                            isCrossParallelToMain = false;
                            foreach (CRevConnector mainConn in crossElem.mainConnectors())
                            {
                                if (mainConn.isOppositeDirection(branchCurveConn1.direction))
                                {
                                    mainConn.size = branchCurveConn1.size;
                                    branchConn1 = mainConn;
                                }

                                if (mainConn.isOppositeDirection(branchCurveConn2.direction))
                                {
                                    mainConn.size = branchCurveConn2.size;
                                    branchConn2 = mainConn;
                                }
                            }

                            foreach (CRevConnector branchConn in crossElem.branchConnectors())
                            {
                                if (branchConn.isOppositeDirection(mainCurveConn1.direction))
                                {
                                    branchConn.size = mainCurveConn1.size;
                                    mainConn1 = branchConn;
                                }

                                if (branchConn.isOppositeDirection(mainCurveConn2.direction))
                                {
                                    branchConn.size = mainCurveConn2.size;
                                    mainConn2 = branchConn;
                                }
                            }
                        }

                        crossElem.OwnerDocument.Regenerate();
                        XYZ connOrigin = null;

                        // A non-vertical branch end keeps its elevation and slides in plan onto
                        // the fitting connector; a vertical one keeps its plan position and takes
                        // the fitting's elevation.
                        if (!branchCurveConn1.direction.IsAlmostEqualTo(XYZ.BasisZ) && !branchCurveConn1.direction.IsAlmostEqualTo(-XYZ.BasisZ))
                        {
                            connOrigin = new XYZ(branchConn1.connector.Origin.X, branchConn1.connector.Origin.Y, branchCurveConn1.connector.Origin.Z);
                        }
                        else
                        {
                            connOrigin = new XYZ(branchCurveConn1.connector.Origin.X, branchCurveConn1.connector.Origin.Y, branchConn1.connector.Origin.Z);
                        }
                        branchCurveConn1.connector.Origin = connOrigin;
                        if (branchCurveConn1.isReducerNeededWith(branchConn1))
                        {
                            CRevCurveElement.connectWithTransition(branchCurveConn1, branchConn1);
                        }
                        else
                        {
                            branchConn1.connector.ConnectTo(branchCurveConn1.connector);
                        }

                        if (!branchCurveConn2.direction.IsAlmostEqualTo(XYZ.BasisZ) && !branchCurveConn2.direction.IsAlmostEqualTo(-XYZ.BasisZ))
                        {
                            connOrigin = new XYZ(branchConn2.connector.Origin.X, branchConn2.connector.Origin.Y, branchCurveConn2.connector.Origin.Z);
                        }
                        else
                        {
                            connOrigin = new XYZ(branchCurveConn2.connector.Origin.X, branchCurveConn2.connector.Origin.Y, branchConn2.connector.Origin.Z);
                        }
                        branchCurveConn2.connector.Origin = connOrigin;
                        if (branchCurveConn2.isReducerNeededWith(branchConn2))
                        {
                            CRevCurveElement.connectWithTransition(branchCurveConn2, branchConn2);
                        }
                        else
                        {
                            branchConn2.connector.ConnectTo(branchCurveConn2.connector);
                        }

                        if ((bool)mainConn1)
                        {
                            if (!mainCurveConn1.direction.IsAlmostEqualTo(XYZ.BasisZ) && !mainCurveConn1.direction.IsAlmostEqualTo(-XYZ.BasisZ))
                            {
                                connOrigin = new XYZ(mainConn1.connector.Origin.X, mainConn1.connector.Origin.Y, mainCurveConn1.connector.Origin.Z);
                            }
                            else
                            {
                                connOrigin = new XYZ(mainCurveConn1.connector.Origin.X, mainCurveConn1.connector.Origin.Y, mainConn1.connector.Origin.Z);
                            }
                            mainCurveConn1.connector.Origin = connOrigin;
                            if (mainCurveConn1.isReducerNeededWith(mainConn1))
                            {
                                CRevCurveElement.connectWithTransition(mainCurveConn1, mainConn1);
                            }
                            else
                            {
                                mainConn1.connector.ConnectTo(mainCurveConn1.connector);
                            }
                        }

                        if ((bool)mainConn2)
                        {
                            if (!mainCurveConn2.direction.IsAlmostEqualTo(XYZ.BasisZ) && !mainCurveConn2.direction.IsAlmostEqualTo(-XYZ.BasisZ))
                            {
                                connOrigin = new XYZ(mainConn2.connector.Origin.X, mainConn2.connector.Origin.Y, mainCurveConn2.connector.Origin.Z);
                            }
                            else
                            {
                                connOrigin = new XYZ(mainCurveConn2.connector.Origin.X, mainCurveConn2.connector.Origin.Y, mainConn2.connector.Origin.Z);
                            }
                            mainCurveConn2.connector.Origin = connOrigin;
                            if (mainCurveConn2.isReducerNeededWith(mainConn2))
                            {
                                CRevCurveElement.connectWithTransition(mainCurveConn2, mainConn2);
                            }
                            else
                            {
                                mainConn2.connector.ConnectTo(mainCurveConn2.connector);
                            }
                        }

                        _thread.CurrentCulture = _culture;
                        crossElem.inheritParameters(curveElem);
                        crossElem.updateParameters();
                        GC.KeepAlive(this);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Fits an offset (zigzag) fitting between two parallel curve ends. The fitting is aligned
        /// to the first end and rolled a quarter turn when the offset plane is not horizontal. The
        /// offset and height parameters are set and their signs flipped until the far connector
        /// lines up with the second end. Connectors are then sized, with width and height exchanged
        /// after a roll, and connected. Returns false on a failed rotation or an
        /// InvalidOperationException.
        /// </summary>
        private bool ConnectWithZigzagFitting(CRevProductElement zigzagElem, CRevConnector mainCurveConn1, CRevConnector mainCurveConn2, XYZ normal, double fittingHeight, double fittingHoriOffset)
        {
            if ((bool)zigzagElem)
            {
                using (var curveElem = new CRevCurveElement(mainCurveConn1.owner))
                {
                    {
                        XYZ tLocPt = zigzagElem.locationPoint;
                        CRevConnector zigzagMc1 = zigzagElem.mainConnectors().connectorAt(0);
                        CRevConnector zigzagMc2 = zigzagElem.mainConnectors().connectorAt(1);
                        // The main connector facing -X (tolerance 0.1) becomes the first; every
                        // other main connector becomes the second.
                        foreach (CRevConnector zigzagMc in zigzagElem.mainConnectors())
                        {
                            if (zigzagMc.direction.IsAlmostEqualTo(-XYZ.BasisX, 0.1))
                            {
                                zigzagMc1 = zigzagMc;
                            }
                            else
                            {
                                zigzagMc2 = zigzagMc;
                            }
                        }

                        try
                        {
                            bool rotRes = zigzagElem.rotate(zigzagMc1, mainCurveConn1);
                            if (rotRes == false)
                            {
                                GC.KeepAlive(this);
                                return false;
                            }

                            zigzagElem.moveTo(tLocPt);
                            zigzagElem.OwnerDocument.Regenerate();
                            bool rollRes = false;
                            // A non-vertical normal means the offset plane is not horizontal, so
                            // the fitting is turned -90 degrees about the first curve's direction
                            // and marked as rolled.
                            if (normal.IsAlmostEqualTo(XYZ.BasisZ) == false && normal.IsAlmostEqualTo(-XYZ.BasisZ) == false)
                            {
                                rotRes = zigzagElem.rotate(mainCurveConn1.direction, -Math.PI * 0.5);
                                rollRes = true;
                            }

                            // The horizontal offset is written before the height check, and the
                            // document is regenerated so connector origins reflect it.
                            BelviLixModifyUtility.RevitInteractionEx.SetInstanceParameterValue(zigzagElem.famInstance, NorroVanRes.ResourceManager.GetString("ZigzagOffset"), fittingHoriOffset);
                            zigzagElem.OwnerDocument.Regenerate();
                            // After a roll, any Z mismatch above 0.0001 between the far fitting
                            // connector and the second curve end flips the height to its negative.
                            // Without a roll, the height is flipped when that end is off the far
                            // connector's line (tolerance 0.1). The height is written only in its
                            // negated form.
                            if (rollRes)
                            {
                                if (Math.Abs(zigzagMc2.connector.Origin.Z - mainCurveConn2.connector.Origin.Z) > 0.0001)
                                {
                                    BelviLixModifyUtility.RevitInteractionEx.SetInstanceParameterValue(zigzagElem.famInstance, NorroVanRes.ResourceManager.GetString("ZigzagHeight"), -fittingHeight);
                                }
                            }
                            else
                            {
                                if (!CRevGeomUtils.isPointInLine(zigzagMc2.connector.Origin, zigzagMc2.direction, mainCurveConn2.connector.Origin, 0.1))
                                {
                                    BelviLixModifyUtility.RevitInteractionEx.SetInstanceParameterValue(zigzagElem.famInstance, NorroVanRes.ResourceManager.GetString("ZigzagHeight"), -fittingHeight);
                                }
                            }

                            // A non-zero offset that still leaves the far connector off the second
                            // curve's line is flipped to its negative.
                            if (fittingHoriOffset > 0.0001)
                            {
                                zigzagElem.OwnerDocument.Regenerate();
                                if (!CRevGeomUtils.isPointInLine(zigzagMc2.connector.Origin, zigzagMc2.direction, mainCurveConn2.connector.Origin, 0.1))
                                {
                                    BelviLixModifyUtility.RevitInteractionEx.SetInstanceParameterValue(zigzagElem.famInstance, NorroVanRes.ResourceManager.GetString("ZigzagOffset"), -fittingHoriOffset);
                                }
                            }

                            Thread _thread = Thread.CurrentThread;
                            CultureInfo _culture = _thread.CurrentCulture;
                            if (_thread.CurrentCulture.Name != "en-US")
                            {
                                _thread.CurrentCulture = new CultureInfo("en-US");
                            }

                            foreach (CRevConnector zigzagMc in zigzagElem.mainConnectors())
                            {
                                if (zigzagMc.isOppositeDirection(mainCurveConn1.direction))
                                {
                                    if (rollRes == false)
                                    {
                                        zigzagMc.size = mainCurveConn1.size;
                                    }
                                    else
                                    {
                                        // After a roll, the connector's axes are turned relative
                                        // to the curve, so rectangular width and height are
                                        // exchanged. Example: a 400 x 200 mm curve gives the
                                        // connector width 200 and height 400. A round connector
                                        // gets half the diameter as radius; both are converted
                                        // from millimetres to internal units.
                                        if (zigzagMc.isRound())
                                        {
                                            zigzagMc.connector.Radius = global::BelviLix.Plugins.RevitEx.RevitUtil.ConvertToInternalUnitsByMillimeters(mainCurveConn1.size.Diameter * 0.5);
                                        }
                                        else
                                        {
                                            zigzagMc.connector.Width = global::BelviLix.Plugins.RevitEx.RevitUtil.ConvertToInternalUnitsByMillimeters(mainCurveConn1.size.Height);
                                            zigzagMc.connector.Height = global::BelviLix.Plugins.RevitEx.RevitUtil.ConvertToInternalUnitsByMillimeters(mainCurveConn1.size.Width);
                                        }
                                    }

                                    zigzagMc1 = zigzagMc;
                                }

                                if (zigzagMc.isOppositeDirection(mainCurveConn2.direction))
                                {
                                    if (rollRes == false)
                                    {
                                        zigzagMc.size = mainCurveConn2.size;
                                    }
                                    else
                                    {
                                        if (zigzagMc.isRound())
                                        {
                                            zigzagMc.connector.Radius = global::BelviLix.Plugins.RevitEx.RevitUtil.ConvertToInternalUnitsByMillimeters(mainCurveConn2.size.Diameter * 0.5);
                                        }
                                        else
                                        {
                                            zigzagMc.connector.Width = global::BelviLix.Plugins.RevitEx.RevitUtil.ConvertToInternalUnitsByMillimeters(mainCurveConn2.size.Height);
                                            zigzagMc.connector.Height = global::BelviLix.Plugins.RevitEx.RevitUtil.ConvertToInternalUnitsByMillimeters(mainCurveConn2.size.Width);
                                        }
                                    }

                                    zigzagMc2 = zigzagMc;
                                }
                            }

                            zigzagElem.OwnerDocument.Regenerate();
                            if ((bool)zigzagMc1)
                            {
                                // The curve ends take the fitting connector's X and Y but keep
                                // their own Z.
                                mainCurveConn1.connector.Origin = new XYZ(zigzagMc1.connector.Origin.X, zigzagMc1.connector.Origin.Y, mainCurveConn1.connector.Origin.Z);
                                if (mainCurveConn1.isReducerNeededWith(zigzagMc1))
                                {
                                    CRevCurveElement.connectWithTransition(mainCurveConn1, zigzagMc1);
                                }
                                else
                                {
                                    zigzagMc1.connector.ConnectTo(mainCurveConn1.connector);
                                }
                            }

                            if ((bool)zigzagMc2)
                            {
                                mainCurveConn2.connector.Origin = new XYZ(zigzagMc2.connector.Origin.X, zigzagMc2.connector.Origin.Y, mainCurveConn2.connector.Origin.Z);
                                if (mainCurveConn2.isReducerNeededWith(zigzagMc2))
                                {
                                    CRevCurveElement.connectWithTransition(mainCurveConn2, zigzagMc2);
                                }
                                else
                                {
                                    zigzagMc2.connector.ConnectTo(mainCurveConn2.connector);
                                }
                            }

                            _thread.CurrentCulture = _culture;
                            zigzagElem.inheritParameters(curveElem);
                            zigzagElem.updateParameters();
                            GC.KeepAlive(this);
                            return true;
                        }
                        catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                        {
                            GC.KeepAlive(this);
                            return false;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Cable tray version of the zigzag connection, with no roll step. The height is negated
        /// when the far connector's Z misses the second end by more than 0.0001. The offset is
        /// negated when the far connector is off that end's line. Sizes are copied directly, and
        /// ends keep their own Z when moved onto the fitting.
        /// </summary>
        private bool ConnectWithCableTrayZigzagFitting(CRevProductElement zigzagElem, CRevConnector mainCurveConn1, CRevConnector mainCurveConn2, double fittingHeight, double fittingHoriOffset)
        {
            if ((bool)zigzagElem)
            {
                using (var curveElem = new CRevCurveElement(mainCurveConn1.owner))
                {
                    {
                        XYZ tLocPt = zigzagElem.locationPoint;
                        CRevConnector zigzagMc1 = zigzagElem.mainConnectors().connectorAt(0);
                        CRevConnector zigzagMc2 = zigzagElem.mainConnectors().connectorAt(1);
                        foreach (CRevConnector zigzagMc in zigzagElem.mainConnectors())
                        {
                            if (zigzagMc.direction.IsAlmostEqualTo(-XYZ.BasisX, 0.1))
                            {
                                zigzagMc1 = zigzagMc;
                            }
                            else
                            {
                                zigzagMc2 = zigzagMc;
                            }
                        }

                        try
                        {
                            bool rotRes = zigzagElem.rotate(zigzagMc1, mainCurveConn1);
                            if (rotRes == false)
                            {
                                GC.KeepAlive(this);
                                return false;
                            }
                            zigzagElem.moveTo(tLocPt);
                            zigzagElem.OwnerDocument.Regenerate();
                            if (Math.Abs(zigzagMc2.connector.Origin.Z - mainCurveConn2.connector.Origin.Z) > 0.0001)
                            {
                                BelviLixModifyUtility.RevitInteractionEx.SetInstanceParameterValue(zigzagElem.famInstance, NorroVanRes.ResourceManager.GetString("ZigzagHeight"), -fittingHeight);
                            }

                            BelviLixModifyUtility.RevitInteractionEx.SetInstanceParameterValue(zigzagElem.famInstance, NorroVanRes.ResourceManager.GetString("ZigzagOffset"), fittingHoriOffset);
                            if (fittingHoriOffset > 0.0001)
                            {
                                zigzagElem.OwnerDocument.Regenerate();
                                if (!CRevGeomUtils.isPointInLine(zigzagMc2.connector.Origin, zigzagMc2.direction, mainCurveConn2.connector.Origin, 0.1))
                                {
                                    BelviLixModifyUtility.RevitInteractionEx.SetInstanceParameterValue(zigzagElem.famInstance, NorroVanRes.ResourceManager.GetString("ZigzagOffset"), -fittingHoriOffset);
                                }
                            }

                            zigzagElem.OwnerDocument.Regenerate();
                            Thread _thread = Thread.CurrentThread;
                            CultureInfo _culture = _thread.CurrentCulture;
                            if (_thread.CurrentCulture.Name != "en-US")
                            {
                                _thread.CurrentCulture = new CultureInfo("en-US");
                            }

                            foreach (CRevConnector zigzagMc in zigzagElem.mainConnectors())
                            {
                                if (zigzagMc.isOppositeDirection(mainCurveConn1.direction))
                                {
                                    zigzagMc.size = mainCurveConn1.size;
                                    zigzagMc1 = zigzagMc;
                                }

                                if (zigzagMc.isOppositeDirection(mainCurveConn2.direction))
                                {
                                    zigzagMc.size = mainCurveConn2.size;
                                    zigzagMc2 = zigzagMc;
                                }
                            }

                            zigzagElem.OwnerDocument.Regenerate();
                            if ((bool)zigzagMc1)
                            {
                                mainCurveConn1.connector.Origin = new XYZ(zigzagMc1.connector.Origin.X, zigzagMc1.connector.Origin.Y, mainCurveConn1.connector.Origin.Z);
                                if (mainCurveConn1.isReducerNeededWith(zigzagMc1))
                                {
                                    CRevCurveElement.connectWithTransition(mainCurveConn1, zigzagMc1);
                                }
                                else
                                {
                                    zigzagMc1.connector.ConnectTo(mainCurveConn1.connector);
                                }
                            }

                            if ((bool)zigzagMc2)
                            {
                                mainCurveConn2.connector.Origin = new XYZ(zigzagMc2.connector.Origin.X, zigzagMc2.connector.Origin.Y, mainCurveConn2.connector.Origin.Z);
                                if (mainCurveConn2.isReducerNeededWith(zigzagMc2))
                                {
                                    CRevCurveElement.connectWithTransition(mainCurveConn2, zigzagMc2);
                                }
                                else
                                {
                                    zigzagMc2.connector.ConnectTo(mainCurveConn2.connector);
                                }
                            }

                            _thread.CurrentCulture = _culture;
                            zigzagElem.inheritParameters(curveElem);
                            zigzagElem.updateParameters();
                            GC.KeepAlive(this);
                            return true;
                        }
                        catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                        {
                            GC.KeepAlive(this);
                            return false;
                        }
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// Maps a horizontal alignment value to the fitting parameter name read from the resource
        /// table. Values outside the three cases get no name.
        /// </summary>
        private String ToHorizontAlignmentString(HorizontAlignment alignment)
        {
            String alignmentString = "";
            switch (alignment)
            {
                case HorizontAlignment.HorizontMiddle:
                    alignmentString = NorroVanRes.ResourceManager.GetString("HorizontMiddle");
                    break;

                case HorizontAlignment.HorizontLeft:
                    alignmentString = NorroVanRes.ResourceManager.GetString("HorizontLeft");
                    break;

                case HorizontAlignment.HorizontRight:
                    alignmentString = NorroVanRes.ResourceManager.GetString("HorizontRight");
                    break;

                default:
                    break;
            }
            GC.KeepAlive(this);
            return alignmentString;
        }

        /// <summary>
        /// Vertical counterpart of ToHorizontAlignmentString, resolved the same way from the
        /// resource table.
        /// </summary>
        private String ToVerticalAlignmentString(VerticalAlignment alignment)
        {
            String alignmentString = "";
            switch (alignment)
            {
                case VerticalAlignment.VerticalMiddle:
                    alignmentString = NorroVanRes.ResourceManager.GetString("VerticalMiddle");
                    break;

                case VerticalAlignment.VerticalTop:
                    alignmentString = NorroVanRes.ResourceManager.GetString("VerticalTop");
                    break;

                case VerticalAlignment.VerticalBottom:
                    alignmentString = NorroVanRes.ResourceManager.GetString("VerticalBottom");
                    break;

                default:
                    break;
            }
            GC.KeepAlive(this);
            return alignmentString;
        }

        /// <summary>
        /// Writes false to every horizontal alignment parameter on the tee except the excluded one,
        /// which keeps its current value.
        /// </summary>
        private void SetDefualtHorizontalParaValueForTeeFitting(FamilyInstance tee, HorizontAlignment excludedHAlli)
        {
            foreach (HorizontAlignment alignment in System.Enum.GetValues(typeof(HorizontAlignment)))
            {
                if (excludedHAlli == alignment)
                {
                    continue;
                }
                BelviLixModifyUtility.RevitInteractionEx.SetInstanceParameterValue(tee, ToHorizontAlignmentString(alignment), false);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Writes false to every vertical alignment parameter on the tee except the excluded one.
        /// </summary>
        private void SetDefualtVerticalParaValueForTeeFitting(FamilyInstance tee, VerticalAlignment excludedVAlli)
        {
            foreach (VerticalAlignment alignment in System.Enum.GetValues(typeof(VerticalAlignment)))
            {
                if (excludedVAlli == alignment)
                {
                    continue;
                }
                BelviLixModifyUtility.RevitInteractionEx.SetInstanceParameterValue(tee, ToVerticalAlignmentString(alignment), false);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Joins two segments with a transition, steering the fitting choice by temporarily
        /// changing the first segment's type. A rectangular-to-round duct pair gets a transition
        /// rule at the top of its routing preference group. A rectangular duct with duct reducers
        /// enabled gets the eccentric reducer as its top transition rule. Two round ducts with
        /// round reducers enabled skip all this and get a hand-placed reducer. A cable tray with
        /// reducers enabled has its Transition swapped. After connecting, the added rules are
        /// removed and the tray's Transition is restored.
        /// </summary>
        private bool ConnectTwoSegmentsWithTransition(CRevCurveElement firstSegmentElement, CRevCurveElement secondSegmentElement, BelviLixFittings mcFittings)
        {
            Autodesk.Revit.DB.FamilySymbol reducerfs = null;
            Autodesk.Revit.DB.FamilySymbol originalTransition = null;
            bool isDuctRectAndRoundReducer = false;
            bool isModifiedCableTrayTransition = false;
            bool isDuctEccentricReducer = false;
            if (firstSegmentElement.isDuct() || firstSegmentElement.isCableTray())
            {
                if (firstSegmentElement.isDuct())
                {
                    if ((firstSegmentElement.isRectangular() == true && secondSegmentElement.isRound() == true) || (firstSegmentElement.isRound() == true && secondSegmentElement.isRectangular() == true))
                    {
                        reducerfs = getDuctRectAndRoundReducerFitting();
                        if (reducerfs.IsActive == false)
                        {
                            reducerfs.Activate();
                        }

                        // Index 0 puts the loaded family ahead of existing rules, so the following
                        // connect picks it.
                        RoutingPreferenceRule routingPreferenceRule = new RoutingPreferenceRule(reducerfs.Id, CRevCurveType.routingPreferenceRuleDescription(RoutingPreferenceRuleGroupType.TransitionsRectangularToRound));
                        firstSegmentElement.curveType.curveType.RoutingPreferenceManager.AddRule(RoutingPreferenceRuleGroupType.TransitionsRectangularToRound, routingPreferenceRule, 0);
                        isDuctRectAndRoundReducer = true;
                    }
                }
                // This check also runs after a rectangular-to-round rule was added, so a
                // rectangular duct can end up with both rules; the cleanup below removes both.
                if (mcFittings.IsCheckDuctReducer && firstSegmentElement.isDuct() && firstSegmentElement.isRectangular())
                {
                    reducerfs = getDuctRectEccentricReducerFitting();
                    if (reducerfs.IsActive == false)
                    {
                        reducerfs.Activate();
                    }

                    RoutingPreferenceRule routingPreferenceRule = new RoutingPreferenceRule(reducerfs.Id, CRevCurveType.routingPreferenceRuleDescription(RoutingPreferenceRuleGroupType.Transitions));
                    firstSegmentElement.curveType.curveType.RoutingPreferenceManager.AddRule(RoutingPreferenceRuleGroupType.Transitions, routingPreferenceRule, 0);
                    isDuctEccentricReducer = true;
                }
                else if (mcFittings.IsCheckRoundDuctReducer && firstSegmentElement.isDuct() && firstSegmentElement.isRound() && secondSegmentElement.isRound())
                {
                    // Each segment's connector nearest to the other segment's start point is taken
                    // as its facing end. The method returns here, so no insulation or service type
                    // is copied on this path.
                    CRevConnector firstCurveConnectorNearestToSecondCurve = firstSegmentElement.mainConnectors().nearestConnector(secondSegmentElement.startPoint);
                    CRevConnector secondCurveConnectorNearestToFirstCurve = secondSegmentElement.mainConnectors().nearestConnector(firstSegmentElement.startPoint);
                    GC.KeepAlive(this);
                    return ConnectWithRoundDuctReducerFitting(firstCurveConnectorNearestToSecondCurve, secondCurveConnectorNearestToFirstCurve);
                }
                else if (mcFittings.IsCheckCableTrayReducer && firstSegmentElement.isCableTray())
                {
                    // The previous transition is remembered so it can be restored after
                    // connecting.
                    originalTransition = firstSegmentElement.curveType.curveType.Transition;
                    bool isLadderCableTray = IsLadderCableTray(firstSegmentElement.element);
                    reducerfs = getCableTrayEccentricReducerFitting(isLadderCableTray);
                    if (reducerfs.IsActive == false)
                    {
                        reducerfs.Activate();
                    }
                    firstSegmentElement.curveType.curveType.Transition = reducerfs;
                    isModifiedCableTrayTransition = true;
                }
            }

            // A null result means no transition fitting was created. The insulation and service
            // type helpers return false for a null fitting without touching anything.
            CRevProductElement resElem = firstSegmentElement.connectWithTransition(secondSegmentElement);
            AddInsulationForFitting(resElem, firstSegmentElement, secondSegmentElement, null, null);
            AddInsulationForNeighbourByFitting(resElem);
            AddServiceTypeForCableTrayFitting(resElem, firstSegmentElement);

            // Undoes only what was changed above. Rules added at index 0 are removed from index 0
            // of the same groups, and a swapped tray transition is put back.
            if (reducerfs != null)
            {
                if (isModifiedCableTrayTransition == false)
                {
                    if (isDuctRectAndRoundReducer == false)
                    {
                        firstSegmentElement.curveType.curveType.RoutingPreferenceManager.RemoveRule(RoutingPreferenceRuleGroupType.Transitions, 0);
                    }
                    else
                    {
                        firstSegmentElement.curveType.curveType.RoutingPreferenceManager.RemoveRule(RoutingPreferenceRuleGroupType.TransitionsRectangularToRound, 0);
                        if (isDuctEccentricReducer)
                        {
                            firstSegmentElement.curveType.curveType.RoutingPreferenceManager.RemoveRule(RoutingPreferenceRuleGroupType.Transitions, 0);
                        }
                    }
                }
                else
                {
                    firstSegmentElement.curveType.curveType.Transition = originalTransition;
                }
            }
            GC.KeepAlive(this);

            return (resElem != null);
        }

        /// <summary>
        /// Connects a branch segment into a main segment through a tap, then copies insulation from
        /// the larger of the two and the main segment's cable tray service type. Returns true when
        /// a fitting was created.
        /// </summary>
        private bool ConnectTwoSegmentsWithTapFitting(CRevCurveElement mainSegment, CRevCurveElement branchSegment)
        {
            CRevProductElement resElem = mainSegment.connectWithTap(branchSegment);
            AddInsulationForFitting(resElem, mainSegment, branchSegment, null, null);
            AddInsulationForNeighbourByFitting(resElem);
            AddServiceTypeForCableTrayFitting(resElem, mainSegment);
            return (resElem != null);
        }

        /// <summary>
        /// Chooses between a sanitary tee and a lateral tee for two main segments and one branch.
        /// Sanitary piping with the drainage tee option uses the sanitary tee. With neither
        /// drainage function flag set, a lateral tee is placed between the main segments' facing
        /// ends. In every other case, the sanitary tee is used as well.
        /// </summary>
        private bool ConnectThreeSegmentsWithLateralTeeBranch(CRevCurveElement mainSegment1, CRevCurveElement mainSegment2, CRevCurveElement branchSegment, BelviLixFittings mcFittings)
        {
            if (BelviLixModifyUtility.RevitModifyInteraction.PipeSystemClassificationIsSanitary(getCurDoc(), mainSegment1.ApiElement) && mcFittings.IsCheckDrainageTee)
            {
                return ConenctThreeSegmetnsWithSanitaryTee(mainSegment1, mainSegment2, branchSegment, mcFittings);
            }
            else if (!mcFittings.IsDrainageFunctionSystem1 && !mcFittings.IsDrainageFunctionSystem2)
            {
                // Each main's end nearest to the other main's start point is the end facing the
                // junction.
                CRevConnector mainCurveConn1 = mainSegment1.endConnectors.nearestConnector(mainSegment2.startPoint);
                CRevConnector mainCurveConn2 = mainSegment2.endConnectors.nearestConnector(mainSegment1.startPoint);
                CRevProductElement resElem = branchSegment.connectWithLateralTee(mainCurveConn1, mainCurveConn2);
                AddInsulationForFitting(resElem, branchSegment, mainSegment1, mainSegment2, null);
                AddInsulationForNeighbourByFitting(resElem);
                AddServiceTypeForCableTrayFitting(resElem, mainSegment1);
                return (resElem != null);
            }

            GC.KeepAlive(this);
            return ConenctThreeSegmetnsWithSanitaryTee(mainSegment1, mainSegment2, branchSegment, mcFittings);
        }

        /// <summary>
        /// Insulates a fitting like the connected curve with the largest cross-section. Ties in
        /// area go to the thicker insulation, and the curves are compared in order until the first
        /// null. Curves are re-wrapped from their elements so values read after connecting are
        /// current. Thickness at or below 0.0001 adds no insulation. Example: areas of 0.1, 0.1 and
        /// 0.05 with thicknesses 25, 40 and 30 pick the second curve, so 40 with its series is
        /// applied. Returns false only when the fitting or the first curve is null.
        /// </summary>
        private bool AddInsulationForFitting(CRevProductElement fitting, CRevCurveElement curveEle1, CRevCurveElement curveEle2, CRevCurveElement curveEle3, CRevCurveElement curveEle4)
        {
            if (fitting != null && curveEle1 != null)
            {
                curveEle1 = new CRevCurveElement(curveEle1.element);

                double insulationimbue = curveEle1.iThickness;
                string serie = curveEle1.iSerie;

                if (curveEle2 == null)
                {
                    if (insulationimbue > 0.0001)
                    {
                        CRevUtil.insulate(fitting.ApiElement, insulationimbue, serie);
                    }
                    GC.KeepAlive(this);
                    return true;
                }

                curveEle2 = new CRevCurveElement(curveEle2.element);
                // A strictly larger area wins outright. Equal areas fall to the thicker
                // insulation, and the winner becomes the reference for the next comparison.
                if (curveEle2.dimensions.Area() > curveEle1.dimensions.Area())
                {
                    insulationimbue = curveEle2.iThickness;
                    serie = curveEle2.iSerie;
                    curveEle1 = curveEle2;
                }
                else if (curveEle2.dimensions.Area() == curveEle1.dimensions.Area())
                {
                    if (curveEle2.iThickness > curveEle1.iThickness)
                    {
                        insulationimbue = curveEle2.iThickness;
                        serie = curveEle2.iSerie;
                        curveEle1 = curveEle2;
                    }
                }

                if (curveEle3 == null)
                {
                    if (insulationimbue > 0.0001)
                    {
                        CRevUtil.insulate(fitting.ApiElement, insulationimbue, serie);
                    }
                    GC.KeepAlive(this);
                    return true;
                }

                curveEle3 = new CRevCurveElement(curveEle3.element);
                if (curveEle3.dimensions.Area() > curveEle1.dimensions.Area())
                {
                    insulationimbue = curveEle3.iThickness;
                    serie = curveEle3.iSerie;
                    curveEle1 = curveEle3;
                }
                else if (curveEle3.dimensions.Area() == curveEle1.dimensions.Area())
                {
                    if (curveEle3.iThickness > curveEle1.iThickness)
                    {
                        insulationimbue = curveEle3.iThickness;
                        serie = curveEle3.iSerie;
                        curveEle1 = curveEle3;
                    }
                }

                if (curveEle4 == null)
                {
                    if (insulationimbue > 0.0001)
                    {
                        CRevUtil.insulate(fitting.ApiElement, insulationimbue, serie);
                    }
                    GC.KeepAlive(this);
                    return true;
                }

                curveEle4 = new CRevCurveElement(curveEle4.element);
                // The fourth curve is the last to be compared, so the reference is not updated
                // here.
                if (curveEle4.dimensions.Area() > curveEle1.dimensions.Area())
                {
                    insulationimbue = curveEle4.iThickness;
                    serie = curveEle4.iSerie;
                }
                else if (curveEle4.dimensions.Area() == curveEle1.dimensions.Area())
                {
                    if (curveEle4.iThickness > curveEle1.iThickness)
                    {
                        insulationimbue = curveEle4.iThickness;
                        serie = curveEle4.iSerie;
                    }
                }

                if (insulationimbue > 0.0001)
                {
                    CRevUtil.insulate(fitting.ApiElement, insulationimbue, serie);
                }
                GC.KeepAlive(this);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Copies the cable tray's service type string onto the fitting when the fitting has that
        /// parameter stored as a string. Returns false when either argument is null or the curve
        /// lacks the parameter, as non-tray curves do. Returns true even when the fitting has
        /// nothing to receive it.
        /// </summary>
        private bool AddServiceTypeForCableTrayFitting(CRevProductElement fitting, CRevCurveElement cableTray)
        {
            if (fitting != null && cableTray != null)
            {
                Parameter servicePara = cableTray.ApiElement.get_Parameter(BuiltInParameter.RBS_CTC_SERVICE_TYPE);
                if (servicePara == null)
                {
                    GC.KeepAlive(this);
                    return false;
                }

                String serviceName = servicePara.AsString();
                Parameter fittingPara = fitting.ApiElement.get_Parameter(BuiltInParameter.RBS_CTC_SERVICE_TYPE);
                if (fittingPara != null)
                {
                    if (fittingPara.StorageType == StorageType.String)
                    {
                        fittingPara.Set(serviceName);
                    }
                }

                GC.KeepAlive(this);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the element with the larger cross-section. On equal areas, the thicker
        /// insulation wins, and equal thickness falls to the second segment.
        /// </summary>
        private Autodesk.Revit.DB.Element GetReferenceElementByDimensionAndThickness(CRevCurveElement firstSegmentElement, CRevCurveElement secondSegmentElement)
        {
            if (firstSegmentElement.dimensions.Area() > secondSegmentElement.dimensions.Area())
            {
                Autodesk.Revit.DB.Element temp = firstSegmentElement.element;
                GC.KeepAlive(this);
                return temp;
            }
            else if (secondSegmentElement.dimensions.Area() > firstSegmentElement.dimensions.Area())
            {
                Autodesk.Revit.DB.Element temp = secondSegmentElement.element;
                GC.KeepAlive(this);
                return temp;
            }
            else
            {
                if (firstSegmentElement.iThickness > secondSegmentElement.iThickness)
                {
                    Autodesk.Revit.DB.Element temp = firstSegmentElement.element;
                    GC.KeepAlive(this);
                    return temp;
                }
                else
                {
                    Autodesk.Revit.DB.Element temp = secondSegmentElement.element;
                    GC.KeepAlive(this);
                    return temp;
                }
            }
        }

        /// <summary>
        /// Prefers whatever document is active at call time and falls back to the one captured at
        /// construction only when there is no active UI document.
        /// </summary>
        private Document getCurDoc()
        {
            Document curDoc;
            if (m_uiApplication != null && m_uiApplication.ActiveUIDocument != null)
            {
                curDoc = m_uiApplication.ActiveUIDocument.Document;
            }
            else
            {
                curDoc = m_document;
            }
            return curDoc;
        }

        /// <summary>
        /// Loads, or finds already loaded, the family by file name from the fitting folder into the
        /// current document.
        /// </summary>
        private Autodesk.Revit.DB.FamilySymbol LoadAndGetSymbolByRfaFileName(String rfaName)
        {
            Autodesk.Revit.DB.FamilySymbol symbol = CommonLogic.LoadAndGetSymbolByRfaFileName(getCurDoc(), rfaName, m_RFAPath);
            GC.KeepAlive(this);
            return symbol;
        }

        /// <summary>
        /// Collects the ids of fittings chained off each segment's end that faces the others. The
        /// first segment looks for its connector nearest the last segment's start point, and every
        /// other segment looks nearest the first segment's start point. Example: for segments A and
        /// B, A searches near B's start and B near A's start. The results of every segment are
        /// merged into one set.
        /// </summary>
        private HashSet<ElementId> GetCommonFittings(List<Autodesk.Revit.DB.Element> mainSegments)
        {
            HashSet<ElementId> commonFittingIds = null;
            HashSet<ElementId> curFittingIds1 = new HashSet<ElementId>();
            int segEleCount = 0;
            foreach (Autodesk.Revit.DB.Element ele in mainSegments)
            {
                CRevCurveElement segCurveEle = new CRevCurveElement(ele);
                CRevConnectorSet segEleConnSet = segCurveEle.endConnectors;
                // A fresh set per segment, merged into the overall result after each traversal.
                commonFittingIds = new HashSet<ElementId>();
                CRevCurveElement searchCurveEle;
                if(segEleCount == 0)
                {
                    searchCurveEle = new CRevCurveElement(mainSegments[mainSegments.Count-1]);
                }
                else
                {
                    searchCurveEle = new CRevCurveElement(mainSegments[0]);
                }
                CRevConnector segConn = segCurveEle.connectors.nearestConnector(searchCurveEle.startPoint);
                TraverseAndGetConnectFittins(segConn, ref commonFittingIds);
                curFittingIds1.UnionWith(commonFittingIds);
                segEleCount = segEleCount + 1;
            }

            GC.KeepAlive(this);

            return curFittingIds1;
        }

        /// <summary>
        /// Walks from a connector through connected fittings, adding each fitting's id, and stops
        /// at a curve, at an empty connector, or at an owner the factory cannot wrap. From a
        /// fitting with more than one end, it recurses through every connected end except the one
        /// it arrived by, so branches of a fitting chain are collected. The set ignores duplicate
        /// ids.
        /// </summary>
        private void TraverseAndGetConnectFittins(CRevConnector inputConn, ref HashSet<ElementId> connectFittings)
        {
            CRevConnector connectedConn = inputConn.neighbour();
            if (connectedConn == null)
            {
                GC.KeepAlive(this);
                return;
            }
            else 
            {
                CRevElement connectFitting = CRevElementFactory.instance.createDetailedElement(connectedConn.owner);
                if (connectFitting == null)
                {
                    GC.KeepAlive(this);
                    return;
                }
                else
                {
                    // Reaching a curve means the chain of fittings ended at another segment, so
                    // nothing further is added.
                    if (connectFitting.isCurve())
                    {
                        GC.KeepAlive(this);
                        return;
                    }
                    else
                    {
                        connectFittings.Add(connectFitting.ApiElement.Id);
                        CRevConnectorSet endConns = connectFitting.endConnectors;
                        if (endConns != null && endConns.size > 0)
                        {
                            // A single end means the fitting has no other way out, so the walk
                            // stops there after recording it.
                            if (endConns.size == 1)
                            {
                                GC.KeepAlive(this);
                                return;
                            }
                            else
                            {
                                foreach (CRevConnector endConn in endConns)
                                {
                                    // Skips the end it entered through, compared by connector id,
                                    // so the walk does not step straight back.
                                    if (endConn.neighbour() != null && endConn.connector.Id != connectedConn.connector.Id)
                                    {
                                        TraverseAndGetConnectFittins(endConn, ref connectFittings);
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }
                            }
                        }

                        GC.KeepAlive(this);
                        return;
                    }
                }
            }
        }
    }
}
