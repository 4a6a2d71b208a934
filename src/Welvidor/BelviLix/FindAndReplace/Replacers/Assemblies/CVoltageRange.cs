/*
 * Holds a voltage window built either from a nominal value plus or minus a percentage or from
 * explicit bounds.
 */
using System.Runtime.InteropServices;

namespace Welvidor.BelviLix.FindAndReplace.Replacers.Assemblies
{
	internal class CVoltageRange
	{
		protected double m_min;
		protected double m_max;
		protected bool   m_percentage;

		public CVoltageRange(double value, int percentage)
		{
			// For example, 230 at 10 percent gives min 207 and max 253.
			double value_ = (double)percentage / 100.0;
			m_min = value - (value * value_);
			m_max = value + (value * value_);
			m_percentage = true;
		}

		public CVoltageRange(double vmin, double vmax)
		{
			m_min = vmin;
			m_max = vmax;
			m_percentage = false;
		}

		public bool isValid
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				// min may exceed max by up to 0.001 and still count as valid.
				if (m_min - m_max > 0.001)
					return false;

				return true;
			}
		}
		public double min { get { return m_min; } set { m_min = value; } }
		public double max { get { return m_max; } set { m_max = value; } }
		public bool percentage
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return m_percentage; }
		}
	}
}
