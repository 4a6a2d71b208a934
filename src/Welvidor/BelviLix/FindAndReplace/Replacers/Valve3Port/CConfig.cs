/*
 * Holds a configuration's geometry in millimetres: a center plus, for each of three connectors, a
 * position, a location, a length and a size. isValid requires the center and every list to be
 * present, exactly three positions, each of them valid, and the same count of non-null locations,
 * non-negative lengths and non-null sizes. The getters hand out the lists themselves, not copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Common;

namespace Welvidor.BelviLix.FindAndReplace.Replacers.Valve3Port
{
	internal class CConfig
	{
		protected XYZ                       m_center_mm;
		protected List<CPosition>           m_connsPos_mm;
		protected List<XYZ>                 m_connsLoc_mm;
		protected List<double>              m_lengths_mm;
		protected List<DimensionData>       m_sizes_mm;

		public XYZ center_mm { get { return m_center_mm; } }
		public List<CPosition> connectors_mm { get { return m_connsPos_mm; } }
		public List<XYZ> connectorLocations_mm { get { return m_connsLoc_mm; } }
		public List<double> lengths_mm { get { return m_lengths_mm; } }
		public List<DimensionData> sizes_mm { get { return m_sizes_mm; } }

		[return: MarshalAs(UnmanagedType.U1)]
		public bool isValid()
		{
			if (m_center_mm == null)
				return false;

			if (m_connsPos_mm == null)
				return false;

			// The position count sets the expected size; the other three lists are checked against
			// it rather than against the literal 3.
			if (m_connsPos_mm.Count != 3)
			{
				GC.KeepAlive(this);
				return false;
			}

			foreach (CPosition p in m_connsPos_mm)
				if (p == null || !p.isValid())
				{
					GC.KeepAlive(this);
					return false;
				}

			if (m_connsLoc_mm == null)
				return false;

			if (m_connsLoc_mm.Count != m_connsPos_mm.Count)
			{
				GC.KeepAlive(this);
				return false;
			}

			foreach (XYZ l in m_connsLoc_mm)
				if (l == null)
				{
					GC.KeepAlive(this);
					return false;
				}

			if (m_lengths_mm == null)
				return false;

			if (m_lengths_mm.Count != m_connsPos_mm.Count)
			{
				GC.KeepAlive(this);
				return false;
			}

			// Zero lengths pass; only negative values fail.
			foreach (double d in m_lengths_mm)
				if (d < 0)
				{
					GC.KeepAlive(this);
					return false;
				}

			if (m_sizes_mm == null)
				return false;

			if (m_sizes_mm.Count != m_connsPos_mm.Count)
			{
				GC.KeepAlive(this);
				return false;
			}

			foreach (DimensionData d in m_sizes_mm)
				if (d == null)
				{
					GC.KeepAlive(this);
					return false;
				}

			return true;
		}
	}
}
