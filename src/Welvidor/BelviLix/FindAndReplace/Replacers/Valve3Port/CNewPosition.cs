/*
 * Pairs a target CPosition with a list of curve length changes in millimetres, keyed by connector.
 * The constructor starts with no position and an empty list, so isValid fails until a position is
 * set. It also fails on a null list or on any entry whose connector is null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Welvidor.BelviLix.FindAndReplace.Replacers.Valve3Port
{
	internal class CNewPosition
	{
		protected CPosition                             m_position;
		protected List<KeyValuePair<CRevConnector, double>>    m_curveLengthChange_mm;

		public CNewPosition()
		{
			m_position = null;
			m_curveLengthChange_mm = new List<KeyValuePair<CRevConnector, double>>();
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool isValid()
		{
			if (m_position == null)
				return false;

			if (m_curveLengthChange_mm == null)
				return false;

			foreach (KeyValuePair<CRevConnector, double> p in m_curveLengthChange_mm)
				if (p.Key == null)
				{
					GC.KeepAlive(this);
					return false;
				}

			return true;
		}

		public CPosition position { get { return m_position; } set { m_position = value; } }
		public List<KeyValuePair<CRevConnector, double>> curveLengthChange { get { return m_curveLengthChange_mm; } set { m_curveLengthChange_mm = value; } }
	}
}
