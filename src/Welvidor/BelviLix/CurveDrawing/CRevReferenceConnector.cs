/*
 * Groups a connector, the element that owns it and a curve element. The connector and owner can
 * only be read from outside, while the curve can also be set.
 */
namespace Welvidor.BelviLix.CurveDrawing
{
    public class CRevReferenceConnector
    {
        protected CRevConnector m_conn;
        protected CRevElement m_connOwner;
        protected CRevCurveElement m_tempCurve; // Where reference was created on

        public CRevConnector connector => m_conn;
        public CRevElement owner => m_connOwner;
        public CRevCurveElement tempCurve { get => m_tempCurve; set => m_tempCurve = value; }
    }
}
