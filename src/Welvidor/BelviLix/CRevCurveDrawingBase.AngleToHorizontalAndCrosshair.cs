using System;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.CurveDrawing;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix
{
    public abstract partial class CRevCurveDrawingBase
    {
        /// <summary>Half the length (mm) of each line of the crosshair.</summary>
        private const double CroshairHalfSize_mm = 150.0;

        /// <summary>Second line of the crosshair (the first is m_croshairElementId).</summary>
        private ElementId m_croshairElementId2;

        /// <summary>
        /// Opens the drawing settings for angle-to-horizontal on the reference curve (its size and
        /// series preselected; the offset overridden when asked) and returns the accepted settings,
        /// or null when the dialog is cancelled.
        /// </summary>
        public CRevCurveDialogData runAngleToHorizontal(CRevCurveElement refCurve, bool offsetOverDrive, double offset)
        {
            CRevCurveDrawingBaseVM vm = mainVM;
            vm.isAngleToHorizontal = true;
            vm.init(refCurve, dialogData);
            vm.setSize(refCurve);
            if (offsetOverDrive)
                vm.dialogData.selectedOffset = offset;
            WindowBase wnd = settingsWindow;
            wnd.DataContext = vm;
            bool? accepted = wnd.ShowDialog();
            vm.isAngleToHorizontal = false;
            return accepted == true ? vm.dialogData : null;
        }

        /// <summary>
        /// Removes the crosshair annotation drawn last and, for a position, draws a new one in the
        /// active view: a cross of two detail lines at that horizontal and vertical offset from the
        /// reference connector. useTransaction: open a transaction of its own when none is open.
        /// </summary>
        private void drawCroshairAnnotation(Tuple<DistanceMeasurement, DistanceMeasurement> pos, bool useTransaction)
        {
            Transaction t = useTransaction && !m_document.IsModifiable ? new Transaction(m_document, "Crosshair") : null;
            using (t)
            {
                t?.Start();
                foreach (ElementId id in new[] { m_croshairElementId, m_croshairElementId2 })
                {
                    if (id != null && id != ElementId.InvalidElementId && m_document.GetElement(id) != null)
                        m_document.Delete(id);
                }
                m_croshairElementId = ElementId.InvalidElementId;
                m_croshairElementId2 = ElementId.InvalidElementId;
                if (pos != null && m_refConn != null && (bool)m_refConn.connector)
                {
                    View view = m_document.ActiveView;
                    XYZ right = view.RightDirection;
                    XYZ up = view.UpDirection;
                    XYZ center = m_refConn.connector.connector.Origin
                        + right * pos.Item1.Distance(UnitTypeId.Feet)
                        + up * pos.Item2.Distance(UnitTypeId.Feet);
                    double half = UnitUtils.ConvertToInternalUnits(CroshairHalfSize_mm, UnitTypeId.Millimeters);
                    m_croshairElementId = m_document.Create.NewDetailCurve(view, Line.CreateBound(center - right * half, center + right * half)).Id;
                    m_croshairElementId2 = m_document.Create.NewDetailCurve(view, Line.CreateBound(center - up * half, center + up * half)).Id;
                }
                t?.Commit();
            }
        }
    }
}
