/*
 * Pairs a voltage with a pole count, both set in the constructor and exposed through getters only.
 */
namespace Welvidor.BelviLix.FindAndReplace.Replacers.Assemblies
{
	internal class CEleData
	{
		protected double m_voltage;
		protected int m_numOfPoles;

		public CEleData(double volt, int numPoles)
		{
			m_voltage = volt;
			m_numOfPoles = numPoles;
		}
		public double voltage { get { return m_voltage; } }
		public int numOfPoles { get { return m_numOfPoles; } }
	}
}
