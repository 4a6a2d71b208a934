/*
 * Abstract base for replacers: each subclass implements replace using the protected element,
 * product and result fields that the getters expose. findOppositeNeighbourConnector takes a
 * two-ended element and a connector touching it from either side, and returns the connector joined
 * to its far end. findOppositeNeighbour wraps that connector's owner as a detailed element.
 * isReducer and isFlange classify elements, wrapping them as detailed elements when needed.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.FindAndReplace.Replacers
{
	internal abstract class CReplacer
	{
		protected CRevProductElement m_elem;
		protected CRevProduct m_product;
		protected CRevOperationResult m_result;
		protected string m_param_magiSystemCode;
		protected string m_param_magiSystemName;
		protected string m_param_magi_installationCode;
		protected string m_param_magi_installationCodeDescription;
		protected string m_param_magi_ov1;
		protected string m_param_magi_ov2;
		protected string m_param_magi_ov3;
		protected string m_param_magi_ov4;
		protected string m_param_magi_RI_group;
		protected string m_param_magi_RI_format;
		protected string m_param_magi_RI_1;
		protected string m_param_magi_RI_2;
		protected string m_param_magi_RI_3;
		protected string m_param_magi_RI_4;
		protected string m_param_magi_objStatus;
		protected string m_param_magi_objStatusDescription;

		public abstract void replace();

		public CRevProductElement element { get { return m_elem; } }

		public CRevProduct product { get { return m_product; } }

		public CRevOperationResult result { get { return m_result; } }

		[return: MarshalAs(UnmanagedType.U1)]
		protected unsafe static bool getGmModel(CRevProduct product, CGmModel* model)
		{
			if (product.gmModel == null)
				return false;

			Module1.bdsx(model, product.gmModel);
			return true;
		}

		protected static CRevDetailedElement findOppositeNeighbour(CRevElement elem, CRevConnector conn)
		{
			Element         theOwner = null;
			CRevConnector   theNeighbour = null;
			CRevDetailedElement     theNeighbourElem = null;

			// A null connector or owner ends the walk with null rather than an exception, though
			// the connector lookup itself throws on bad arguments.
			theNeighbour = findOppositeNeighbourConnector(elem, conn);
			if (theNeighbour == null)
				return null;

			theOwner = theNeighbour.owner;
			if (theOwner == null)
				return null;

			theNeighbourElem = CRevElementFactory.instance.createDetailedElement(theOwner);
			return theNeighbourElem;
		}

		protected static CRevConnector findOppositeNeighbourConnector(CRevElement elem, CRevConnector conn)
		{
			CRevConnector   theGiven = null;
			CRevElement     neigh_elem = null;
			CRevConnector   connFarthest = null;

			if (elem == null)
				throw new System.ArgumentException("elem is null");
			if (conn == null)
				throw new System.ArgumentException("conn is null");

			theGiven = null;
			// conn may belong to elem itself or to the element attached to it; in the second case
			// its neighbour connector is taken as the one on elem.
			if (conn.ownerId64 == elem.Id64)
				theGiven = conn;
			else
			{
				neigh_elem = conn.neighbourElement();
				if (neigh_elem != null && neigh_elem.Id64 == elem.Id64)
					theGiven = conn.neighbour();
			}

			if (theGiven == null)
				throw new System.ArgumentException("conn is invalid");

			// Any count other than two throws, because a single far end exists only for a
			// two-ended element.
			if (elem.endConnectors.size != 2)
				throw new System.ArgumentException("Element has more than two end connectors");

			// The end connector farthest from the given one's origin is the opposite end; the
			// caller gets that end's neighbour, or null if no farthest connector is found.
			connFarthest = elem.endConnectors.farthestConnector(theGiven.connector.Origin);

			return (connFarthest != null ? connFarthest.neighbour() : null);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		protected static bool isReducer(CRevElement elem)
		{
			if (elem == null)
				throw new System.ArgumentException("elem is null");

			// Reuses elem when it is already detailed, otherwise builds a detailed wrapper from
			// its Revit element to read the fitting part type.
			CRevDetailedElement delem = elem as CRevDetailedElement;
			if (delem == null)
				delem = CRevElementFactory.instance.createDetailedElement(elem.element);

			MEPPartType type = (MEPPartType)delem.fittingPartType;
			// Duct, conduit and flex-duct transitions count as reducers; every other part type
			// returns false.
			switch (type)
			{
				case MEPPartType.Transition:
				case MEPPartType.ConduitTransition:
				case MEPPartType.FlexDuctTransition:
					return true;
				default:
					return false;
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		protected static bool isFlange(CRevElement elem)
		{
			if (elem == null)
				throw new System.ArgumentException("elem is null");

			CRevDetailedElement delem = elem as CRevDetailedElement;
			if (delem == null)
				delem = CRevElementFactory.instance.createDetailedElement(elem.element);

			return delem.isFlange();
		}
	}
}
