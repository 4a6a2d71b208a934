/*
 * Filter rule driven by caller-supplied predicates on the Revit Element and Connector; a missing
 * predicate lets its kind through. When matchExactly is set, the two checks feed each other. A
 * connector must also pass the element check on its owner, and an element must also have every
 * connector in its connector set pass the connector predicate.
 */
using System;
using System.Collections;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
	public class CRevPredicateRule : CRevElementFilterRuleBase
	{
		private Predicate<Element> m_elemPredicate;
		private Predicate<Connector> m_conPredicate;

		public CRevPredicateRule(Predicate<Element> pe, Predicate<Connector> pc)
		{
			m_elemPredicate = pe;
			m_conPredicate = pc;
		}

		public CRevPredicateRule(Predicate<Connector> p)
		{
			m_conPredicate = p;
		}

		public CRevPredicateRule(Predicate<Element> p)
		{
			m_elemPredicate = p;
		}


		protected override bool checkConnectorMatch(CRevConnector con)
		{
			bool fAllow;
			
			if (m_conPredicate == null)
			{
				GC.KeepAlive(this);
				return true;
			}
			// The predicate receives the raw Revit connector, not the wrapper.
			fAllow = m_conPredicate(con.connector);
			if (fAllow == true && matchExactly == true)
			{
				// Runs only when the connector passed. The element check applies the connector
				// predicate directly rather than calling this method, so it does not recurse back
				// here.
				fAllow = checkElementMatch(new CRevElement(con.owner));
			}
			GC.KeepAlive(this);
			return fAllow;
		}

		protected override bool checkElementMatch(CRevElement revElem)
		{
			IEnumerator connectorIter = null;
			bool fAllow;
			IDisposable disposable;

			if (m_elemPredicate == null)
			{
				GC.KeepAlive(this);
				return true;
			}
			fAllow = m_elemPredicate(revElem.ApiElement);
			if (fAllow == true && matchExactly == true)
			{
				// Stops at the first connector the predicate rejects; with no connector predicate,
				// the loop leaves the result unchanged.
				connectorIter = revElem.connectorSet().GetEnumerator();
				try
				{
					while (connectorIter.MoveNext())
					{
						CRevConnector con = (CRevConnector)connectorIter.Current;
						if (m_conPredicate != null && m_conPredicate(con.connector) == false)
						{
							fAllow = false;
							break;
						}
					}
				}
				finally
				{
					if ((disposable = connectorIter as IDisposable) != null)
					{
						disposable.Dispose();
					}
				}
			}
			GC.KeepAlive(this);
			return fAllow;
		}
	}
}
