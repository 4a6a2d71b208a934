/*
 * Collects the inputs for creating a flexible curve: device connectors, a curve type, a length and
 * a stop connector.
 */
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
	public class CRevFlexCurveCreationData
	{
		private List<CRevConnector> m_deviceConnectors;

		private CRevCurveType m_flexCurveType;

		private double m_flexDuctLength;

		private CRevConnector m_stopConnector;

		public List<CRevConnector> deviceConnectors
		{
			get
			{
				List<CRevConnector> list = m_deviceConnectors;
				return list;
			}
			set
			{
				m_deviceConnectors = value;
			}
		}

		public CRevCurveType flexCurveType
		{
			get
			{
				CRevCurveType cRevCurveType = m_flexCurveType;
				return cRevCurveType;
			}
			set
			{
				m_flexCurveType = value;
			}
		}

		public double flexDuctLength
		{
			get
			{
				double num = m_flexDuctLength;
				return num;
			}
			set
			{
				m_flexDuctLength = value;
			}
		}

		public CRevConnector stopConnector
		{
			get
			{
				CRevConnector cRevConnector = m_stopConnector;
				return cRevConnector;
			}
			set
			{
				m_stopConnector = value;
			}
		}

		public CRevFlexCurveCreationData()
		{
			// Starting with an empty list lets addConnectors append at once. addConnectors extends
			// whatever list the property holds now, so a list assigned by a caller is changed in
			// place.
			deviceConnectors = new List<CRevConnector>();
		}

		public void addConnectors(List<CRevConnector> conns)
		{
			deviceConnectors.AddRange(conns);
			GC.KeepAlive(this);
		}
	}
}
