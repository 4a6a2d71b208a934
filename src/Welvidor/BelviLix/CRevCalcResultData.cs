/*
 * Holds sizes, product identifiers and native pointers calculated for one detailed element, and
 * writes them back to that element's connectors and parameters. Per-end widths and diameters sit
 * in four slots each, indexed 0 to 3 to match end connector indices. The neighbour-based setters
 * fill a slot by finding the end that connects to a given element, and applySizes reads the slots
 * back by the same index. applyReducerSizes applies the sizes and then recomputes reducer offsets
 * by disconnecting, regenerating, measuring the neighbours and reconnecting.
 * fittingTypeChangeNeeded combines pwp port data with neighbouring curve types to find a
 * replacement fitting type.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Welvidor.BelviLix
{
	/// <summary>
	/// Every write goes through m_revElem, set in the constructor; the shown members never reassign
	/// it.
	/// </summary>
	public class CRevCalcResultData
	{
		private double m_height;

		private double m_diameter;

		private double m_width;

		private string m_newProductId;

		private string m_newProductCode;

		private unsafe global::CMrvDwp* m_dwp;

		/// <summary>
		/// applyReducerSizes gives up when both pointers are null; fittingTypeChangeNeeded reads
		/// ports from pwp, so pwp needs to be set before that call.
		/// </summary>
		private unsafe global::CMrvPwp* m_pwp;

		private Autodesk.Revit.DB.ElementId m_componentNewTypeId;

		private long m_reducerReferenceId;

		protected CRevDetailedElement m_revElem;

		/// <summary>
		/// Slot for end index 1; index 0 uses m_diameter through the diameter property.
		/// </summary>
		private double m_diameter1;

		private double m_diameter2;

		private double m_diameter3;

		private double m_width1;

		private double m_width2;

		private double m_width3;

		public double height
		{
			get
			{
				return m_height;
			}
			set
			{
				m_height = value;
			}
		}

		public double diameter
		{
			get
			{
				return m_diameter;
			}
			set
			{
				m_diameter = value;
			}
		}

		/// <summary>
		/// Read-only here; filled through setDiameterByIndex or setDiameterByNeighbour.
		/// </summary>
		public double diameter1
		{
			get
			{
				return m_diameter1;
			}
		}

		public double diameter2
		{
			get
			{
				return m_diameter2;
			}
		}

		public double diameter3
		{
			get
			{
				return m_diameter3;
			}
		}

		public double width
		{
			get
			{
				return m_width;
			}
			set
			{
				m_width = value;
			}
		}

		/// <summary>
		/// Read-only; in the shown code only setWidthByNeighbour fills the width slots for ends 1
		/// to 3.
		/// </summary>
		public double width1
		{
			get
			{
				return m_width1;
			}
		}

		public double width2
		{
			get
			{
				return m_width2;
			}
		}

		public double width3
		{
			get
			{
				return m_width3;
			}
		}

		public string newProductId
		{
			get
			{
				return m_newProductId;
			}
			set
			{
				m_newProductId = value;
			}
		}

		public string newProductCode
		{
			get
			{
				return m_newProductCode;
			}
			set
			{
				m_newProductCode = value;
			}
		}

		public unsafe global::CMrvDwp* dwp
		{
			get
			{
				return m_dwp;
			}
			set
			{
				m_dwp = value;
			}
		}

		public unsafe global::CMrvPwp* pwp
		{
			get
			{
				return m_pwp;
			}
			set
			{
				m_pwp = value;
			}
		}

		public Autodesk.Revit.DB.ElementId componentNewTypeId
		{
			get
			{
				return m_componentNewTypeId;
			}
			set
			{
				m_componentNewTypeId = value;
			}
		}

		public long reducerReferenceId
		{
			get
			{
				return m_reducerReferenceId;
			}
			set
			{
				m_reducerReferenceId = value;
			}
		}

		/// <summary>
		/// Sizes start at 0, which applySizes treats as "leave unchanged" for per-end widths and
		/// diameters, but not for height.
		/// </summary>
		public unsafe CRevCalcResultData(CRevDetailedElement revElem)
		{
			m_revElem = revElem;
			pwp = null;
			dwp = null;
			componentNewTypeId = null;
		}

		/// <summary>
		/// Writes the stored sizes to the element: per-end widths and radii go to end connectors by
		/// index, and height goes to every main connector. Every path returns true. An element with
		/// more than four end connectors makes widthByIndex or diameterByIndex throw.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool applySizes(CRevElemDimensions dimension)
		{
			// The all setting gives a round element its diameters, and any other its widths and
			// height.
			if (dimension == CRevElemDimensions.widthAndHeight && m_revElem.endConnectors.connectorAt(0)?.isRound() == true)
			{
				dimension = CRevElemDimensions.diameter;
			}
			if (dimension == CRevElemDimensions.widthAndHeight || dimension == CRevElemDimensions.width)
			{
				for (int index = 0; index < m_revElem.endConnectors.size; index++)
				{
					double newWidth = this.widthByIndex(index);
					// A zero slot keeps that connector's current width. For example, width 0.5
					// with width1 0 changes only end 0.
					if (newWidth > 0.0)
					{
						m_revElem.endConnectors.connectorAt(index).connector.Width = newWidth;
					}
				}
			}
			if (dimension == CRevElemDimensions.widthAndHeight || dimension == CRevElemDimensions.height)
			{
				// Height goes to the main connectors, not the end connectors, and is written even
				// when it is 0.
				List<Autodesk.Revit.DB.Connector> list = m_revElem.mainConnectorList();
				foreach (Autodesk.Revit.DB.Connector item in list)
				{
					item.Height = height;
				}
			}
			// Diameter is applied when requested on its own, or by the all setting on a round
			// element.
			if (dimension == CRevElemDimensions.diameter)
			{
				// For these two categories the diameter goes into one element parameter instead of
				// the connectors, and slots 1 to 3 are ignored.
				if (m_revElem.category64 == -2008044 || m_revElem.category64 == -2008050)
				{
					m_revElem.Parameters.setValue<double>((Autodesk.Revit.DB.BuiltInParameter)(-1140225), diameter);
					GC.KeepAlive(this);
					return true;
				}
				for (int i = 0; i < m_revElem.endConnectors.size; i++)
				{
					// Slots hold diameters but connectors take radii. For example, a slot of 0.25
					// becomes a radius of 0.125, and a zero slot leaves the connector unchanged.
					double radius = this.diameterByIndex(i);
					radius /= 2.0;
					if (radius > 0.0)
					{
						m_revElem.endConnectors.connectorAt(i).connector.Radius = radius;
					}
				}
			}
			GC.KeepAlive(this);
			return true;
		}

		/// <summary>
		/// Returns false when neither native pointer is set or partType is not 7. Otherwise it
		/// applies widths and height (or diameters for a round element) and then recomputes the
		/// reducer offsets.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool applyReducerSizes()
		{
			if (dwp == null && pwp == null)
			{
				return false;
			}
			if (m_revElem.partType != 7)
			{
				GC.KeepAlive(this);
				return false;
			}
			if (!this.applySizes(CRevElemDimensions.widthAndHeight))
			{
				return false;
			}
			// The element must be a CRevProductElement here, or the cast throws
			// InvalidCastException.
			CRevProductElement productElement = (CRevProductElement)(object)m_revElem;
			setReducerOffsets(productElement);
			GC.KeepAlive(this);
			return true;
		}

		/// <summary>
		/// Writes one connector's size. False means nothing was written: a null or invalid
		/// connector, a zero dimension, or Revit rejecting the write with
		/// InvalidOperationException. True covers a write and two no-write cases: the size already
		/// matches, or pwp is set and Module1.bdbb returns false for it.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool setConnSize(CRevConnector con, Welvidor.RevitAPI.Common.DimensionData dimension)
		{
			if (con == null)
			{
				return false;
			}
			if (!con.connector.IsValidObject)
			{
				GC.KeepAlive(this);
				return false;
			}
			if (dimension.IsZero)
			{
				GC.KeepAlive(this);
				return false;
			}
			if (pwp != null && !global::Module1.bdbb(pwp))
			{
				GC.KeepAlive(this);
				return true;
			}
			if (con.size.Equals((object)dimension))
			{
				GC.KeepAlive(this);
				return true;
			}
			try
			{
				con.size = dimension;
			}
			catch (Autodesk.Revit.Exceptions.InvalidOperationException)
			{
				return false;
			}
			GC.KeepAlive(this);
			return true;
		}

		/// <summary>
		/// Stores width in the slot of the first end whose neighbour is owned by the element
		/// neighbour; for example, a match at end 2 sets width2. Nothing reaches the connectors
		/// until applySizes runs. A match at index 4 or higher returns true without storing
		/// anything.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool setWidthByNeighbour(Autodesk.Revit.DB.ElementId neighbour, double width)
		{
			if ((object)neighbour == null || neighbour == Autodesk.Revit.DB.ElementId.InvalidElementId)
			{
				GC.KeepAlive(this);
				return false;
			}
			CRevConnector connector = null;
			for (int i = 0; i < m_revElem.endConnectors.size; i++)
			{
				connector = m_revElem.endConnectors.connectorAt(i);
				// An end with no neighbour yields null here, which differs from neighbour, so that
				// end is skipped.
				if (!(connector.neighbour()?.ownerElemId != neighbour))
				{
					switch (i)
					{
					case 0:
						this.width = width;
						break;
					case 1:
						m_width1 = width;
						break;
					case 2:
						m_width2 = width;
						break;
					case 3:
						m_width3 = width;
						break;
					}
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Index 0 reads width, and 1 to 3 read width1 to width3. Any other index throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public double widthByIndex(int index)
		{
			if (index != 0)
			{
				if (index != 1)
				{
					if (index != 2)
					{
						if (index == 3)
						{
							return m_width3;
						}
						throw new ArgumentOutOfRangeException();
					}
					return m_width2;
				}
				return m_width1;
			}
			return width;
		}

		/// <summary>
		/// Same search as setWidthByNeighbour, filling the diameter slots instead.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool setDiameterByNeighbour(Autodesk.Revit.DB.ElementId neighbour, double diameter)
		{
			if ((object)neighbour == null || neighbour == Autodesk.Revit.DB.ElementId.InvalidElementId)
			{
				GC.KeepAlive(this);
				return false;
			}
			CRevConnector connector = null;
			for (int i = 0; i < m_revElem.endConnectors.size; i++)
			{
				connector = m_revElem.endConnectors.connectorAt(i);
				if (!(connector.neighbour()?.ownerElemId != neighbour))
				{
					switch (i)
					{
					case 0:
						this.diameter = diameter;
						break;
					case 1:
						m_diameter1 = diameter;
						break;
					case 2:
						m_diameter2 = diameter;
						break;
					case 3:
						m_diameter3 = diameter;
						break;
					}
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Index 0 goes through the diameter property and 1 to 3 go to their slots. Any other index
		/// throws before storing.
		/// </summary>
		public void setDiameterByIndex(int index, double diameter)
		{
			if (index != 0)
			{
				if (index != 1)
				{
					if (index != 2)
					{
						if (index == 3)
						{
							m_diameter3 = diameter;
							return;
						}
						throw new ArgumentOutOfRangeException();
					}
					m_diameter2 = diameter;
				}
				else
				{
					m_diameter1 = diameter;
				}
			}
			else
			{
				this.diameter = diameter;
			}
		}

		/// <summary>
		/// Same index mapping as widthByIndex, over the diameter slots.
		/// </summary>
		public double diameterByIndex(int index)
		{
			if (index != 0)
			{
				if (index != 1)
				{
					if (index != 2)
					{
						if (index == 3)
						{
							return m_diameter3;
						}
						throw new ArgumentOutOfRangeException();
					}
					return m_diameter2;
				}
				return m_diameter1;
			}
			return diameter;
		}

		/// <summary>
		/// Batch form of the single-element overload. For each reducer it gathers the primary
		/// connector, the end farthest from it, both neighbours and the disconnected pairs, then
		/// regenerates the document once for all reducers before computing offsets. A reducer with
		/// any of the four connectors missing or invalid is skipped before it is disconnected.
		/// </summary>
		public static void setReducerOffsets(Autodesk.Revit.DB.Document doc, System.Collections.Generic.List<CRevDetailedElement> modReducers)
		{
			CRevDetailedElement reducer = null;
			CRevConnector primary = null;
			CRevConnector farthest = null;
			CRevConnector primaryNeighbour = null;
			CRevConnector farthestNeighbour = null;
			CRevConnectorsNeighboursMapping pairs = null;
			Tuple<double, double> offsets = null;
			List<Tuple<CRevConnector, CRevConnector, CRevConnector, CRevConnector, CRevConnectorsNeighboursMapping, CRevDetailedElement>> list = new List<Tuple<CRevConnector, CRevConnector, CRevConnector, CRevConnector, CRevConnectorsNeighboursMapping, CRevDetailedElement>>();
			foreach (CRevDetailedElement modReducer in modReducers)
			{
				reducer = modReducer;
				primary = reducer.primaryConnector(false);
				if (primary == null || !primary.isValid)
				{
					continue;
				}
				farthest = reducer.endConnectors.farthestConnector(primary.connector.Origin);
				if (farthest == null || !farthest.isValid)
				{
					continue;
				}
				primaryNeighbour = primary.neighbour();
				if (primaryNeighbour == null || !primaryNeighbour.isValid)
				{
					continue;
				}
				farthestNeighbour = farthest.neighbour();
				if (farthestNeighbour == null || !farthestNeighbour.isValid)
				{
					continue;
				}
				// Disconnects the reducer and keeps the pairs, so the same links can be restored
				// after its offsets are written.
				pairs = reducer.disconnectPairs();
				list.Add(Tuple.Create(primary, primaryNeighbour, farthest, farthestNeighbour, pairs, reducer));
			}
			// A single regeneration serves all collected reducers; the isValid checks below
			// refresh connector wrappers that no longer hold a live connector.
			doc.Regenerate();
			foreach (Tuple<CRevConnector, CRevConnector, CRevConnector, CRevConnector, CRevConnectorsNeighboursMapping, CRevDetailedElement> item in list)
			{
				primary = item.Item1;
				primaryNeighbour = item.Item2;
				farthest = item.Item3;
				farthestNeighbour = item.Item4;
				pairs = item.Item5;
				reducer = item.Item6;
				if (primaryNeighbour == null || !primaryNeighbour.isValid)
				{
					primaryNeighbour.refresh(reducer.OwnerDocument);
					if (primaryNeighbour == null || !primaryNeighbour.isValid)
					{
						continue;
					}
				}
				if (farthestNeighbour == null || !farthestNeighbour.isValid)
				{
					farthestNeighbour.refresh(reducer.OwnerDocument);
					if (farthestNeighbour == null || !farthestNeighbour.isValid)
					{
						continue;
					}
				}
				if (!primary.isValid)
				{
					primary.refresh(reducer.OwnerDocument);
					if (!primary.isValid)
					{
						continue;
					}
				}
				if (!farthest.isValid)
				{
					farthest.refresh(reducer.OwnerDocument);
					if (!farthest.isValid)
					{
						continue;
					}
				}
				// Each offset is the primary's half size minus the matching distance from
				// offsetsTo. For example, a 1.0 by 0.5 primary with offsets (0.2, 0.1) gives 0.3
				// and 0.15; a round primary of radius 0.25 gives 0.05 and 0.15.
				offsets = primaryNeighbour.offsetsTo(farthestNeighbour);
				double offsetX = 0.0;
				double offsetY = 0.0;
				if (!primary.isRound())
				{
					offsetX = primary.connector.Width / 2.0 - offsets.Item1;
					offsetY = primary.connector.Height / 2.0 - offsets.Item2;
				}
				else
				{
					offsetX = primary.connector.Radius - offsets.Item1;
					offsetY = primary.connector.Radius - offsets.Item2;
				}
				reducer.Parameters.setValue<double>((Autodesk.Revit.DB.BuiltInParameter)(-1114211), offsetX);
				reducer.Parameters.setValue<double>((Autodesk.Revit.DB.BuiltInParameter)(-1114212), offsetY);
				if (pairs != null)
				{
					reducer.connect(pairs, true);
				}
			}
		}

		/// <summary>
		/// Same steps as the list overload for one element, regenerating its owner document
		/// directly. A missing or invalid connector found before the disconnect returns with the
		/// element untouched.
		/// </summary>
		public static void setReducerOffsets(CRevProductElement prElem)
		{
			CRevConnector primary = null;
			CRevConnector farthestConnector = null;
			CRevConnector primaryNeighbour = null;
			CRevConnector farthestNeighbour = null;
			Tuple<double, double> offsets = null;
			CRevConnectorsNeighboursMapping pairs = null;
			primary = prElem.primaryConnector(false);
			if (primary == null || !primary.isValid)
			{
				return;
			}
			farthestConnector = prElem.endConnectors.farthestConnector(primary.connector.Origin);
			if (farthestConnector == null || !farthestConnector.isValid)
			{
				return;
			}
			primaryNeighbour = primary.neighbour();
			if (primaryNeighbour == null || !primaryNeighbour.isValid)
			{
				return;
			}
			farthestNeighbour = farthestConnector.neighbour();
			if (farthestNeighbour == null || !farthestNeighbour.isValid)
			{
				return;
			}
			pairs = prElem.disconnectPairs();
			prElem.OwnerDocument.Regenerate();
			if (primaryNeighbour == null || !primaryNeighbour.isValid)
			{
				primaryNeighbour.refresh(prElem.OwnerDocument);
				if (primaryNeighbour == null || !primaryNeighbour.isValid)
				{
					return;
				}
			}
			if (farthestNeighbour == null || !farthestNeighbour.isValid)
			{
				farthestNeighbour.refresh(prElem.OwnerDocument);
				if (farthestNeighbour == null || !farthestNeighbour.isValid)
				{
					return;
				}
			}
			if (!primary.isValid)
			{
				primary.refresh(prElem.OwnerDocument);
				if (!primary.isValid)
				{
					return;
				}
			}
			if (!farthestConnector.isValid)
			{
				farthestConnector.refresh(prElem.OwnerDocument);
				if (!farthestConnector.isValid)
				{
					return;
				}
			}
			offsets = primaryNeighbour.offsetsTo(farthestNeighbour);
			double offsetX = 0.0;
			double offsetY = 0.0;
			if (!primary.isRound())
			{
				offsetX = primary.connector.Width / 2.0 - offsets.Item1;
				offsetY = primary.connector.Height / 2.0 - offsets.Item2;
			}
			else
			{
				offsetX = primary.connector.Radius - offsets.Item1;
				offsetY = primary.connector.Radius - offsets.Item2;
			}
			prElem.Parameters.setValue<double>((Autodesk.Revit.DB.BuiltInParameter)(-1114211), offsetX);
			prElem.Parameters.setValue<double>((Autodesk.Revit.DB.BuiltInParameter)(-1114212), offsetY);
			if (pairs != null)
			{
				prElem.connect(pairs, true);
			}
		}

		/// <summary>
		/// Returns true with newFitting set when a neighbouring MEP curve type offers a fitting
		/// type for this part type at the size of the first qualifying pwp port. It returns false
		/// for non-fittings, when no port qualifies, or when an offered type equals the element's
		/// current type.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool fittingTypeChangeNeeded(ref Autodesk.Revit.DB.Element newFitting)
		{
			if (!m_revElem.isFitting())
			{
				GC.KeepAlive(this);
				return false;
			}
			// Cleared only past the fitting check, so for a non-fitting the caller's value stays.
			newFitting = null;
			Welvidor.RevitAPI.Common.DimensionData size = null;
			for (int portIndex = 0; portIndex < global::Module1.bcde(pwp); portIndex++)
			{
				global::CMrvPwpConnectionPort* port = global::Module1.bcdi(pwp, portIndex);
				// Ports that are missing or whose Module1.bcdd value is -1 or lower give no size;
				// the first remaining port decides and ends the loop.
				if (port == null || global::Module1.bcdd(port) <= -1)
				{
					continue;
				}
				size = CRevSizeUtils.fromPipeSize(global::Module1.bctb(port));
				break;
			}
			if ((object)size == null)
			{
				GC.KeepAlive(this);
				return false;
			}
			CRevCurveType curveType = null;
			foreach (CRevConnector related in m_revElem.endConnectors)
			{
				CRevConnector neighbourConnector = related.neighbour(CRevNeighbourFlags.onlyMepCurve);
				if ((bool)neighbourConnector)
				{
					// Only neighbours in the same domain as this end are asked for a fitting type.
					if (neighbourConnector.connector.Domain != related.connector.Domain)
					{
						continue;
					}
					CRevCurveElement curveElement = new CRevCurveElement(neighbourConnector.connector.Owner);
					if ((bool)curveElement)
					{
						curveType = curveElement.curveType;
					}
					if (curveType != null)
					{
						newFitting = curveType.activeFittingType((Autodesk.Revit.DB.PartType)m_revElem.partType, size);
						// Any end offering the current type ends the search with false. Otherwise
						// the value left by the last end that queried a type decides the result.
						if (newFitting != null && m_revElem.TypeElement.Id == newFitting.Id)
						{
							GC.KeepAlive(this);
							return false;
						}
					}
				}
			}
			GC.KeepAlive(this);
			return newFitting != null;
		}
	}
}
