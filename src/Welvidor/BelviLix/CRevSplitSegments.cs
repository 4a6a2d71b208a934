/*
 * Splits MEP curve elements into pieces of set lengths joined by unions, and removes existing
 * unions so that neighbouring curves can be rejoined. It reports progress through four events and
 * collects one warning per element. removeUnions and splitCurve each advance the shared
 * m_progressArgs counter and raise progressStepped. When a handler sets cancelled, they clear the
 * warnings and return false; false is their only cancel signal. splitCurve asks findSplitPoints
 * for split points from both curve ends. That call recurses through findNextPoint, walking the
 * curve in segment-plus-union steps away from connectors. The chosen points are then split inside
 * a SubTransaction. Union spaces are cached per curve type and dimensions for the life of the
 * instance.
 */
namespace Welvidor.BelviLix {
    using Welvidor.BelviLix.Interfaces;
    using Welvidor;
    using Autodesk.Revit.DB;
    using Welvidor.RevitCommonUtils;
    using Welvidor.RevitAPI.Common;
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Resources;
    using System.Collections;
    using System.Collections.Generic;
    
    
    /// <summary>
    /// Holds the document and options given at construction. The four progress events let callers
    /// follow and cancel a run.
    /// </summary>
    public class CRevSplitSegments : IRevProgressible {
        
        /// <summary>
        /// Backing delegate for progressStepped. The event accessors below replace it with a
        /// combined or reduced invocation list.
        /// </summary>
        private System.EventHandler<Welvidor.BelviLix.CRevProgressEventArgs> m_progressStepped;
        
        private System.EventHandler<Welvidor.BelviLix.CRevProgressEventArgs> m_progressEnded;
        
        private System.EventHandler<Welvidor.BelviLix.CRevProgressEventArgs> m_progressStarted;
        
        private System.EventHandler<Welvidor.BelviLix.CRevProgressEventArgs> m_progressReset;
        
        private Document m_document;
        
        private CRevSplitOptions m_options;
        
        /// <summary>
        /// Cache of union lengths in millimetres, keyed first by curve type id and then by the
        /// curve's dimensions. It is filled by getUnionLength_mm and never cleared.
        /// </summary>
        private System.Collections.Generic.Dictionary<Autodesk.Revit.DB.ElementId, System.Collections.Generic.Dictionary<Welvidor.RevitAPI.Common.DimensionData, double>> m_unionSpaces;
        
        /// <summary>
        /// One message per element id. addWarning also refuses an id when the element's type id
        /// already has an entry. Cancelling clears it, so a cancelled run reports no warnings.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<Autodesk.Revit.DB.ElementId, string> m_warnings = new System.Collections.Generic.Dictionary<Autodesk.Revit.DB.ElementId, string>();
        
        /// <summary>
        /// Shared progress counter and cancel flag. It is read and incremented without a null
        /// check, so it must already hold an args object before removeUnions or splitCurve runs.
        /// </summary>
        private CRevProgressEventArgs m_progressArgs;
        
        public CRevSplitSegments(Document document, CRevSplitOptions options) {
            this.m_document = document;
            this.m_options = options;
            // Starts with an empty union-space cache; entries are added lazily by
            // getUnionLength_mm.
            this.m_unionSpaces = new System.Collections.Generic.Dictionary<Autodesk.Revit.DB.ElementId, System.Collections.Generic.Dictionary<Welvidor.RevitAPI.Common.DimensionData, double>>();
        }

        public virtual event System.EventHandler<Welvidor.BelviLix.CRevProgressEventArgs> progressStepped {
            // Synchronized locks on this instance, so concurrent subscribe and unsubscribe calls
            // on the same object run one at a time.
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add {
                this.m_progressStepped = ((System.EventHandler<Welvidor.BelviLix.CRevProgressEventArgs>)(System.Delegate.Combine(this.m_progressStepped, value)));
                System.GC.KeepAlive(this);
            }
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            remove {
                this.m_progressStepped = ((System.EventHandler<Welvidor.BelviLix.CRevProgressEventArgs>)(System.Delegate.Remove(this.m_progressStepped, value)));
                System.GC.KeepAlive(this);
            }
        }

        [SpecialNameAttribute()]
        protected virtual void raise_progressStepped(object value0, Welvidor.BelviLix.CRevProgressEventArgs value1) {
            System.EventHandler<Welvidor.BelviLix.CRevProgressEventArgs> handler = null;
            handler = this.m_progressStepped;
            if ((handler != null)) {
                handler(value0, value1);
            }
        }

        /// <summary>
        /// Same accessor pattern as progressStepped, over m_progressEnded.
        /// </summary>
        public virtual event System.EventHandler<Welvidor.BelviLix.CRevProgressEventArgs> progressEnded {
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add {
                this.m_progressEnded = ((System.EventHandler<Welvidor.BelviLix.CRevProgressEventArgs>)(System.Delegate.Combine(this.m_progressEnded, value)));
                System.GC.KeepAlive(this);
            }
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            remove {
                this.m_progressEnded = ((System.EventHandler<Welvidor.BelviLix.CRevProgressEventArgs>)(System.Delegate.Remove(this.m_progressEnded, value)));
                System.GC.KeepAlive(this);
            }
        }

