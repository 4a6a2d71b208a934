/*
 * Wraps one Revit electrical system as a project circuit. The constructor copies the panel and
 * identity data, loads the circuit's parameters into inherited fields, and wraps each member
 * element. It then picks which member carries the supply cable and which carries a cable-packet
 * connection. readParameters and saveParameters move the same set of values between the system's
 * built-in and shared parameters and the in-memory fields, so values read, changed in memory and
 * saved go back to the same parameters. The three private finders scan the wrapped elements in
 * order and keep the first match, so they need the element list built first.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;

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
	/// Represents CRevProjectCircuit
	/// </summary>
	public class CRevProjectCircuit : CRevCircuit, IDisposable
	{
		#region Private fields
		/// <summary>
		/// Backing store for electricalSystem; every parameter read and write, the permission check
		/// and circuitId go through it.
		/// </summary>
		private ElectricalSystem m_electricalSystem;
		#endregion

		#region Private fields
		/// <summary>
		/// Wrappers for the system's elements, in the order the system enumerates them; each finder
		/// returns the first match in this order.
		/// </summary>
		private List<CRevElement> m_elements;
		/// <summary>
		/// Supply-cable element chosen in the constructor: the cable-packet-based match if there is
		/// one, else the forced match, else null.
		/// </summary>
		private Element m_elementWithSupplyCable;
		private Element m_elementWithCablePacketConnection;
		/// <summary>
		/// Result of the cable-packet-based supply cable search; null when no element qualifies.
		/// </summary>
		private Element m_elementWithCablePacketConnectionBasedSupplyCable;
		/// <summary>
		/// Result of the forced supply cable search; null when no element qualifies.
		/// </summary>
		private Element m_elementWithForcedSupplyCable;
		#endregion

		#region Constructor & Destructor & Dispose
		/// <summary>
		/// Represents CRevProjectCircuit
		/// </summary>
		/// <param name="elecSystem"></param>
		public CRevProjectCircuit(ElectricalSystem elecSystem)
		{
			// The enumerator is walked by hand instead of with foreach, so the finally block below
			// disposes it when it supports IDisposable, as foreach would.
			IEnumerator eEnu = null;
			CRevElement m_element;
			Element element = null;

			m_element = null;

			// Fails before any field is set, because every later step dereferences the system.
			if (elecSystem == null)
			{
				throw new ArgumentNullException("elecSystem");
			}

			this.isProjectCircuit = true;
			this.electricalSystem = elecSystem;

			// A circuit with no panel gets a null panel and an empty panel name rather than
			// leaving them unset.
			if (elecSystem.BaseEquipment != null)
			{
				this.panel = elecSystem.BaseEquipment;
				this.panelName = elecSystem.BaseEquipment.Name;
			}
			else
			{
				this.panel = null;
				this.panelName = "";
			}

			this.linkedCircuit = null;
			// Revit's own circuit number goes to circuitOrderNo. number starts empty and is
			// replaced only if the shared CircuitNumber parameter can be read.
			this.circuitOrderNo = elecSystem.CircuitNumber;
			this.number = "";
			this.m_document = elecSystem.Document;
			this.isPreselected = false;
			this.isFeeder = false;

			// Must come after electricalSystem is assigned, because readParameters reads every
			// value through it.
			this.readParameters();

			// The element list has to be complete before the finders below run, since they scan
			// only this list.
			m_elements = new List<CRevElement>();
			if (this.electricalSystem != null)
			{
				eEnu = this.electricalSystem.Elements.GetEnumerator();

				try
				{
					while (eEnu.MoveNext())
					{
						element = (Element)eEnu.Current;
						m_element = new CRevElement(element);
						m_elements.Add(m_element);
					}
				}
				finally
				{
					IDisposable disposableEnu = eEnu as IDisposable;
					if (disposableEnu != null)
					{
						disposableEnu.Dispose();
					}
				}
			}

			// The two searches run independently, and the packet-based match takes priority.
			// Example: if element B has a packet-based supply cable and element C a forced one,
			// elementWithSupplyCable is B. With no packet-based match it is C, and with neither it
			// stays null.
			this.setElementWithCablePacketConnectionBasedSupplyCable();
			this.setElementWithForcedSupplyCable();

			if (m_elementWithCablePacketConnectionBasedSupplyCable == null)
			{
				m_elementWithSupplyCable = m_elementWithForcedSupplyCable;
			}
			else
			{
				m_elementWithSupplyCable = m_elementWithCablePacketConnectionBasedSupplyCable;
			}

			// Runs last and does not affect the supply-cable choice; it only needs the element
			// list.
			this.setElementWithCablePacketConnection();
		}
		#endregion

		#region Public properties
		/// <summary>
		/// Gets or sets
		/// </summary>
		public ElectricalSystem electricalSystem
		{
			get { return m_electricalSystem; }
			set	{ m_electricalSystem = value; }
		}

		/// <summary>
		/// Gets
		/// </summary>
		public List<CRevElement> elements
		{
			get { return m_elements; }
		}

		/// <summary>
		/// Gets
		/// </summary>
		public Element elementWithSupplyCable
		{
			get { return m_elementWithSupplyCable; }
		}

		/// <summary>
		/// Gets
		/// </summary>
		public Element elementWithCablePacketConnection
		{
			get { return m_elementWithCablePacketConnection; }
		}
		#endregion

		#region Public overrided properties
		/// <summary>
		/// Gets
		/// </summary>
		public override bool PermissionToEdit
		{
			// Evaluated on every read using the electrical system's id; the answer is not cached.
			get { return ElementBase.PermissionToEditElement(m_document, electricalSystem.Id); }
		}

		/// <summary>
		/// Gets 
		/// </summary>
		public override string circuitId
		{
			// Uses the system's UniqueId string, which, unlike an ElementId, stays the same across
			// sessions.
			get { return electricalSystem.UniqueId; }
		}
		#endregion

		#region Public overrided methods
		/// <summary>
		/// Reads all parameters from circuit to memory
		/// </summary>
		public override void readParameters()
		{
			CElementParameters eleParas = null;

			string tempStr = null;
			int tempInt = 0;
			double tempDou = 0.0;

			// A missing wire type reads as an empty string, which saveParameters treats as a
			// request to clear the wire type.
			if (electricalSystem.WireType != null)
			{
				wireType = electricalSystem.WireType.Name;
			}
			else
			{
				wireType = "";
			}

			// Each value below is copied only when tryGetValue succeeds, so a missing or
			// unreadable parameter leaves the field at its previous value instead of resetting it.
			// Reusing tempStr and tempInt between reads is harmless, because they are used only
			// after a successful read.
			eleParas = new CElementParameters(electricalSystem);

			using (eleParas)
			{
				// Code
				if (eleParas.tryGetValue<string>(CSharedParamId.InstallationCode, ref tempStr))
				{
					this.installationCode = tempStr;
				}

				// Code description
				if (eleParas.tryGetValue<string>(CSharedParamId.InstallationCodeDescription, ref tempStr))
				{
					this.installationCodeDescription = tempStr;
				}

				// NumberOfTrays
				if (eleParas.tryGetValue<int>(CSharedParamId.NumberOfTrays, ref tempInt))
				{
					this.numberOfTrays = tempInt;
				}

				// NumberOfTouchingCircuits
				if (eleParas.tryGetValue<int>(CSharedParamId.NumberOfTouchingCircuits, ref tempInt))
				{
					this.numberOfTouchingCircuits = tempInt;
				}

				// Circuit type
				if (eleParas.tryGetValue<string>(CSharedParamId.CircuitType, ref tempStr))
				{
					this.circuitType = tempStr;
				}

				// Circuit Number
				if (eleParas.tryGetValue<string>(CSharedParamId.CircuitNumber, ref tempStr))
				{
					this.number = tempStr;
				}

				// Description1
				if (eleParas.tryGetValue<string>(CSharedParamId.CircuitDescription1, ref tempStr))
				{
					this.description1 = tempStr;
				}

				// Description2
				if (eleParas.tryGetValue<string>(CSharedParamId.CircuitDescription2, ref tempStr))
				{
					this.description2 = tempStr;
				}

				// Description3
				if (eleParas.tryGetValue<string>(CSharedParamId.CircuitDescription3, ref tempStr))
				{
					this.description3 = tempStr;
				}

				// Overload
				if (eleParas.tryGetValue<string>(CSharedParamId.Overload, ref tempStr))
				{
					this.overload = tempStr;
				}

				// Fault current
				if (eleParas.tryGetValue<string>(CSharedParamId.FaultCurrent, ref tempStr))
				{
					this.faultCurrent = tempStr;
				}

				// Manufacturer
				if (eleParas.tryGetValue<string>(CSharedParamId.Manufacturer, ref tempStr))
				{
					this.manufacturer = tempStr;
				}

				// Trip unit
				if (eleParas.tryGetValue<string>(CSharedParamId.CircuitBreakerTripUnit, ref tempStr))
				{
					this.tripUnit = tempStr;
				}

				// deviceDesc
				if (eleParas.tryGetValue<string>(CSharedParamId.DeviceDesc, ref tempStr))
				{
					this.deviceDesc = tempStr;
				}

				// Rating is read only from Revit's built-in circuit rating, although
				// saveParameters writes it both there and to the shared ECircuitRating parameter.
				if (eleParas.tryGetValue<double>(BuiltInParameter.RBS_ELEC_CIRCUIT_RATING_PARAM, ref tempDou))
				{
					this.rating = tempDou;
				}

				// SymbolId
				if (eleParas.tryGetValue<string>(CSharedParamId.SymbolId, ref tempStr))
				{
					this.symbolId = tempStr;
				}

				// Load name
				if (eleParas.tryGetValue<string>(BuiltInParameter.RBS_ELEC_CIRCUIT_NAME, ref tempStr))
				{
					this.loadName = tempStr;
				}

				// Comments
				if (eleParas.tryGetValue<string>(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS, ref tempStr))
				{
					this.comments = tempStr;
				}

				// Notes
				if (eleParas.tryGetValue<string>(BuiltInParameter.RBS_ELEC_CIRCUIT_NOTES_PARAM, ref tempStr))
				{
					this.notes = tempStr;
				}

				// OV1
				if (eleParas.tryGetValue<string>(CSharedParamId.OV1, ref tempStr))
				{
					this.OV1 = tempStr;
				}

				// OV2
				if (eleParas.tryGetValue<string>(CSharedParamId.OV2, ref tempStr))
				{
					this.OV2 = tempStr;
				}

				// OV3
				if (eleParas.tryGetValue<string>(CSharedParamId.OV3, ref tempStr))
				{
					this.OV3 = tempStr;
				}

				// OV4
				if (eleParas.tryGetValue<string>(CSharedParamId.OV4, ref tempStr))
				{
					this.OV4 = tempStr;
				}

				// ELVWireType
				if (eleParas.tryGetValue<string>(CSharedParamId.ELVWireType, ref tempStr))
				{
					this.ELVWireType = tempStr;
				}

				// SystemCode
				if (eleParas.tryGetValue<string>(CSharedParamId.SystemCode, ref tempStr))
				{
					this.SystemCode = tempStr;
				}

				// SystemName
				if (eleParas.tryGetValue<string>(CSharedParamId.SystemName, ref tempStr))
				{
					this.SystemName = tempStr;
				}
			}
		}

		/// <summary>
		/// Saves all parameters from memory to a circuit
		/// </summary>
		/// <param name="ta"></param>
		/// <returns></returns>
		public override bool saveParameters(Transaction ta, bool keepExistinSymbol)
		{
			CElementParameters eleParas = null;

			ElementType elemType;
			CRevInstallationCodeDataProvider cRevInstallationCodeDataProvider;

			List<ElementType> elemTypeList = null;

			elemType = null;
			cRevInstallationCodeDataProvider = null;

			bool retVal;

			eleParas = new CElementParameters(electricalSystem);

			using (eleParas)
			{
				// The wire type is matched by name against the document's wire element types, and
				// the first equal name wins. If no name matches, nothing is written and the stored
				// wire type stays as it was.
				if (!string.IsNullOrEmpty(this.wireType))
				{
					elemTypeList = electricalSystem.Document.ElementTypes(BuiltInCategory.OST_Wire);

					foreach (ElementType eType in elemTypeList)
					{
						if (eType.Name.CompareTo(this.wireType) == 0)
						{
							// ELV circuits keep the wire type name in a shared text parameter;
							// other circuits set Revit's wire type parameter by element id.
							if (electricalSystem.IsELVCircuit())
							{
								eleParas.setValue<string>(CSharedParamId.ELVWireType, eType.Name);
							}
							else
							{
								eleParas.setValue(BuiltInParameter.RBS_ELEC_CIRCUIT_WIRE_TYPE_PARAM, eType.Id);
							}

							break;
						}
					}
				}
				else
				{
					// An empty wireType clears the built-in wire type by writing InvalidElementId;
					// the ELV shared parameter is not touched in this branch.
					eleParas.setValue(BuiltInParameter.RBS_ELEC_CIRCUIT_WIRE_TYPE_PARAM, ElementId.InvalidElementId);
				}

				// Installation code
				eleParas.setValue(CSharedParamId.InstallationCode, this.installationCode);

				// Installation code description
				eleParas.setValue(CSharedParamId.InstallationCodeDescription, this.installationCodeDescription);

				// Num of trays
				eleParas.setValue(CSharedParamId.NumberOfTrays, this.numberOfTrays);

				// Num of touching circuits
				eleParas.setValue(CSharedParamId.NumberOfTouchingCircuits, this.numberOfTouchingCircuits);

				// Circuit type
				eleParas.setValue(CSharedParamId.CircuitType, this.circuitType);

				// Description 1
				eleParas.setValue(CSharedParamId.CircuitDescription1, this.description1);

				// Description 2
				eleParas.setValue(CSharedParamId.CircuitDescription2, this.description2);

				// Description 3
				eleParas.setValue(CSharedParamId.CircuitDescription3, this.description3);

				// Overload
				eleParas.setValue(CSharedParamId.Overload, this.overload);

				// Fault current
				eleParas.setValue(CSharedParamId.FaultCurrent, this.faultCurrent);

				// Manufacturer
				eleParas.setValue(CSharedParamId.Manufacturer, this.manufacturer);

				// Trip unit
				eleParas.setValue(CSharedParamId.CircuitBreakerTripUnit, this.tripUnit);

				// Device Description
				eleParas.setValue(CSharedParamId.DeviceDesc, this.deviceDesc);

				// symbolId is written only for non-feeder circuits, so a feeder's existing symbol
				// parameter is left as it is.
				if (!this.isFeeder)
				{
					// SymbolId
					eleParas.setValue(CSharedParamId.SymbolId, this.symbolId);
				}
				
				// Rating
				eleParas.setValue(BuiltInParameter.RBS_ELEC_CIRCUIT_RATING_PARAM, this.rating);

				// The same rating is mirrored into a shared parameter, so both parameters always
				// hold the saved value.
				eleParas.setValue(CSharedParamId.ECircuitRating, this.rating);

				// Load name
				eleParas.setValue(BuiltInParameter.RBS_ELEC_CIRCUIT_NAME, this.loadName);

				// Comments
				eleParas.setValue(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS, this.comments);

				// Notes
				eleParas.setValue(BuiltInParameter.RBS_ELEC_CIRCUIT_NOTES_PARAM, this.notes);

				// OV1
				eleParas.setValue(CSharedParamId.OV1, this.OV1);

				// OV2
				eleParas.setValue(CSharedParamId.OV2, this.OV2);

				// OV3
				eleParas.setValue(CSharedParamId.OV3, this.OV3);

				// OV4
				eleParas.setValue(CSharedParamId.OV4, this.OV4);

				// System Code
				if (string.IsNullOrEmpty(this.SystemCode))
				{
					eleParas.setValue<string>(CSharedParamId.SystemCode, null);
				}
				else
				{
					eleParas.setValue(CSharedParamId.SystemCode, this.SystemCode);
				}

				// System Name
				if (string.IsNullOrEmpty(this.SystemName))
				{
					eleParas.setValue<string>(CSharedParamId.SystemName, null);
				}
				else
				{
					eleParas.setValue(CSharedParamId.SystemName, this.SystemName);
				}

				// Runs after all parameters are written, so the installation methods are updated
				// from the values just saved; refresh follows as the last step.
				cRevInstallationCodeDataProvider = new CRevInstallationCodeDataProvider(m_document);
				cRevInstallationCodeDataProvider.UpdateInstallationMethods(electricalSystem);

				// Update data
				this.refresh();

				// True whenever the block completes; a failure inside surfaces as an exception,
				// not as false.
				retVal = true;
			}

			return retVal;
		}

		public override void saveNumber(string value)
		{
			// The in-memory number is updated first, then the same value is written to the shared
			// CircuitNumber parameter. The parameter wrapper is disposed right after that single
			// write.
			number = value;

			using (CElementParameters eleParas = new CElementParameters(electricalSystem))
			{
				eleParas.setValue(CSharedParamId.CircuitNumber, value);
			}
		}

		/// <summary>
		/// Returns true only for a family instance whose part type is Union; null input and
		/// elements that are not family instances give false.
		/// </summary>
		public static bool isUnion(Element element)
		{
			bool retVal;

			FamilyInstance fMi = null;
			PartType partType;

			if (element == null)
			{
				retVal = false;
			}
			else
			{
				fMi = element as FamilyInstance;

				if (fMi == null)
				{
					retVal = false;
				}
				else
				{
					partType = fMi.PartType();
					if (partType == PartType.Union)
					{
						retVal = true;
					}
					else
					{
						retVal = false;
					}
				}
			}

			return retVal;
		}

		/// <summary>
		/// Check if circuit is ELV
		/// </summary>
		/// <returns></returns>
		public override bool isELVCircuit()
		{
			bool retVal;
			// Delegates to the electrical system's own ELV check, so the answer follows the
			// current state of the system.
			retVal = electricalSystem.IsELVCircuit();
			return retVal;
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Sets package based supply cable in case found
		/// </summary>
		/// <returns></returns>
		private bool setElementWithCablePacketConnectionBasedSupplyCable()
		{
			Element element;
			bool retVal;
			bool isSupplyCable;
			List<ElementId> componentsInFitting;
			ElementId cableElementID;
			ElementId cablePacketInitialConnectorRefElementId;
			
			cableElementID = null;
			cablePacketInitialConnectorRefElementId = null;
			componentsInFitting = null;
			element = null;

			// Reset first, so a repeated call cannot keep a stale match when nothing qualifies any
			// more.
			m_elementWithCablePacketConnectionBasedSupplyCable = null;

			cableElementID = null;
			cablePacketInitialConnectorRefElementId = null;
			componentsInFitting = null;
			
			foreach (CRevElement m_elementInCircuit in m_elements)
			{
				element = m_elementInCircuit.element;
				// Only the boolean decides; the ref outputs are not used afterwards. The first
				// qualifying element is kept: with elements A, B and C where B and C qualify, B is
				// stored and C is never tested.
				isSupplyCable = CRevWire.getSupplyWires(element, ref cableElementID, ref cablePacketInitialConnectorRefElementId, ref componentsInFitting);
				if (isSupplyCable)
				{
					m_elementWithCablePacketConnectionBasedSupplyCable = element;
					break;
				}
			}

			if (m_elementWithCablePacketConnectionBasedSupplyCable != null)
			{
				retVal = true;
			}
			else
			{
				retVal = false;
			}

			return retVal;
		}

		/// <summary>
		/// Sets supply cable manually forced as supply cable and wire route not accepted in case found
		/// </summary>
		/// <returns></returns>
		private bool setElementWithForcedSupplyCable()
		{
			Element element;
			bool retVal;
			bool m_isSupplyCableForced;
			List<ElementId> componentsInFitting;
			ElementId cableElementID;
			ElementId cablePacketInitialConnectorRefElementId;

			cableElementID = null;
			cablePacketInitialConnectorRefElementId = null;
			componentsInFitting = null;
			element = null;

			// Reset first, so a repeated call cannot keep a stale match.
			m_elementWithForcedSupplyCable = null;

			cableElementID = null;
			cablePacketInitialConnectorRefElementId = null;
			componentsInFitting = null;

			foreach (CRevElement m_elementInCircuit in m_elements)
			{
				element = m_elementInCircuit.element;
				// Same first-match rule as the packet-based search, but it tests for a supply
				// cable forced by hand.
				m_isSupplyCableForced = CRevWire.getForcedSupplyWires(element, ref cableElementID, ref cablePacketInitialConnectorRefElementId, ref componentsInFitting);
				if (m_isSupplyCableForced)
				{
					m_elementWithForcedSupplyCable = element;
					break;
				}
			}

			if (m_elementWithForcedSupplyCable != null)
			{
				retVal = true;
			}
			else
			{
				retVal = false;
			}

			return retVal;
		}

		/// <summary>
		/// Sets header hole based supply cable in case found
		/// </summary>
		/// <returns></returns>
		private bool setElementWithCablePacketConnection()
		{
			Element element;
			string unionId;
			ElementId unionElementID;				
			bool retVal;
			bool hasPacketConnectionGeometry;
			
			element = null;
			unionId = null;

			m_elementWithCablePacketConnection = null;

			unionElementID = null;
			hasPacketConnectionGeometry = false;

			foreach (CRevElement m_elementInCircuit in m_elements)
			{
				element = m_elementInCircuit.element;
				// An element qualifies when its union id string resolves to a valid element id in
				// its document. An empty id, or one that no longer resolves, skips the element.
				// The loop stops at the first element that qualifies.
				unionId = CRevCablePacket.getUnionId(element);
				if (!string.IsNullOrEmpty(unionId))
				{
					unionElementID = element.Document.GetElementId(unionId);
				}

				if (unionElementID != null && unionElementID != ElementId.InvalidElementId)
				{
					hasPacketConnectionGeometry = true;
				}
				else
				{
					hasPacketConnectionGeometry = false;
				}

				if (hasPacketConnectionGeometry)
				{
					m_elementWithCablePacketConnection = element;
					break;
				}
			}

			if (m_elementWithCablePacketConnection != null)
			{
				retVal = true;
			}
			else
			{
				retVal = false;
			}

			return retVal;
		}
		#endregion

		#region IDispose related methods
		private void releaseResources()
		{
		}

		/// <summary>
		/// Standard dispose pattern: a derived class can override this to add its own cleanup while
		/// still calling the base version.
		/// </summary>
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
			// GC.KeepAlive keeps this object reachable until Dispose(true) and SuppressFinalize
			// have returned.
			this.Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
		#endregion
	}
}
