/*
 * Abstract base for connection adjusters that set connector positions for a pair of connectors. It
 * stores one switch, set at construction and changeable later, that tells subclasses whether a
 * curve may be moved.
 */
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;


namespace Welvidor.BelviLix
{
	public abstract class CRevAdjustConnectorLocation : IRevConnectionAdjuster
	{
		private bool m_allowCurveMoving;

		public CRevAdjustConnectorLocation(bool allowToMoveCurve)
		{
			allowCurveMoving = allowToMoveCurve;
		}


		public bool allowCurveMoving
		{
			get
			{
				return m_allowCurveMoving;
			}
			set
			{
				m_allowCurveMoving = value;
			}
		}


		public abstract void adjustPosition(CRevConnector con1, CRevConnector con2);
	}
}
