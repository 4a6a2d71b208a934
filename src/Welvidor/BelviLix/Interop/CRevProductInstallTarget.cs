/*
 * Holds the result of picking an installation target in the Revit UI. pickTarget binds a new
 * instance to the UIDocument, runs promptForTarget with the element filter, smart-pick flag and
 * prompt text, and returns the instance. The read-only properties then expose the picked element,
 * point, projected point and reference kept in the private fields. useNearestConnector starts
 * false and is the only property with a setter.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Interfaces;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix.Interop
{
    public partial class CRevProductInstallTarget
    {
        private bool m_useNearestConnector;
        private CRevDetailedElement m_targetElement;
        private XYZ m_targetPt;
        private XYZ m_projectedPt;
        private Reference m_targetReference;
        private UIDocument m_uiDocument;

        public static CRevProductInstallTarget pickTarget(
          UIDocument uidoc,
          CRevElementFilter ef,
          bool smartPick,
          string promptTxt)
        {
            CRevProductInstallTarget revProductInstallTarget = new CRevProductInstallTarget(uidoc);
            revProductInstallTarget.promptForTarget(ef, smartPick, promptTxt);
            return revProductInstallTarget;
        }

        /// <summary>
        /// Returns null when the picked element is not a CRevCurveElement, because the as cast
        /// yields null instead of throwing.
        /// </summary>
        public CRevCurveElement targetCurve => m_targetElement as CRevCurveElement;

        public CRevDetailedElement targetElement => m_targetElement;

        public XYZ targetPoint => m_targetPt;

        public XYZ projectedPoint => m_projectedPt;

        public bool useNearestConnector
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return m_useNearestConnector;
            }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            set
            {
                m_useNearestConnector = value;
            }
        }

        public Reference targetReference => m_targetReference;

        /// <summary>
        /// The constructor is private, so code outside the class gets instances through pickTarget,
        /// which runs the prompt before handing the object out.
        /// </summary>
        private CRevProductInstallTarget(UIDocument uidoc)
        {
            m_uiDocument = uidoc;
            useNearestConnector = false;
        }
    }
}
