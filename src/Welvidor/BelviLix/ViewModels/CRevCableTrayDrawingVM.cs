/*
 * Cable tray variant of the electrical curve drawing view model. It reports itself as a cable
 * tray, not a conduit, and starts with the rectangular/oval series flag set. One lazily created
 * instance is shared through the static property.
 */
using Autodesk.Revit.DB;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.RevitAPI.Element;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevCableTrayDrawingVM : CRevElectricalCurveDrawingVM
    {
        public override bool isConduit => false;
        public override bool isCableTray => true;

        protected CRevCableTrayDrawingVM()
        {
            isRectOvalSerieSelected = true;
        }

        private static CRevCableTrayDrawingVM m_instance;

        public static CRevCableTrayDrawingVM instance => m_instance ?? (m_instance = new CRevCableTrayDrawingVM());
    }
}