        [SpecialNameAttribute()]
        protected virtual void raise_progressEnded(object value0, Welvidor.BelviLix.CRevProgressEventArgs value1) {
            System.EventHandler<Welvidor.BelviLix.CRevProgressEventArgs> handler = null;
            handler = this.m_progressEnded;
            if ((handler != null)) {
                handler(value0, value1);
            }
        }

        /// <summary>
        /// Same accessor pattern as progressStepped, over m_progressStarted.
        /// </summary>
        public virtual event System.EventHandler<Welvidor.BelviLix.CRevProgressEventArgs> progressStarted {
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add {
                this.m_progressStarted = ((System.EventHandler<Welvidor.BelviLix.CRevProgressEventArgs>)(System.Delegate.Combine(this.m_progressStarted, value)));
                System.GC.KeepAlive(this);
            }
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            remove {
                this.m_progressStarted = ((System.EventHandler<Welvidor.BelviLix.CRevProgressEventArgs>)(System.Delegate.Remove(this.m_progressStarted, value)));
                System.GC.KeepAlive(this);
            }
        }

        [SpecialNameAttribute()]
        protected virtual void raise_progressStarted(object value0, Welvidor.BelviLix.CRevProgressEventArgs value1) {
            System.EventHandler<Welvidor.BelviLix.CRevProgressEventArgs> handler = null;
            handler = this.m_progressStarted;
            if ((handler != null)) {
                handler(value0, value1);
            }
        }

        /// <summary>
        /// Same accessor pattern as progressStepped, over m_progressReset.
        /// </summary>
        public virtual event System.EventHandler<Welvidor.BelviLix.CRevProgressEventArgs> progressReset {
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add {
                this.m_progressReset = ((System.EventHandler<Welvidor.BelviLix.CRevProgressEventArgs>)(System.Delegate.Combine(this.m_progressReset, value)));
                System.GC.KeepAlive(this);
            }
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            remove {
                this.m_progressReset = ((System.EventHandler<Welvidor.BelviLix.CRevProgressEventArgs>)(System.Delegate.Remove(this.m_progressReset, value)));
                System.GC.KeepAlive(this);
            }
        }

