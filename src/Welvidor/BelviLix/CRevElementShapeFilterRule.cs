/*
 * Filter rule that matches connector profile shapes against one target shape. A connector matches
 * when its shape equals the target; by default an oval connector also counts as rectangular. For
 * elements, piping-domain end connectors are left out. With matchExactly, every remaining end
 * connector must match; otherwise one match is enough. An element without end connectors never
 * matches.
 */
using System;
using System.Collections;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
	public class CRevElementShapeFilterRule : CRevElementFilterRuleBase
	{
		/// <summary>
		/// Set to true by the constructor.
		/// </summary>
		private bool m_handleOvalAsRectangular;
        private ConnectorProfileType m_shape;

        public CRevElementShapeFilterRule(ConnectorProfileType shape)
		{
            m_shape = shape;
            handleOvalAsRectangular = true;
		}

        public bool handleOvalAsRectangular
        {
            get { return m_handleOvalAsRectangular; }
            set { m_handleOvalAsRectangular = value; }
        }

        protected override bool checkConnectorMatch(CRevConnector con)
		{
			const bool fYes = true;

            if (null == con)
			{
				return false;			
			}
			
            // With the flag on, the shape is read from the connector's size data; with it off,
            // from the connector's shape property.
            Welvidor.RevitAPI.Common.DimensionData dim = con.size;

            if (handleOvalAsRectangular == fYes)
			{
                // Example: with target Rectangular, an Oval connector gives true. With target
                // Oval, a Rectangular connector gives false, so the widening runs one way only.
                bool isOval = (dim.Shape == ConnectorProfileType.Oval && m_shape == ConnectorProfileType.Rectangular)
                            ? true : false;
                return (dim.Shape == m_shape || isOval);
			}
			else
			{
                return (con.shape == m_shape) ? true : false;
			}
		}

		protected override bool checkElementMatch(CRevElement revElem)
		{
			IEnumerator anyIter;
			IEnumerator exactIter = null;
			IDisposable disposable;

			anyIter = null;
			CRevConnector con = null;

			if (revElem.endConnectors.size == 0)
			{
				GC.KeepAlive(this);
				return false;
			}
			// The result starts true and each connector's result is ANDed in. So an element whose
			// end connectors are all piping passes here, while the any-match path below rejects
			// it.
			if (matchExactly == true)
			{
				bool fMatch = true;
                exactIter = revElem.endConnectors.connectorsExcludingDomain(Domain.DomainPiping).GetEnumerator();
				try
				{
					while (exactIter.MoveNext())
					{
						con = (CRevConnector)exactIter.Current;
						fMatch &= checkConnectorMatch(con);
					}
				}
				finally
				{
					// Disposes the enumerator if it supports IDisposable, as a foreach loop would.
					if ((disposable = exactIter as IDisposable) != null)
					{
						disposable.Dispose();
					}
				}
				GC.KeepAlive(this);
				return fMatch;
			}
			anyIter = revElem.endConnectors.connectorsExcludingDomain(Domain.DomainPiping).GetEnumerator();
			try
			{
				while (anyIter.MoveNext())
				{
					con = (CRevConnector)anyIter.Current;
					if (checkConnectorMatch(con) == true)
					{
						GC.KeepAlive(this);
						return true;
					}
				}
			}
			finally
			{
				if ((disposable = anyIter as IDisposable) != null)
				{
					disposable.Dispose();
				}
			}
			GC.KeepAlive(this);
			return false;
		}
	}
}
