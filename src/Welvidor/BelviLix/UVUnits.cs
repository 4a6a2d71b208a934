/*
 * Converts u and v values to and from feet with separate scale factors: to feet multiplies, from
 * feet divides, so with ku 0.5 a u of 4 gives 2 ft and back.
 */
namespace Welvidor.BelviLix
{
	internal class UVUnits
	{
		public UVUnits(double ku_, double kv_)
		{
			m_ku = ku_;
			m_kv = kv_;
		}

		public double u_to_ft(double u)
		{
			return u * ku;
		}

		public double v_to_ft(double v)
		{
			return v * kv;
		}

		public double u_from_ft(double u)
		{
			return u / ku;
		}

		public double v_from_ft(double v)
		{
			return v / kv;
		}

		public double ku
		{
			get
			{
				return m_ku;
			}
		}

		public double kv
		{
			get
			{
				return m_kv;
			}
		}

		protected double m_ku;
		protected double m_kv;
	}
}