        [SpecialNameAttribute()]
        protected virtual void raise_progressReset(object value0, Welvidor.BelviLix.CRevProgressEventArgs value1) {
            System.EventHandler<Welvidor.BelviLix.CRevProgressEventArgs> handler = null;
            handler = this.m_progressReset;
            if ((handler != null)) {
                handler(value0, value1);
            }
        }
        
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        private bool removeUnions(ref System.Collections.Generic.List<CRevCurveElement> curves, System.Collections.Generic.List<CRevDetailedElement> unions, System.Collections.Generic.Dictionary<Autodesk.Revit.DB.ElementId, System.Collections.Generic.List<Autodesk.Revit.DB.Element>> hostElements) {
            CRevDetailedElement union = null;
            CRevDetailedElement neighbour;
            CRevDetailedElement flange;
            System.Collections.Generic.List<CRevCurveElement> neighbourCurves = null;
            flange = null;
            neighbour = null;
            int i;
            // Progress is stepped once per union before any other check, so a cancel is seen even
            // for unions that are later skipped.
            for (i = 0; (i < unions.Count); i = (i + 1)) {
                int progress;
                progress = this.m_progressArgs.progress;
                this.m_progressArgs.progress = (progress + 1);
                this.raise_progressStepped(this, this.m_progressArgs);
                if (this.m_progressArgs.cancelled) {
                    this.m_warnings.Clear();
                    return false;
                }
                // An earlier iteration's delete-and-join can invalidate a later union in the list;
                // such entries are passed over.
                if (!unions[i].element.IsValidObject) {
                    continue;
                }
                union = unions[i];
                union.refresh();
                CRevSplitMode splitMode;
                splitMode = CRevSplitMode.Insert;
                // When the union's category64 equals -2008010 and its first end connector is not
                // round, the rectangular split mode applies; every other union uses splitMode.
                if (((union.category64 == -2008010) 
                            && !union.endConnectors.connectorAt(0).isRound())) {
                    splitMode = this.m_options.splitModeRect;
                }
                else {
                    splitMode = this.m_options.splitMode;
                }
                // Add mode keeps existing unions, so nothing is removed for this one.
                if ((splitMode == CRevSplitMode.Add)) {
                    continue;
                }
                neighbourCurves = new System.Collections.Generic.List<CRevCurveElement>();
                flange = null;
                bool isHost;
                isHost = false;
                int h;
                // Gathers the curves to be rejoined. A curve neighbour is taken directly. For a
                // flange neighbour, the curve beyond the flange is taken: the one at the flange
                // connector farthest from the union's first end connector.
                for (h = 0; (h < union.neighbours.size); h = (h + 1)) {
                    neighbour = CRevElementFactory.instance.createDetailedElement(union.neighbours.op_Subscript(h).Owner);
                    if (neighbour.isCurve()) {
                        neighbourCurves.Add((neighbour as CRevCurveElement));
                        if (neighbour.isDuct()) {
                            byte hasHostElements;
                            if ((hostElements != null)) {
                                hasHostElements = 1;
                            }
                            else {
                                hasHostElements = 0;
                            }
                            // A duct that hosts other elements cannot be joined. The warning is
                            // recorded and the union is kept by the isHost check further down.
                            if (((hasHostElements != 0) 
                                        && hostElements.ContainsKey(neighbour.ElemID))) {
                                string message;
                                message = CRevString.localStr(56615, "Could not remove union. The neighbour duct is a host element to other elements.");
                                message = (message + (" " + CRevString.localStr(56617, "Remove the hosted elements from the duct and try again.")));
                                this.addWarning(neighbour.ElemID, message);
                                isHost = true;
                            }
                        }
                    }
                    else {
                        if (neighbour.isFlange()) {
                            flange = neighbour;
                            CRevCurveElement farthestCurve;
                            farthestCurve = CRevCurveElement.neighbourCurve(flange.endConnectors.farthestConnector(union.endConnectors.op_Subscript(0).Origin));
                            // Only a curve actually found beyond the flange is added, so a
                            // dangling flange leaves fewer neighbour curves.
                            if ((bool)farthestCurve) {
                                neighbourCurves.Add(farthestCurve);
                            }
                        }
                    }
                }
                CRevElementSettings settings;
                settings = new CRevElementSettings(union.element);
                string riserUnion;
                riserUnion = settings.value(CRevSettingNames.RiserUnion);
                // Any non-empty RiserUnion setting on the union keeps it in place.
                if (!string.IsNullOrEmpty(riserUnion)) {
                    continue;
                }
                if (isHost) {
                    continue;
                }
                // Joining needs a curve on each side; with fewer than two, deleting the union
                // would leave an open end.
                if ((neighbourCurves.Count < 2)) {
                    continue;
                }
                // In Insert mode the union is only removed when lengths exist for resplitting:
                // either a constant length or segment lengths on the first neighbour curve's type.
                if ((((splitMode == CRevSplitMode.Insert) 
                            && (this.m_options.constant_length_mm == 0))
                            && (neighbourCurves[0].curveType.segmentLengths.Count == 0))) {
                    continue;
                }
                // A union that is itself a flange is disconnected from its neighbours before it is
                // deleted.
                if (union.isFlange()) {
                    union.disconnect();
                }
                CRevCurveElement curve;
                curve = null;
                CRevCurveElement.deleteUnionAndJoinCurves(union, ref curve);
                // With a flange between union and curve, the deleted union's curve is not yet
                // joined to the curve beyond the flange. The flange is refreshed, disconnected and
                // deleted, and the first two gathered curves are then joined directly.
                if ((bool)flange) {
                    flange.refresh();
                    flange.disconnect();
                    this.m_document.Delete(flange.ElemID);
                    neighbourCurves[0].join(neighbourCurves[1]);
                }
            }
            System.Collections.Generic.List<CRevCurveElement> tempList;
            // Joins and deletes can invalidate curves from the input list; only valid ones are
            // kept.
            tempList = new System.Collections.Generic.List<CRevCurveElement>();
            System.Collections.Generic.List<CRevCurveElement>.Enumerator enumerator13;
            enumerator13 = curves.GetEnumerator();
            for (; enumerator13.MoveNext(); ) {
                CRevCurveElement curve;
                curve = enumerator13.Current;
                if (curve.element.IsValidObject) {
                    tempList.Add(curve);
                }
            }
            // Replaces the caller's list through the ref parameter, so later splitting works only
            // on surviving elements.
            curves = tempList;
            System.Collections.Generic.List<CRevCurveElement>.Enumerator enumerator14;
            enumerator14 = curves.GetEnumerator();
            // Clears any adjusted length left from an earlier split, since the joined curves no
            // longer end at a standard length.
            for (; enumerator14.MoveNext(); ) {
                CRevCurveElement curve;
                curve = enumerator14.Current;
                this.resetAdjustedLengthParam(curve);
            }
            return true;
        }
        
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        private bool splitCurve(CRevCurveElement curve, System.Collections.Generic.Dictionary<Autodesk.Revit.DB.ElementId, System.Collections.Generic.List<Autodesk.Revit.DB.Element>> hostElements) {
            int progress;
            progress = this.m_progressArgs.progress;
            this.m_progressArgs.progress = (progress + 1);
            this.raise_progressStepped(this, this.m_progressArgs);
            if (this.m_progressArgs.cancelled) {
                this.m_warnings.Clear();
                return false;
            }
            // Remove mode means unions are being taken out, not inserted. Round ducts follow
            // splitMode and other ducts follow splitModeRect; every non-duct curve follows
            // splitMode.
            if (curve.isDuct()) {
                if ((curve.isRound() 
                            && (this.m_options.splitMode == CRevSplitMode.Remove))) {
                    return true;
                }
                else {
                    if ((curve.isRound() == false)) {
                        if ((this.m_options.splitModeRect == CRevSplitMode.Remove)) {
                            return true;
                        }
                    }
                }
            }
            else {
                if ((this.m_options.splitMode == CRevSplitMode.Remove)) {
                    return true;
                }
            }
            System.Collections.Generic.List<Autodesk.Revit.DB.XYZ> startSplitPoints;
            // Split points are planned from each end. The end needing fewer splits is used below.
            startSplitPoints = this.findSplitPoints(curve, curve.startPoint);
            System.Collections.Generic.List<Autodesk.Revit.DB.XYZ> endSplitPoints;
            endSplitPoints = this.findSplitPoints(curve, curve.endPoint);
            // Both null means neither end produced a valid plan. This happens when lengths or
            // union space are missing, or when connectors blocked every candidate point.
            if (((startSplitPoints == null) 
                        && (endSplitPoints == null))) {
                string message;
                message = CRevString.localStr(56610, "Could not split to segments. Check locations of taps");
                if (curve.isDuct()) {
                    message = (message + (" " + CRevString.localStr(56612, "and side connected terminals")));
                }
                this.addWarning(curve.ElemID, message);
                return true;
            }
            // A duct that hosts other elements is left whole, with a warning.
            if (curve.isDuct()) {
                byte hasHostElements;
                if ((hostElements != null)) {
                    hasHostElements = 1;
                }
                else {
                    hasHostElements = 0;
                }
                if (((hasHostElements != 0) 
                            && hostElements.ContainsKey(curve.ElemID))) {
                    string hostMessage;
                    hostMessage = CRevString.localStr(56619, "Could not split duct. The duct is a host element to other elements.");
                    hostMessage = (hostMessage + (" " + CRevString.localStr(56617, "Remove the hosted elements from the duct and try again.")));
                    this.addWarning(curve.ElemID, hostMessage);
                    return true;
                }
            }
            System.Collections.Generic.List<Autodesk.Revit.DB.ElementId> connectedDeviceIds;
            connectedDeviceIds = new System.Collections.Generic.List<Autodesk.Revit.DB.ElementId>();
            // For cable trays, the ids of elements connected along the curve are recorded before
            // splitting. After the split each gets a warning that its connection cannot be
            // restored.
            if (curve.isCableTray()) {
                System.Collections.IEnumerator enumerator14;
                enumerator14 = curve.curveConnectors.GetEnumerator();
                try {
                    for (; enumerator14.MoveNext(); ) {
                        CRevConnector cc;
                        cc = ((CRevConnector)(enumerator14.Current));
                        CRevElement neighbourElement;
                        neighbourElement = cc.neighbourElement();
                        if ((neighbourElement != null)) {
                            connectedDeviceIds.Add(neighbourElement.ElemID);
                        }
                    }
                }
                finally {
                    System.IDisposable disposable;
                    disposable = (enumerator14 as System.IDisposable);
                    if ((disposable != null)) {
                        disposable.Dispose();
                    }
                }
            }
            Autodesk.Revit.DB.XYZ splitStartPoint;
            splitStartPoint = null;
            System.Collections.Generic.List<Autodesk.Revit.DB.XYZ> splitPoints;
            splitPoints = null;
            // If only one end has a plan, that end is used when it holds at least one point. If
            // both have plans, the one with fewer points wins and a tie goes to the start. For
            // example, 3 points from the start and 2 from the end means splitting from the end
            // point.
            if ((startSplitPoints == null)) {
                if ((endSplitPoints.Count > 0)) {
                    splitStartPoint = curve.endPoint;
                    splitPoints = endSplitPoints;
                }
            }
            else {
                if ((endSplitPoints == null)) {
                    if ((startSplitPoints.Count > 0)) {
                        splitStartPoint = curve.startPoint;
                        splitPoints = startSplitPoints;
                    }
                }
                else {
                    if ((startSplitPoints.Count > endSplitPoints.Count)) {
                        splitStartPoint = curve.endPoint;
                        splitPoints = endSplitPoints;
                    }
                    else {
                        splitStartPoint = curve.startPoint;
                        splitPoints = startSplitPoints;
                    }
                }
            }
            // This is reached when the only available plan is empty, leaving no start point; it is
            // reported as a failed split.
            if (((splitStartPoint == null) 
                        || (splitPoints == null))) {
                this.addWarning(curve.ElemID, CRevString.localStr(56614, "Splitting to segments failed."));
                return true;
            }
            System.ValueType splitAdjustedLength;
            splitAdjustedLength = null;
            // The standard-length adjustment is computed before the transaction. It can drop the
            // last split point from splitPoints so that the final piece absorbs a short remainder.
            if ((this.m_options.adjustLastToStandardLength 
                        && this.canHaveStandardLength(curve))) {
                splitAdjustedLength = this.adjustSplitPointsToStandardLength(curve, splitPoints, splitStartPoint, this.getSegmentLengths(curve), this.getUnionLength_mm(curve));
            }
            Autodesk.Revit.DB.SubTransaction transaction;
            transaction = new Autodesk.Revit.DB.SubTransaction(this.m_document);
            System.Collections.Generic.List<CRevCurveElement> newCurves;
            // Splitting, union insertion and the adjusted-length parameter are grouped in one
            // SubTransaction, committed only when every step succeeds.
            using (transaction) {
                transaction.Start();
                // The old adjusted length is cleared first, so only the last new piece can carry
                // one.
                if (this.canHaveStandardLength(curve)) {
                    this.resetAdjustedLengthParam(curve);
                }
                newCurves = null;
                if ((splitPoints.Count > 0)) {
                    // Pieces come back from curve.split, and each consecutive pair is joined with
                    // a union. For n pieces that is n-1 unions; any failure records a warning and
                    // returns.
                    newCurves = curve.split(splitPoints, splitStartPoint);
                    if ((newCurves == null)) {
                        this.addWarning(curve.ElemID, CRevString.localStr(56614, "Splitting to segments failed."));
                        return true;
                    }
                    int i;
                    for (i = 0; (i < (newCurves.Count - 1)); i = (i + 1)) {
                        if ((newCurves[i].connectWithUnion(newCurves[(i + 1)]) == null)) {
                            this.addWarning(curve.ElemID, CRevString.localStr(56616, "Could not split to segments. Connecting with union failed."));
                            return true;
                        }
                    }
                }
                else {
                    // An empty plan means the curve already fits. The curve itself stands as the
                    // only piece so the adjusted length and flange steps still apply to it.
                    newCurves = new System.Collections.Generic.List<CRevCurveElement>();
                    newCurves.Add(curve);
                }
                // The last piece is the one whose length was adjusted to a standard length.
                if ((splitAdjustedLength != null)) {
                    CRevCurveElement lastCurveElement;
                    lastCurveElement = null;
                    if (((newCurves != null) 
                                && (newCurves.Count > 0))) {
                        lastCurveElement = newCurves[(newCurves.Count - 1)];
                    }
                    if ((lastCurveElement != null)) {
                        this.setAdjustedLengthParam(lastCurveElement, ((double)(splitAdjustedLength)));
                    }
                }
                transaction.Commit();
                // Regeneration after commit lets the refreshed pieces and their connectors reflect
                // the new geometry before flange types are set.
                this.m_document.Regenerate();
                // For rectangular ducts, flange types are set on every new piece and on each
                // fitting connected to it.
                if ((newCurves[0].isDuct() 
                            && newCurves[0].isRectangular())) {
                    System.Collections.Generic.List<CRevCurveElement>.Enumerator enumerator15;
                    enumerator15 = newCurves.GetEnumerator();
                    for (; enumerator15.MoveNext(); ) {
                        CRevCurveElement curveElement;
                        curveElement = enumerator15.Current;
                        curveElement.refresh();
                        curveElement.setFlangeTypes();
                        System.Collections.IEnumerator enumerator16;
                        enumerator16 = curveElement.curveConnectors.GetEnumerator();
                        try {
                            for (; enumerator16.MoveNext(); ) {
                                CRevConnector connector;
                                connector = ((CRevConnector)(enumerator16.Current));
                                CRevElement neighbour;
                                neighbour = connector.neighbourElement();
                                if (((neighbour == null) 
                                            || (neighbour.isFitting() == false))) {
                                    continue;
                                }
                                CRevProductElement fitting;
                                fitting = (neighbour as CRevProductElement);
                                if ((bool)fitting) {
                                    fitting.setFlangeTypes();
                                }
                            }
                        }
                        finally {
                            System.IDisposable disposable;
                            disposable = (enumerator16 as System.IDisposable);
                            if ((disposable != null)) {
                                disposable.Dispose();
                            }
                        }
                    }
                }
                System.Collections.Generic.List<Autodesk.Revit.DB.ElementId>.Enumerator enumerator17;
                // Each neighbour recorded before a cable tray split is warned about, whether or
                // not the split changed its connection.
                enumerator17 = connectedDeviceIds.GetEnumerator();
                for (; enumerator17.MoveNext(); ) {
                    Autodesk.Revit.DB.ElementId connectedDeviceId;
                    connectedDeviceId = enumerator17.Current;
                    this.addWarning(connectedDeviceId, CRevString.localStr(56618, "Connection to neighbour cannot be restored."));
                }
                return true;
            }
        }
        
