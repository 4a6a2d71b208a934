/*
 * Bundles two XYZ points named bottom and top, a Revit Level and a list of XYZ split points into
 * one mutable record. The constructor stores the points and level as passed, null included, and
 * gives each instance its own empty split list, so callers can add to splitPoints at once;
 * assigning the property replaces that list.
 */
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
	public class CRevCurveData
	{
		public CRevCurveData(Autodesk.Revit.DB.XYZ bottom, Autodesk.Revit.DB.XYZ top, Autodesk.Revit.DB.Level level)
		{
			this.bottomPoint = bottom;
			this.topPoint = top;
			this.curveLevel = level;
			this.splitPoints = new List<Autodesk.Revit.DB.XYZ>();
		}

		public Autodesk.Revit.DB.XYZ bottomPoint
		{
			get
			{
				return this.m_bottomPoint;
			}
			set
			{
				this.m_bottomPoint = value;
			}
		}

		public Autodesk.Revit.DB.XYZ topPoint
		{
			get
			{
				return this.m_topPoint;
			}
			set
			{
				this.m_topPoint = value;
			}
		}

		public Autodesk.Revit.DB.Level curveLevel
		{
			get
			{
				return this.m_curveLevel;
			}
			set
			{
				this.m_curveLevel = value;
			}
		}

        public List<Autodesk.Revit.DB.XYZ> splitPoints
		{
			get
			{
				return this.m_splitPoints;
			}
			set
			{
				this.m_splitPoints = value;
			}
		}

		private Autodesk.Revit.DB.XYZ m_bottomPoint;
		private Autodesk.Revit.DB.XYZ m_topPoint;
		private Autodesk.Revit.DB.Level m_curveLevel;
        private List<Autodesk.Revit.DB.XYZ> m_splitPoints;
	}
}
