using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;

using Welvidor;
using Welvidor.RevitCommonUtils;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI;

using Welvidor.BelviLix;

using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.Common.Element;

namespace Welvidor.BelviLix
{
	/// <summary>
	/// Represents CRevUpdateSupplyCableLengths
	/// </summary>
	public class CRevUpdateSupplyCableLengths : IDisposable
	{
		#region Private fields
		private UIDocument					m_uiDocument;
		private Document					m_document;

		private CRevOperationResult			m_operationResult;

		private string						m_headerText;
		
		/// <summary>
		/// Circuit and wire ids are kept as long values, not ElementId, so they can be listed and
		/// compared without a document.
		/// </summary>
		private List<long>					m_circuitIdsWithCablePacketConnection;
		private List<long>					m_circuitIdsWithoutCablePacketConnection;

		/// <summary>
		/// Backs the properties named for forced supply cables that conflict with a cable-bundle
		/// connection.
		/// </summary>
		private List<long>					m_wireIdsForForcedSupplyCableToBeCleared;
		private List<long>					m_circuitIdsForForcedSupplyCableToBeCleared;
		private List<long>					m_wireIdsWithForcedSupplyCable;
		private List<long>					m_wireIdsWithMultipleForcedSupplyWiresinCircuits;
		private List<long>					m_circuitIdsWithMultipleForcedSupplyWires;
		
		/// <summary>
		/// Wires forced to be supply wires while their wire route is not accepted, with their
		/// circuits in the next list.
		/// </summary>
		private List<long>					m_wireIdsManuallyForcedToSupplyWireAndWireRouteUnaccepted;
		private List<long>					m_circuitIdsWiresManuallyForcedToSupplyWireAndWireRouteUnaccepted;

		private List<long>					m_wireIdsCleared;
		#endregion

		#region Public properties
		/// <summary>
		/// Gets collection of circuit ids
		/// </summary>
		public List<long> circuitIdsWithCablePacketConnection
		{
			get { return m_circuitIdsWithCablePacketConnection; }
		}

		/// <summary>
		/// Gets collection of circuit ids
		/// </summary>
		public List<long> circuitIdsWithoutCablePacketConnection
		{
			get { return m_circuitIdsWithoutCablePacketConnection; }
		}

		/// <summary>
		/// Gets collection of wire ids
		/// </summary>
		public List<long> wireIdsForForcedSupplyCableConflictingWithCablePacketConnection
		{
			get { return m_wireIdsForForcedSupplyCableToBeCleared; }
		}

		/// <summary>
		/// Gets collection of circuit ids
		/// </summary>
		public List<long> circuitIdsForForcedSupplyCableConflictingWithCablePacketConnection
		{
			get { return m_circuitIdsForForcedSupplyCableToBeCleared; }
		}

		/// <summary>
		/// Gets collection of wire ids
		/// </summary>
		public List<long> wireIdsWithForcedSupplyCable
		{
			get { return m_wireIdsWithForcedSupplyCable; }
		}

		/// <summary>
		/// Gets collection of wire ids
		/// </summary>
		public List<long> wireIdsWithMultipleForcedSupplyWiresinCircuits
		{
			get { return m_wireIdsWithMultipleForcedSupplyWiresinCircuits; }
		}

		/// <summary>
		/// Gets collection of circuit ids
		/// </summary>
		public List<long> circuitIdsWithMultipleForcedSupplyCables
		{
			get { return m_circuitIdsWithMultipleForcedSupplyWires; }
		}

		/// <summary>
		/// Gets collection of wire ids
		/// </summary>
		public List<long> wireIdsManuallyForcedToSupplyWireAndWireRouteUnaccepted
		{
			get { return m_wireIdsManuallyForcedToSupplyWireAndWireRouteUnaccepted; }
		}

		/// <summary>
		/// Gets collection of circuit ids
		/// </summary>
		public List<long> circuitIdsWiresManuallyForcedToSupplyWireAndWireRouteUnaccepted
		{
			get { return m_circuitIdsWiresManuallyForcedToSupplyWireAndWireRouteUnaccepted; }
		}

		/// <summary>
		/// Gets collection of wire ids
		/// </summary>
		public List<long> wireIdsCleared
		{
			get { return m_wireIdsCleared; }
		}

		/// <summary>
		/// Gets operation result
		/// This property should be called after executing method:updateSupplyCableLengths
		/// </summary>
		public CRevOperationResult operationResult
		{
			// Valid only after the update has run; before that it may be null.
			get { return m_operationResult; }
		}
		#endregion

		#region Dispose related methods
		private void releaseResources()
		{
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				releaseResources();
			}
		}

		/// <summary>
		/// Implements <see cref="IDisposable"></see> interface.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
		#endregion
	}
}