        /// <summary>
        /// Returns the split points for walking the curve from startFromPoint toward the other end.
        /// An empty list means the curve needs no split. Null is returned, with a warning on the
        /// curve type, when no segment lengths exist, when the union space is negative, or when
        /// findNextPoint fails.
        /// </summary>
        private System.Collections.Generic.List<Autodesk.Revit.DB.XYZ> findSplitPoints(CRevCurveElement curve, Autodesk.Revit.DB.XYZ startFromPoint) {
            Autodesk.Revit.DB.XYZ startPoint;
            startPoint = null;
            Autodesk.Revit.DB.XYZ direction;
            direction = null;
            Autodesk.Revit.DB.XYZ endPoint;
            endPoint = null;
            System.Collections.Generic.List<double> segmentLengths_mm;
            segmentLengths_mm = this.getSegmentLengths(curve);
            // A null or empty length list cannot drive the walk, so the curve type gets the
            // warning.
            if (((segmentLengths_mm == null) 
                        || (segmentLengths_mm.Count <= 0))) {
                this.addWarning(curve.curveType.curveType.Id, CRevString.localStr(56620, "Segment lengths have not been defined."));
                return null;
            }
            System.Collections.Generic.List<Autodesk.Revit.DB.XYZ> splitPoints;
            splitPoints = new System.Collections.Generic.List<Autodesk.Revit.DB.XYZ>();
            startPoint = null;
            endPoint = null;
            // startFromPoint is compared within tolerance; any point not near the start is treated
            // as the end, and the walk runs from there.
            if (CRevGeomUtils.isAlmostEqualPoint(curve.startPoint, startFromPoint)) {
                startPoint = curve.startPoint;
                endPoint = curve.endPoint;
            }
            else {
                startPoint = curve.endPoint;
                endPoint = curve.startPoint;
            }
            direction = (endPoint - startPoint);
            direction = direction.Normalize();
            double unionLength_mm;
            unionLength_mm = this.getUnionLength_mm(curve);
            // A negative union length marks a union missing from routing preferences; zero is
            // accepted and splits pieces with no gap.
            if ((unionLength_mm < 0)) {
                this.addWarning(curve.curveType.curveType.Id, CRevString.localStr(56622, "Union not defined in routing preferences."));
                return null;
            }
            if (this.findNextPoint(curve, ref splitPoints, startPoint, direction, startPoint, segmentLengths_mm, unionLength_mm)) {
                return splitPoints;
            }
            else {
                return null;
            }
        }
        
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        private bool findNextPoint(CRevCurveElement curve, ref System.Collections.Generic.List<Autodesk.Revit.DB.XYZ> splitPoints, Autodesk.Revit.DB.XYZ startPoint, Autodesk.Revit.DB.XYZ direction, Autodesk.Revit.DB.XYZ currentStartPoint, System.Collections.Generic.List<double> segmentLengths_mm, double unionLength_mm) {
            double lengthLeft_mm;
            // Remaining length from currentStartPoint to the far end, rounded to 6 decimals so
            // that floating noise does not tip the comparison below.
            lengthLeft_mm = (curve.length_mm - (currentStartPoint.DistanceTo(startPoint) 
                            * 304.8));
            lengthLeft_mm = System.Math.Round(lengthLeft_mm, 6);
            // Base case: the remainder fits within the last listed segment length plus a union and
            // the end tolerance, so no more splits are needed here.
            if ((lengthLeft_mm <= ((segmentLengths_mm[(segmentLengths_mm.Count - 1)] + unionLength_mm) 
                        + this.m_options.end_tolerance_mm))) {
                return true;
            }
            Autodesk.Revit.DB.XYZ currentSplitPoint;
            currentSplitPoint = null;
            bool splitplace;
            splitplace = true;
            System.Collections.Generic.List<double>.Enumerator enumerator7;
            enumerator7 = segmentLengths_mm.GetEnumerator();
            // Candidates are tried in list order, and the first one clear of connectors is taken.
            // Because of the base case, the last entry is never skipped by the length test, so an
            // unbroken loop always ends with splitplace false.
            for (; enumerator7.MoveNext(); ) {
                double segmentLength_mm;
                segmentLength_mm = enumerator7.Current;
                splitplace = true;
                currentSplitPoint = (currentStartPoint 
                            + (direction * (segmentLength_mm / 304.8)));
                // A candidate that would leave too little for a union and the end tolerance is
                // passed over.
                if ((lengthLeft_mm <= ((segmentLength_mm + unionLength_mm) 
                            + this.m_options.end_tolerance_mm))) {
                    continue;
                }
                System.Collections.IEnumerator enumerator8;
                enumerator8 = curve.curveConnectors.GetEnumerator();
                try {
                    for (; enumerator8.MoveNext(); ) {
                        CRevConnector connector;
                        connector = ((CRevConnector)(enumerator8.Current));
                        Autodesk.Revit.DB.XYZ connectorProjectPoint;
                        // Each connector's origin is projected onto the curve. A candidate is
                        // blocked when the projection lies within half the connector's diameter
                        // (round) or width (otherwise), plus tap_tolerance_mm. For example, width
                        // 200 and tolerance 25 block 125 around the connector.
                        connectorProjectPoint = curve.projectOf(connector.connector.Origin);
                        double connectorDistanceToCurrentSplitPoint_mm;
                        connectorDistanceToCurrentSplitPoint_mm = (connectorProjectPoint.DistanceTo(currentSplitPoint) 
                                    * 304.8);
                        double connectorHalfSize_mm;
                        connectorHalfSize_mm = 0;
                        if ((bool)connector) {
                            if (connector.size.IsRound()) {
                                connectorHalfSize_mm = (connector.size.Diameter / 2);
                            }
                            else {
                                connectorHalfSize_mm = (connector.size.Width / 2);
                            }
                        }
                        double maxDistance_mm;
                        maxDistance_mm = (connectorHalfSize_mm + this.m_options.tap_tolerance_mm);
                        // A connector beyond the candidate also has to clear the union placed
                        // after the split point, so union length is added; the 125 above becomes
                        // 175 with a 50 mm union.
                        if ((connectorProjectPoint.DistanceTo(startPoint) 
                                    > currentSplitPoint.DistanceTo(startPoint))) {
                            maxDistance_mm = (maxDistance_mm + unionLength_mm);
                        }
                        if ((connectorDistanceToCurrentSplitPoint_mm <= maxDistance_mm)) {
                            splitplace = false;
                        }
                    }
                }
                finally {
                    System.IDisposable disposable;
                    disposable = (enumerator8 as System.IDisposable);
                    if ((disposable != null)) {
                        disposable.Dispose();
                    }
                }
                if ((splitplace == true)) {
                    splitPoints.Add(currentSplitPoint);
                    break;
                }
            }
            Autodesk.Revit.DB.XYZ nextStartPoint;
            // The next piece starts after the union, so it is offset by one union length. The
            // recursion runs even when no candidate was accepted, but the result is then false.
            nextStartPoint = (currentSplitPoint + (direction * (unionLength_mm / 304.8)));
            if ((this.findNextPoint(curve, ref splitPoints, startPoint, direction, nextStartPoint, segmentLengths_mm, unionLength_mm) == false)) {
                splitplace = false;
            }
            // False from this level or from any deeper level makes the whole plan fail;
            // findSplitPoints turns that into null.
            if ((splitplace == false)) {
                return false;
            }
            else {
                return true;
            }
        }
        
