/*
 * Holds a duct and a taps element side by side as settable properties; neither is checked, and
 * both start null.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;

namespace Welvidor.BelviLix
{
    class CRevTapsDuctItem
    {
        private Duct m_duct;
        private Element m_taps;

        public Duct duct
        {
            set { m_duct = value; }
            get { return m_duct; }
        }

        public Element taps
        {
            set { m_taps = value; }
            get { return m_taps; }
        }
    }
}
