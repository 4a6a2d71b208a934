using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MCREV_Common;
using SelvaLin;
using Welvidor.BelviLix.ViewModels;

namespace Welvidor.BelviLix.Features.Common.RoutingTool
{
    /// <summary>
    /// Picks the end point of the next routed segment with a rubber band from the gizmo's origin:
    /// the temporary segment and its dimensions follow the cursor, kept on the picked gizmo axis
    /// (or in the picked arc's plane, else the horizontal plane). A length or angle typed into a
    /// dimension sets the end point. An Escape sent with Continue restarts the pick with the new
    /// gizmo choice; Stop ends it (with the typed point, if any).
    /// </summary>
    public class MagiRubberStripMEPSegment : RevitRubberPick
    {
        private readonly UIDocument m_uiDoc;
        private ESC_Key_Flag m_escFlag = ESC_Key_Flag.Manual;
        private XYZ m_confirmed;
        private XYZ m_referenceDirection;

        public MagiRubberStripMEPSegment(UIDocument uiDoc)
        {
            m_uiDoc = uiDoc;
        }

        public List<MagiRubberDrawBase> MagiRubberDrawList { get; } = new List<MagiRubberDrawBase>();

        public ThreeDRoutingCoordinateSystem CoordinateSystem { get; private set; }

        /// <summary>A gizmo axis or arc chosen by a key, taken when the pick restarts.</summary>
        public ElementId SelectedAxisOrArcIdByKeyboard { get; set; } = ElementId.InvalidElementId;

        /// <summary>The selected gizmo element again after the gizmo was redrawn in a new size.</summary>
        public ElementId ScaleAxisOrArcIdByKeyboard { get; set; } = ElementId.InvalidElementId;

        public void Init()
        {
            MagiRubberDrawList.Clear();
            SelectedAxisOrArcIdByKeyboard = ElementId.InvalidElementId;
            ScaleAxisOrArcIdByKeyboard = ElementId.InvalidElementId;
            m_confirmed = null;
        }

        public XYZ PickPoint(MEPCurve currentStartMEPCurve, ThreeDRoutingCoordinateSystem coordinateSystem, CRevCurveDialogData mepCurveData, CRevRoutingToolBarVM toolBarVm, ref CRevCurveElement referenceCurve)
        {
            CoordinateSystem = coordinateSystem;
            Document doc = m_uiDoc.Document;
            m_referenceDirection = (referenceCurve?.direction ?? coordinateSystem.Forward).Normalize();
            MagiRubberDrawMEPSegment segment = new MagiRubberDrawMEPSegment(doc, mepCurveData.selectedCurveType?.curveType,
                currentStartMEPCurve?.ReferenceLevel?.Id, mepCurveData.selectedSystemType?.Id, coordinateSystem.Origin, toolBarVm.activeSize);
            MagiRubberDrawList.Clear();
            MagiRubberDrawList.Add(segment);
            MagiRubberDrawList.Add(new MagiRubberDrawDimensions(doc, doc.ActiveView, segment, m_referenceDirection));

            XYZ result;
            do
            {
                m_escFlag = ESC_Key_Flag.Manual;
                m_confirmed = null;
                takeKeyboardChoice();
                SketchPlane plane = SketchPlane.Create(doc, Plane.CreateByNormalAndOrigin(planeNormal(), coordinateSystem.Origin));
                XYZ picked = PickPoint(m_uiDoc, CRevString.localStr_TODO_LOCALIZE("Pick the end point"), plane, onUpdatePosition, RubberStopHandler);
                result = m_confirmed ?? (picked == null ? null : constrain(picked));
            }
            while (m_escFlag == ESC_Key_Flag.Continue);

            if (m_escFlag == ESC_Key_Flag.Stop && m_confirmed == null)
                return null;
            return result;
        }

        /// <summary>Sets the segment's length (mm); without keepPicking the pick ends there.</summary>
        public void ConfirmInputLengthHandler_NoMove(double length_mm, bool keepPicking)
        {
            MagiRubberDrawMEPSegment segment = segmentDrawer();
            if (segment == null)
                return;
            XYZ direction = segment.EndPoint == null ? m_referenceDirection : (segment.EndPoint - segment.StartPoint).Normalize();
            confirm(segment.StartPoint + direction * (length_mm / 304.8), keepPicking);
        }