        /// <summary>
        /// Returns the union length in millimetres for this curve's type and dimensions, computing
        /// it as unionSpace times 1000 and caching it per type id and dimensions.
        /// </summary>
        private double getUnionLength_mm(CRevCurveElement curve) {
            double unionLength_mm;
            unionLength_mm = 0;
            System.Collections.Generic.Dictionary<Welvidor.RevitAPI.Common.DimensionData, double> spaces;
            spaces = null;
            // A type seen for the first time gets a new inner cache seeded with this curve's
            // dimensions, so the lookup below finds it.
            if ((this.m_unionSpaces.TryGetValue(curve.curveType.curveType.Id, out spaces) == false)) {
                spaces = new System.Collections.Generic.Dictionary<Welvidor.RevitAPI.Common.DimensionData, double>();
                unionLength_mm = (curve.curveType.unionSpace(curve.dimensions) * 1000);
                spaces.Add(curve.dimensions, unionLength_mm);
                this.m_unionSpaces.Add(curve.curveType.curveType.Id, spaces);
            }
            // New dimensions for a known type are computed and stored unless the value is zero.
            if ((spaces.TryGetValue(curve.dimensions, out unionLength_mm) == false)) {
                unionLength_mm = (curve.curveType.unionSpace(curve.dimensions) * 1000);
                if ((unionLength_mm != 0)) {
                    spaces.Add(curve.dimensions, unionLength_mm);
                }
            }
            return unionLength_mm;
        }
        
