/*
 * Models a connection node product that holds a volume flow in l/s and a pressure in Pa.
 * fetchCalculationData reads both from a placed element's shared parameters and uses 0 for any
 * value that cannot be read.
 */
using Autodesk.Revit.DB;
using Welvidor;
using Welvidor.RevitCommonUtils;
using Welvidor.BelviLix;
using System;

namespace Welvidor.BelviLix
{
	public class CRevConnectionNode : CRevProduct
	{
		// Volume flow [-]
		protected double m_flow;

		// Pressure [-]
		protected double m_pressure;

		public CRevConnectionNode()
		{
			bool _dis_0 = false;
			try
			{
				m_flow = 0;
				m_pressure = 0;

				_dis_0 = true;
			}
			finally
			{
				if (!_dis_0)
					base.Dispose(true);
			}
		}

		// Gets product's information from the instance Element
		public override void fetchCalculationData(CRevProductElement productElement)
		{
			base.fetchCalculationData(productElement);

			// An InvalidOperationException from either read is swallowed, so the values assigned
			// before it stay in place, for example a flow already read when the pressure read
			// throws.
			try
			{
				double fl1;
				double pre1;

				// Volume flow
				fl1 = 0;
				if (productElement.Parameters.tryGetValue2(CSharedParamId.ID2010_ProductFlow, out fl1, UnitTypeId.LitersPerSecond) == false)
					fl1 = 0;
				flow = fl1;

				// Pressure
				pre1 = 0;
				if (productElement.Parameters.tryGetValue2(CSharedParamId.ID2259_ProductPressure, out pre1, UnitTypeId.Pascals) == false)
					pre1 = 0;
				pressure = pre1;
			}
			catch (InvalidOperationException)
			{
			}
		}

		// Volume flow [l/s]
		public double flow
		{
			get { return m_flow; }
			set { m_flow = value; }
		}

		// Pressure
		public double pressure
		{
			get { return m_pressure; }
			set { m_pressure = value; }
		}
	}
}