        /// <summary>Turns the segment to the angle (degrees) from the reference direction, in the pick plane.</summary>
        public void ConfirmInputAngleHandler_NoMove(double angle_deg, bool keepPicking)
        {
            MagiRubberDrawMEPSegment segment = segmentDrawer();
            if (segment == null || segment.EndPoint == null)
                return;
            double length = segment.StartPoint.DistanceTo(segment.EndPoint);
            XYZ side = planeNormal().CrossProduct(m_referenceDirection);
            double angle = angle_deg * Math.PI / 180.0;
            XYZ direction = m_referenceDirection * Math.Cos(angle) + side * Math.Sin(angle);
            confirm(segment.StartPoint + direction * length, keepPicking);
        }

        public void RubberStopHandler()
        {
            foreach (MagiRubberDrawBase drawer in MagiRubberDrawList)
                drawer.OnRubberStop();
        }

        /// <summary>Ends the running pick: Continue restarts it, Stop ends it, Manual is the user's cancel.</summary>
        public void SendESC(ESC_Key_Flag flag)
        {
            m_escFlag = flag;
            RevitRubberPick.SendESC(flag == ESC_Key_Flag.Manual ? ESCPurpose.Manual : ESCPurpose.Stop);
        }

        private void onUpdatePosition(XYZ mousePos)
        {
            XYZ position = constrain(mousePos);
            foreach (MagiRubberDrawBase drawer in MagiRubberDrawList)
                drawer.OnRubberUpdatePosition(position, string.Empty);
            m_uiDoc.Document.Regenerate();
        }

        private void confirm(XYZ end, bool keepPicking)
        {
            foreach (MagiRubberDrawBase drawer in MagiRubberDrawList)
                drawer.OnRubberUpdatePosition(end, string.Empty);
            m_uiDoc.Document.Regenerate();
            m_confirmed = end;
            if (!keepPicking && IsInPickReaction())
                SendESC(ESC_Key_Flag.Stop);
        }

        private MagiRubberDrawMEPSegment segmentDrawer()
        {
            return MagiRubberDrawList.Find(d => d is MagiRubberDrawMEPSegment) as MagiRubberDrawMEPSegment;
        }

        private void takeKeyboardChoice()
        {
            if (ScaleAxisOrArcIdByKeyboard != ElementId.InvalidElementId)
                CoordinateSystem.SelectedAxisOrArcId = ScaleAxisOrArcIdByKeyboard;
            else if (SelectedAxisOrArcIdByKeyboard != ElementId.InvalidElementId)
                CoordinateSystem.SelectedAxisOrArcId = SelectedAxisOrArcIdByKeyboard == CoordinateSystem.SelectedAxisOrArcId
                    ? ElementId.InvalidElementId : SelectedAxisOrArcIdByKeyboard;
            SelectedAxisOrArcIdByKeyboard = ElementId.InvalidElementId;
            ScaleAxisOrArcIdByKeyboard = ElementId.InvalidElementId;
        }

        /// <summary>
        /// The pick plane's normal: a picked arc's, for a picked axis the plane through the axis
        /// facing the view most, else vertical (a horizontal plane).
        /// </summary>
        private XYZ planeNormal()
        {
            ElementId selected = CoordinateSystem.SelectedAxisOrArcId;
            XYZ arcNormal = CoordinateSystem.ArcNormal(selected);
            if (arcNormal != null)
                return arcNormal;
            XYZ axis = CoordinateSystem.AxisDirection(selected);
            if (axis != null)
            {
                XYZ normal = axis.CrossProduct(m_uiDoc.Document.ActiveView.ViewDirection.CrossProduct(axis));
                if (normal.GetLength() > 1e-9)
                    return normal.Normalize();
                normal = axis.CrossProduct(XYZ.BasisZ);
                return normal.GetLength() > 1e-9 ? normal.Normalize() : XYZ.BasisX;
            }
            return XYZ.BasisZ;
        }

        /// <summary>The point kept on the picked axis, or in the pick plane.</summary>
        private XYZ constrain(XYZ point)
        {
            XYZ origin = CoordinateSystem.Origin;
            XYZ axis = CoordinateSystem.AxisDirection(CoordinateSystem.SelectedAxisOrArcId);
            if (axis != null)
                return origin + axis * (point - origin).DotProduct(axis);
            XYZ normal = planeNormal();
            return point - normal * (point - origin).DotProduct(normal);
        }
    }
}
