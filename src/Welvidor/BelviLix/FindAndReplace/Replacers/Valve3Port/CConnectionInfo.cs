/*
 * Describes one connection in one of two forms: a fixed element with its connector, or a curve
 * element with its connector, old reducer, old flange, a length-change limit and a new reducer
 * length in millimetres. Each constructor fills one form and sets the other form's fields to null
 * or zero. isValid checks only which fields are set together, not the lengths.
 */
using System;
using System.Runtime.InteropServices;

namespace Welvidor.BelviLix.FindAndReplace.Replacers.Valve3Port
{
	internal class CConnectionInfo
	{
		protected CRevCurveElement              m_curve;
		protected CRevElement                   m_fixed;
		protected CRevConnector                 m_conn;
		protected CRevDetailedElement           m_oldReducer;
		protected CRevDetailedElement           m_oldFlange;
		protected double                        m_lengthChangeLimit_mm;
		protected double                        m_newReducerLength_mm;

		public CConnectionInfo(CRevElement @fixed, CRevConnector conn)
		{
			m_curve = null;
			m_fixed = @fixed;
			m_conn = conn;
			m_oldReducer = null;
			m_oldFlange = null;
			m_lengthChangeLimit_mm = 0;
			m_newReducerLength_mm = 0;
		}

		public CConnectionInfo(CRevCurveElement curve, CRevConnector conn, CRevDetailedElement oldReducer,
			CRevDetailedElement oldFlange, double lengthChangeLimit_mm, double newReducerLength_mm)
		{
			m_curve = curve;
			m_fixed = null;
			m_conn = conn;
			m_oldReducer = oldReducer;
			m_oldFlange = oldFlange;
			m_lengthChangeLimit_mm = lengthChangeLimit_mm;
			m_newReducerLength_mm = newReducerLength_mm;
		}

		public CRevCurveElement	curve { get { return m_curve; } }
		public CRevElement		@fixed { get { return m_fixed; } }
		public CRevConnector	conn { get { return m_conn; } }
		public CRevDetailedElement	oldReducer { get { return m_oldReducer; } }
		public CRevDetailedElement	oldFlange { get { return m_oldFlange; } }
		/// <summary>
		/// Yields 0 mm when no old reducer is held, otherwise the reducer's own length_mm.
		/// </summary>
		public double			oldReducerLength_mm
		{
			get
			{
				double retVal;
				if (m_oldReducer != null)
					retVal = m_oldReducer.length_mm;
				else
					retVal = 0;

				double retVal2 = retVal;
				GC.KeepAlive(this);
				return retVal2;
			}
		}
		/// <summary>
		/// The same rule applies to the flange: 0 mm when absent.
		/// </summary>
		public double			oldFlangeLength_mm
		{
			get
			{
				double retVal;
				if (m_oldFlange != null)
					retVal = m_oldFlange.length_mm;
				else
					retVal = 0;

				double retVal2 = retVal;
				GC.KeepAlive(this);
				return retVal2;
			}
		}
		public double			lengthChangeLimit_mm { get { return m_lengthChangeLimit_mm; } }
		public double			newReducerLength_mm { get { return m_newReducerLength_mm; } }

		[return: MarshalAs(UnmanagedType.U1)]
		public bool isValid()
		{
			// A connection may not be both a curve and a fixed element, and whichever is set needs
			// a connector. With neither set the object counts as valid, even if conn is null.
			if (curve != null && @fixed != null)
				return false;

			if (curve != null && conn == null)
				return false;

			if (@fixed != null && conn == null)
				return false;

			return true;
		}
	}
}