        /// <summary>
        /// Picks a standard length for the final piece, returned as a boxed double or null when
        /// none applies. curveLengths_mm lists the full length, then the remaining length after
        /// each split point and its union; the last entry is the final piece. For example, with
        /// 5000 mm and points at 1500, 3050 and 4600 plus a 50 mm union, the list is [5000, 3450,
        /// 1900, 350].
        /// </summary>
        private System.ValueType adjustSplitPointsToStandardLength(CRevCurveElement curve, System.Collections.Generic.List<Autodesk.Revit.DB.XYZ> splitPoints, Autodesk.Revit.DB.XYZ startPoint, System.Collections.Generic.List<double> segmentLengths_mm, double unionLength_mm) {
            System.Collections.Generic.List<double> curveLengths_mm;
            curveLengths_mm = null;
            if ((segmentLengths_mm.Count <= 0)) {
                return null;
            }
            curveLengths_mm = new System.Collections.Generic.List<double>();
            curveLengths_mm.Add(curve.length_mm);
            System.Collections.Generic.List<Autodesk.Revit.DB.XYZ>.Enumerator enumerator8;
            enumerator8 = splitPoints.GetEnumerator();
            for (; enumerator8.MoveNext(); ) {
                Autodesk.Revit.DB.XYZ splitPoint;
                splitPoint = enumerator8.Current;
                curveLengths_mm.Add((curve.length_mm 
                                - ((splitPoint.DistanceTo(startPoint) * 304.8) 
                                + unionLength_mm)));
            }
            int firstCurveIndex;
            firstCurveIndex = (curveLengths_mm.Count - 1);
            // When the final piece is shorter than the last listed segment length, the piece
            // before it, measured together with the final piece, is tried first. In the example,
            // 350 < 1500 starts at index 2, the 1900 mm remainder.
            if (((curveLengths_mm.Count > 1) 
                        && (curveLengths_mm[(curveLengths_mm.Count - 1)] < segmentLengths_mm[(segmentLengths_mm.Count - 1)]))) {
                firstCurveIndex = (firstCurveIndex - 1);
            }
            int i;
            // For each candidate piece, segment lengths are scanned from the end of the list, and
            // the first one not shorter than the piece is returned. With segments [1000, 2000],
            // the 1900 piece matches 2000. With [1500], it fails, and then 350 matches 1500.
            for (i = firstCurveIndex; (i < curveLengths_mm.Count); i = (i + 1)) {
                int j;
                for (j = (segmentLengths_mm.Count - 1); (j >= 0); j = (j - 1)) {
                    double segmentLength_mm;
                    segmentLength_mm = segmentLengths_mm[j];
                    if ((curveLengths_mm[i] <= segmentLength_mm)) {
                        // A match on the merged piece drops the last split point, so that piece
                        // becomes the final one; in the [1000, 2000] case the split at 4600 is
                        // removed.
                        if ((i < (curveLengths_mm.Count - 1))) {
                            splitPoints.RemoveAt((splitPoints.Count - 1));
                        }
                        return segmentLength_mm;
                    }
                }
            }
            return null;
        }
        
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        private bool canHaveStandardLength(CRevCurveElement curve) {
            if ((curve == null)) {
                return false;
            }
            if ((curve.isDuct() 
                        && curve.isRectangular())) {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Writes the adjusted length in millimetres, unless it is within 0.1 mm of the curve's own
        /// length, where it would add nothing.
        /// </summary>
        private void setAdjustedLengthParam(CRevCurveElement curve, double value_mm) {
            if ((curve == null)) {
                return;
            }
            if ((System.Math.Abs((curve.length_mm - value_mm)) < 0.1)) {
                return;
            }
            curve.Parameters.setValue(CSharedParamId.AdjustedLength, value_mm, Autodesk.Revit.DB.UnitTypeId.Millimeters);
        }
        
        /// <summary>
        /// Zeroes the adjusted length only where the parameter already has a value.
        /// </summary>
        private void resetAdjustedLengthParam(CRevCurveElement curve) {
            if ((curve == null)) {
                return;
            }
            if (curve.Parameters.hasValue(CSharedParamId.AdjustedLength)) {
                curve.Parameters.setValue(CSharedParamId.AdjustedLength, 0, Autodesk.Revit.DB.UnitTypeId.Millimeters);
            }
        }
        
        /// <summary>
        /// A non-zero constant_length_mm replaces the type's list with a single length. Otherwise
        /// the type's own list is returned, and it can be null or empty.
        /// </summary>
        private System.Collections.Generic.List<double> getSegmentLengths(CRevCurveElement curve) {
            System.Collections.Generic.List<double> segmentLengths_mm;
            segmentLengths_mm = null;
            if ((this.m_options.constant_length_mm == 0)) {
                return curve.curveType.segmentLengths;
            }
            else {
                segmentLengths_mm = new System.Collections.Generic.List<double>();
                segmentLengths_mm.Add(this.m_options.constant_length_mm);
                return segmentLengths_mm;
            }
        }
        
        /// <summary>
        /// Records a message for an element unless one already exists for that id or for its type
        /// id. This way a warning raised on a curve type is kept and later ones for curves of that
        /// type are dropped. The element must exist in the document, since its type id is read
        /// first.
        /// </summary>
        private void addWarning(Autodesk.Revit.DB.ElementId elementId, string message) {
            Autodesk.Revit.DB.ElementId symbolId;
            symbolId = null;
            symbolId = this.m_document.GetElement(elementId).GetTypeId();
            if (((this.m_warnings.ContainsKey(elementId) == false) 
                        && (this.m_warnings.ContainsKey(symbolId) == false))) {
                this.m_warnings.Add(elementId, message);
            }
        }
    }
}
