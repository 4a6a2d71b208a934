/*
 * Holds split settings with fixed defaults: selected objects, no level names, all disciplines,
 * Insert for both splitMode and splitModeRect, no standard-length adjustment, zero tap tolerance
 * and constant length, and a 3 mm end tolerance. Every property is a plain read-write pair except
 * end_tolerance_mm.
 */
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
	public class CRevSplitOptions
	{
		public CRevSplitOptions()
		{
			this.range = CRevSplitRange.SelectObjects;
			// A fresh list per instance, so adding level names never affects another options
			// object.
			this.levelNames = new List<string>();
			this.disciplineId = mrvDiscipline.disciplineId.ALL;
            this.splitMode = CRevSplitMode.Insert;
			this.splitModeRect = CRevSplitMode.Insert;
			this.adjustLastToStandardLength = false;
			this.tap_tolerance_mm = 0;
			this.m_end_tolerance_mm = 3;
			this.constant_length_mm = 0;
		}

		public CRevSplitRange range
		{
			get
			{
				return m_range;
			}
			set
			{
				this.m_range = value;
			}
		}

		public List<string> levelNames
		{
			get
			{
				return m_levelNames;
			}
			set
			{
				this.m_levelNames = value;
			}
		}

        public mrvDiscipline.disciplineId disciplineId
		{
			get
			{
                return m_disciplineId;
			}
			set
			{
                m_disciplineId = value;
			}
		}

        public CRevSplitMode splitMode
		{
			get
			{
				return m_splitMode;
			}
			set
			{
				m_splitMode = value;
			}
		}

		public CRevSplitMode splitModeRect
		{
			get
			{
				return m_splitModeRect;
			}
			set
			{
				m_splitModeRect = value;
			}
		}

		public bool adjustLastToStandardLength
		{
			get
			{
				return m_adjustLastToStandardLength;
			}
			set
			{
				m_adjustLastToStandardLength = value;
			}
		}

		public double tap_tolerance_mm
		{
			get
			{
				return m_tap_tolerance_mm;
			}
			set
			{
				m_tap_tolerance_mm = value;
			}
		}

		public double end_tolerance_mm
		{
			// Reads are clamped to at least 3 mm while the stored value is kept: setting 1.5 reads
			// back 3, setting 5 reads back 5.
			get
			{
				if (this.m_end_tolerance_mm < 3)
				{
					return 3;
				}
				return this.m_end_tolerance_mm;
			}
			set
			{
				this.m_end_tolerance_mm = value;
			}
		}

		public double constant_length_mm
		{
			get
			{
				return m_constant_length_mm;
			}
			set
			{
				m_constant_length_mm = value;
			}
		}

		private CRevSplitRange m_range;
		private List<string> m_levelNames;
		private mrvDiscipline.disciplineId m_disciplineId;
		private CRevSplitMode m_splitMode;
		private CRevSplitMode m_splitModeRect;
		private bool m_adjustLastToStandardLength;
		private double m_tap_tolerance_mm;
		private double m_end_tolerance_mm;
		private double m_constant_length_mm;
	}
}
