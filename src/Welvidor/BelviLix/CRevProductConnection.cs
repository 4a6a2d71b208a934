/*
 * Models one MEP connector of a Revit family instance, or a pair of them, as a product connection
 * that holds optional flow, pressure and parameter values and writes them back onto an element.
 * fromConnector builds an instance from one CRevConnector, recording its system, id, document and
 * a display title, and addConnectorPair can then attach a second connector along with its system.
 * applyToElement walks the main connector id plus any combinedConnections, sets connector flows,
 * VAV shared parameters, system and pressure drop, and applies each non-null parameter property.
 * Every step's success flag is ANDed into one result. The is* getters classify the connection from
 * the numeric systemTypeQpd codes of system and, when paired, systemPair.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using System.Runtime.InteropServices;

using Welvidor;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
	public class CRevProductConnection : Welvidor.BelviLix.Interfaces.IRevElementApplicable
	{
		/// <summary>
		/// Display title for the main connector, set by fromConnector from the connector's domain
		/// and system classification.
		/// </summary>
		private string m_title;

		public string title
		{
			get
			{
				string result = m_title;
				return result;
			}
			set
			{
				m_title = value;
			}
		}

		/// <summary>
		/// Display title for the paired connector; addConnectorPair sets it only when that
		/// connector is in the piping domain.
		/// </summary>
		private string m_titlePair;

		public string titlePair
		{
			get
			{
				string result = m_titlePair;
				return result;
			}
			set
			{
				m_titlePair = value;
			}
		}

		/// <summary>
		/// Set only by fromConnector to a fresh Guid, so two connections built from the same
		/// connector still get different ids.
		/// </summary>
		private System.Guid m_guid;

		public System.Guid uniqueId
		{
			get
			{
				System.Guid result = m_guid;
				return result;
			}
		}

		/// <summary>
		/// System of the main connector. The classification getters read it without a null check,
		/// so they need it set, as fromConnector does.
		/// </summary>
		private CRevProductSystemProperty m_system;

		public CRevProductSystemProperty system
		{
			get
			{
				CRevProductSystemProperty result = m_system;
				return result;
			}
			set
			{
				m_system = value;
			}
		}

		/// <summary>
		/// System of the second connector; read only while isPaired is true.
		/// </summary>
		private CRevProductSystemProperty m_systemPair;

		public CRevProductSystemProperty systemPair
		{
			get
			{
				CRevProductSystemProperty result = m_systemPair;
				return result;
			}
			set
			{
				m_systemPair = value;
			}
		}

		/// <summary>
		/// Revit connector id of the main connector; applyToElement looks it up first, before the
		/// combined ids.
		/// </summary>
		private int m_connectorId;

		public int connectorId
		{
			get
			{
				int result = m_connectorId;
				return result;
			}
			set
			{
				m_connectorId = value;
			}
		}

		/// <summary>
		/// Id of the second connector, looked up by applyToElement only when isPaired is true.
		/// </summary>
		private int m_connectorIdPair;

		public int connectorIdPair
		{
			get
			{
				int result = m_connectorIdPair;
				return result;
			}
			set
			{
				m_connectorIdPair = value;
			}
		}

		/// <summary>
		/// Extra connector ids that share the main connector's flow. A non-empty list splits that
		/// flow evenly across all of them in applyToElement. The constructor creates an empty list;
		/// a null list would make AddRange throw ArgumentNullException there.
		/// </summary>
		private List<int> m_combinedConnections;

		public List<int> combinedConnections
		{
			get
			{
				List<int> result = m_combinedConnections;
				return result;
			}
			set
			{
				m_combinedConnections = value;
			}
		}

		/// <summary>
		/// Generic flow for the main connector, used when no hot/cold rule applies and before the
		/// VAV rules may replace it.
		/// </summary>
		private CRevMappedConnectorProperty m_flow;

		public CRevMappedConnectorProperty flow
		{
			get
			{
				CRevMappedConnectorProperty result = m_flow;
				return result;
			}
			set
			{
				m_flow = value;
			}
		}

		/// <summary>
		/// When set, switches the flow choice in applyToElement to VAV rules: nonzero value means
		/// take the largest of minimum, normal and boost flow.
		/// </summary>
		private CRevProductBooleanParameterProperty m_isVavDevice;

		public CRevProductBooleanParameterProperty isVavDevice
		{
			get
			{
				CRevProductBooleanParameterProperty result = m_isVavDevice;
				return result;
			}
			set
			{
				m_isVavDevice = value;
			}
		}

		private CRevProductDoubleParameterProperty m_minimumFlow;

		public CRevProductDoubleParameterProperty minimumFlow
		{
			get
			{
				CRevProductDoubleParameterProperty result = m_minimumFlow;
				return result;
			}
			set
			{
				m_minimumFlow = value;
			}
		}

		private CRevProductDoubleParameterProperty m_normalFlow;

		public CRevProductDoubleParameterProperty normalFlow
		{
			get
			{
				CRevProductDoubleParameterProperty result = m_normalFlow;
				return result;
			}
			set
			{
				m_normalFlow = value;
			}
		}

		private CRevProductDoubleParameterProperty m_boostFlow;

		public CRevProductDoubleParameterProperty boostFlow
		{
			get
			{
				CRevProductDoubleParameterProperty result = m_boostFlow;
				return result;
			}
			set
			{
				m_boostFlow = value;
			}
		}

		/// <summary>
		/// Flow for the paired connector, used when the cold water rule does not apply to it.
		/// </summary>
		private CRevMappedConnectorProperty m_flow2;

		public CRevMappedConnectorProperty flow2
		{
			get
			{
				CRevMappedConnectorProperty result = m_flow2;
				return result;
			}
			set
			{
				m_flow2 = value;
			}
		}

		/// <summary>
		/// Hot and cold flows take precedence over the generic flow only when the connector's
		/// classification matches and the document's domesticWaterStandard code is 15.
		/// </summary>
		private CRevMappedConnectorProperty m_hotFlow;

		public CRevMappedConnectorProperty hotFlow
		{
			get
			{
				CRevMappedConnectorProperty result = m_hotFlow;
				return result;
			}
			set
			{
				m_hotFlow = value;
			}
		}

		private CRevMappedConnectorProperty m_coldFlow;

		public CRevMappedConnectorProperty coldFlow
		{
			get
			{
				CRevMappedConnectorProperty result = m_coldFlow;
				return result;
			}
			set
			{
				m_coldFlow = value;
			}
		}

		/// <summary>
		/// Pressure drop that carries its own connectorId, so it can target a connector other than
		/// the one being iterated.
		/// </summary>
		private CRevMappedConnectorProperty m_mappedPressureDrop;

		public CRevMappedConnectorProperty mappedPressureDrop
		{
			get
			{
				CRevMappedConnectorProperty result = m_mappedPressureDrop;
				return result;
			}
			set
			{
				m_mappedPressureDrop = value;
			}
		}

		private CRevProductDoubleParameterProperty m_power;

		public CRevProductDoubleParameterProperty power
		{
			get
			{
				CRevProductDoubleParameterProperty result = m_power;
				return result;
			}
			set
			{
				m_power = value;
			}
		}

		private CRevProductDoubleParameterProperty m_pressureDrop;

		public CRevProductDoubleParameterProperty pressureDrop
		{
			get
			{
				CRevProductDoubleParameterProperty result = m_pressureDrop;
				return result;
			}
			set
			{
				m_pressureDrop = value;
			}
		}

		private CRevProductDoubleParameterProperty m_givenPressureDrop;

		public CRevProductDoubleParameterProperty givenPressureDrop
		{
			get
			{
				CRevProductDoubleParameterProperty result = m_givenPressureDrop;
				return result;
			}
			set
			{
				m_givenPressureDrop = value;
			}
		}

		private CRevProductDoubleParameterProperty m_heatingCapacity;

		public CRevProductDoubleParameterProperty heatingCapacity
		{
			get
			{
				CRevProductDoubleParameterProperty result = m_heatingCapacity;
				return result;
			}
			set
			{
				m_heatingCapacity = value;
			}
		}

		private CRevProductDoubleParameterProperty m_roomTemp;

		public CRevProductDoubleParameterProperty roomTemp
		{
			get
			{
				CRevProductDoubleParameterProperty result = m_roomTemp;
				return result;
			}
			set
			{
				m_roomTemp = value;
			}
		}

		private CRevProductDoubleParameterProperty m_dTempByDevice;

		public CRevProductDoubleParameterProperty dTempByDevice
		{
			get
			{
				CRevProductDoubleParameterProperty result = m_dTempByDevice;
				return result;
			}
			set
			{
				m_dTempByDevice = value;
			}
		}

		private CRevProductDoubleParameterProperty m_requiredPressure;

		public CRevProductDoubleParameterProperty requiredPressure
		{
			get
			{
				CRevProductDoubleParameterProperty result = m_requiredPressure;
				return result;
			}
			set
			{
				m_requiredPressure = value;
			}
		}

		private CRevProductDoubleParameterProperty m_givenPower;

		public CRevProductDoubleParameterProperty givenPower
		{
			get
			{
				CRevProductDoubleParameterProperty result = m_givenPower;
				return result;
			}
			set
			{
				m_givenPower = value;
			}
		}

		private CRevProductDoubleParameterProperty m_givenFlow;

		public CRevProductDoubleParameterProperty givenFlow
		{
			get
			{
				CRevProductDoubleParameterProperty result = m_givenFlow;
				return result;
			}
			set
			{
				m_givenFlow = value;
			}
		}

		private CRevProductBooleanParameterProperty m_useHigherHeatingValue;

		public CRevProductBooleanParameterProperty useHigherHeatingValue
		{
			get
			{
				CRevProductBooleanParameterProperty result = m_useHigherHeatingValue;
				return result;
			}
			set
			{
				m_useHigherHeatingValue = value;
			}
		}

		private CRevProductDoubleParameterProperty m_shuntFlow;

		public CRevProductDoubleParameterProperty shuntFlow
		{
			get
			{
				CRevProductDoubleParameterProperty result = m_shuntFlow;
				return result;
			}
			set
			{
				m_shuntFlow = value;
			}
		}

		private CRevProductDoubleParameterProperty m_shuntPressureDrop;

		public CRevProductDoubleParameterProperty shuntPressureDrop
		{
			get
			{
				CRevProductDoubleParameterProperty result = m_shuntPressureDrop;
				return result;
			}
			set
			{
				m_shuntPressureDrop = value;
			}
		}

		private CRevProductBooleanParameterProperty m_calculateDiffPressure;

		public CRevProductBooleanParameterProperty calculateDiffPressure
		{
			get
			{
				CRevProductBooleanParameterProperty result = m_calculateDiffPressure;
				return result;
			}
			set
			{
				m_calculateDiffPressure = value;
			}
		}

		private CRevProductBooleanParameterProperty m_diffPressureIncludeMeasurer;

		public CRevProductBooleanParameterProperty diffPressureIncludeMeasurer
		{
			get
			{
				CRevProductBooleanParameterProperty result = m_diffPressureIncludeMeasurer;
				return result;
			}
			set
			{
				m_diffPressureIncludeMeasurer = value;
			}
		}

		private CRevProductParameterProperty<int> m_appliance;

		public CRevProductParameterProperty<int> appliance
		{
			get
			{
				CRevProductParameterProperty<int> result = m_appliance;
				return result;
			}
			set
			{
				m_appliance = value;
			}
		}

		private CRevProductDoubleParameterProperty m_coefficient;

		public CRevProductDoubleParameterProperty coefficient
		{
			get
			{
				CRevProductDoubleParameterProperty result = m_coefficient;
				return result;
			}
			set
			{
				m_coefficient = value;
			}
		}

		private CRevProductDoubleParameterProperty m_loadingUnit;

		public CRevProductDoubleParameterProperty loadingUnit
		{
			get
			{
				CRevProductDoubleParameterProperty result = m_loadingUnit;
				return result;
			}
			set
			{
				m_loadingUnit = value;
			}
		}

		private CRevProductDoubleParameterProperty m_minFlow;

		public CRevProductDoubleParameterProperty minFlow
		{
			get
			{
				CRevProductDoubleParameterProperty result = m_minFlow;
				return result;
			}
			set
			{
				m_minFlow = value;
			}
		}

		private CRevProductBooleanParameterProperty m_continuousFlow;

		public CRevProductBooleanParameterProperty continuousFlow
		{
			get
			{
				CRevProductBooleanParameterProperty result = m_continuousFlow;
				return result;
			}
			set
			{
				m_continuousFlow = value;
			}
		}

		private CRevProductDoubleParameterProperty m_dischargeUnit;

		public CRevProductDoubleParameterProperty dischargeUnit
		{
			get
			{
				CRevProductDoubleParameterProperty result = m_dischargeUnit;
				return result;
			}
			set
			{
				m_dischargeUnit = value;
			}
		}

		private CRevProductParameterProperty<int> m_sewerApplianceType;

		public CRevProductParameterProperty<int> sewerApplianceType
		{
			get
			{
				CRevProductParameterProperty<int> result = m_sewerApplianceType;
				return result;
			}
			set
			{
				m_sewerApplianceType = value;
			}
		}

		/// <summary>
		/// The MarshalAs U1 attributes on the bool accessors marshal the value as a single byte
		/// across interop.
		/// </summary>
		private bool m_isPaired;

		public bool isPaired
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool result = m_isPaired;
				return result;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				m_isPaired = value;
			}
		}

		private bool m_isCooling;

		public bool isCooling
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool result = m_isCooling;
				return result;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				m_isCooling = value;
			}
		}

		/// <summary>
		/// True when the main system code is any of 50 through 54; the pair is not consulted.
		/// </summary>
		public bool isVentilation
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				if (
					(int)system.systemTypeQpd == (int)50 ||
					(int)system.systemTypeQpd == (int)51
					|| (int)system.systemTypeQpd == (int)52 ||
					(int)system.systemTypeQpd == (int)53
					|| (int)system.systemTypeQpd == (int)54
				   )
				{
					// GC.KeepAlive keeps this instance reachable up to this point; it does not
					// change the returned value.
					System.GC.KeepAlive(this);
					return true;
				}
				else
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Requires code 21 or 22 on the main system, and when paired the pair must also be 21 or
		/// 22, e.g. main 22 with pair 11 gives false.
		/// </summary>
		public bool isDomesticWater
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				if ((int)system.systemTypeQpd != (int)21 && (int)system.systemTypeQpd != (int)22)
				{
					return false;
				}

				bool result;
				if (!isPaired)
				{
					result = true;
				}
				else if ((int)systemPair.systemTypeQpd != (int)21)
				{
					result = (int)systemPair.systemTypeQpd == (int)22;
				}
				else
				{
					System.GC.KeepAlive(this);
					result = true;
				}
				return result;
			}
		}

		/// <summary>
		/// True only for code 21 with no pair; a paired 21 connection is never cold-water-only,
		/// whatever the pair's code.
		/// </summary>
		public bool isColdWaterOnly
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool result;
				if ((int)system.systemTypeQpd != (int)21)
				{
					result = false;
				}
				else
				{
					result = isPaired != true;
				}
				return result;
			}
		}

		/// <summary>
		/// Domestic water is tested first and wins, so an unpaired 22 returns false here even
		/// though 22 is in the list below. A paired 22 reaches the list only when its pair is not
		/// domestic, e.g. 22 paired with 11: isDomesticWater is false, 22 and 11 are both in the
		/// set, so the result is true.
		/// </summary>
		public bool isHeatingCooling
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				if (isDomesticWater)
				{
					return false;
				}

				bool result = false;
				if (
					(int)system.systemTypeQpd == (int)11 ||
					(int)system.systemTypeQpd == (int)12
					|| (int)system.systemTypeQpd == (int)13
					|| (int)system.systemTypeQpd == (int)14
					|| (int)system.systemTypeQpd == (int)15
					|| (int)system.systemTypeQpd == (int)16
					|| (int)system.systemTypeQpd == (int)12
					|| (int)system.systemTypeQpd == (int)17
					|| (int)system.systemTypeQpd == (int)22
				   )
				{
					// When paired, both ends must be in the heating/cooling code set; otherwise
					// result stays false.
					if (!isPaired)
					{
						result = true;
					}
					else if ((int)systemPair.systemTypeQpd == (int)11 ||
						(int)systemPair.systemTypeQpd == (int)12 ||
						(int)systemPair.systemTypeQpd == (int)13
						|| (int)systemPair.systemTypeQpd == (int)14
						|| (int)systemPair.systemTypeQpd == (int)15
						|| (int)systemPair.systemTypeQpd == (int)16 ||
						(int)systemPair.systemTypeQpd == (int)12
						|| (int)systemPair.systemTypeQpd == (int)17
						|| (int)systemPair.systemTypeQpd == (int)22)
					{
						System.GC.KeepAlive(this);
						result = true;
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Looks only at the main system: codes 11, 13, 14 or 22 give true, any other code gives
		/// false, and pairing is ignored.
		/// </summary>
		public bool isPipingSupply
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				int isSupply;
				if ((int)system.systemTypeQpd != (int)11 &&
					(int)system.systemTypeQpd != (int)13 &&
					(int)system.systemTypeQpd != (int)14)
				{
					isSupply = (((int)system.systemTypeQpd == (int)22) ? 1 : 0);
				}
				else
				{
					isSupply = 1;
				}
				bool result = isSupply != 0;
				System.GC.KeepAlive(this);
				return result;
			}
		}

		private bool m_isFireHydrant;

		public bool isFireHydrant
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool result = m_isFireHydrant;
				return result;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				m_isFireHydrant = value;
			}
		}

		private bool m_isPrimaryCircuit;

		public bool isPrimaryCircuit
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool result = m_isPrimaryCircuit;
				return result;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				m_isPrimaryCircuit = value;
			}
		}

		private bool m_isSecondaryCircuit;

		public bool isSecondaryCircuit
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool result = m_isSecondaryCircuit;
				return result;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				m_isSecondaryCircuit = value;
			}
		}

		/// <summary>
		/// Label for grouping, starting as the localized default from the constructor, then the
		/// connector description, and extended by addConnectorPair.
		/// </summary>
		private string m_groupName;

		public string groupName
		{
			get
			{
				string result = m_groupName;
				return result;
			}
			set
			{
				m_groupName = value;
			}
		}

		private Document m_doc;

		public Document document
		{
			get
			{
				Document result = m_doc;
				return result;
			}
		}

		private List<CRevProductPropertyBase> m_parameterProperties;

		public List<CRevProductPropertyBase> parameterProperties
		{
			get
			{
				List<CRevProductPropertyBase> result = m_parameterProperties;
				return result;
			}
			set
			{
				m_parameterProperties = value;
			}
		}

		/// <summary>
		/// Writes this connection onto the element and returns false if any sub-step reported
		/// failure. The &amp;= operator on bool does not short-circuit, so later steps still run
		/// after a failure. The loop body runs once per id in connectorIds, and its element-level
		/// writes (pressure drop, pair, parameter properties) do not depend on the current id, so
		/// they repeat once per combined connection.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool applyToElement(Element element)
		{
			bool result = true;
			// Sentinel below any realistic flow, so the first non-null candidate in the max search
			// always replaces it.
			double maxFlow = -9000000.0;
			CRevConnector cRevConnector = null;
			List<CSharedParamId> vavParamIds = null;
			CRevConnector pressureDropConnector = null;
			CRevConnector pairConnector = null;
			double connectorFlow = default(double);
			CRevDocument cRevDocument = null;
			List<int> connectorIds = null;
			List<int>.Enumerator enumerator = default(List<int>.Enumerator);
			CRevElement cRevElement = new CRevElement(element);
			// The document wrapper supplies domesticWaterStandard, which gates the hot/cold flow
			// rules, and is also passed when adding shared parameters.
			cRevDocument = CRevDocument.get(element.Document);
			connectorIds = new List<int>();
			// Main id first, then combined ids, so the main connector is always handled before the
			// ones that share its flow.
			connectorIds.Add(connectorId);
			connectorIds.AddRange(combinedConnections);
			enumerator = connectorIds.GetEnumerator();
			int currentConnectorId;
			while (enumerator.MoveNext())
			{
				currentConnectorId = enumerator.Current;
				// connectorById may not find the id; the bool conversion on CRevConnector is the
				// found check, and a missing connector skips only the connector-specific writes
				// below.
				cRevConnector = cRevElement.endConnectors.connectorById(currentConnectorId);
				if ((bool)cRevConnector)
				{
					if (hotFlow != null &&
						cRevConnector.systemClassification() == (int)MEPSystemClassification.DomesticHotWater &&
						(int)cRevDocument.domesticWaterStandard == (int)15)
					{
						cRevConnector.setFlow(hotFlow.revitUnitValue);
					}
					else if (coldFlow != null && cRevConnector.systemClassification() == (int)MEPSystemClassification.DomesticColdWater
						&& (int)cRevDocument.domesticWaterStandard == (int)15)
					{
						cRevConnector.setFlow(coldFlow.revitUnitValue);
					}
					else if (flow != null || minimumFlow != null ||
						normalFlow != null || boostFlow != null)
					{
						connectorFlow = 0.0;
						if (flow != null)
						{
							connectorFlow = flow.revitUnitValue;
						}
						if (isVavDevice != null)
						{
							// Boost flow is used alone only when the device is not VAV (value 0)
							// and boost is present; otherwise the maximum of the three flows is
							// taken.
							bool useMaximumFlow = isVavDevice.value != 0 || boostFlow == null;
							if (!useMaximumFlow)
							{
								connectorFlow = boostFlow.revitUnitValue;
							}
							else
							{
								// Example: minimum 0.05, normal 0.10, boost 0.15 gives 0.15. If
								// minimum, normal and boost are all null, connectorFlow ends as
								// the sentinel value.
								maxFlow = -9000000.0;
								if (minimumFlow != null && minimumFlow.revitUnitValue > maxFlow)
								{
									maxFlow = minimumFlow.revitUnitValue;
								}
								if (normalFlow != null && normalFlow.revitUnitValue > maxFlow)
								{
									maxFlow = normalFlow.revitUnitValue;
								}
								if (boostFlow != null && boostFlow.revitUnitValue > maxFlow)
								{
									maxFlow = boostFlow.revitUnitValue;
								}
								connectorFlow = maxFlow;
							}
						}

						// With combined connections the flow is shared. For a ventilation product
						// whose element has the block-flow parameter, the full value goes to that
						// element parameter; otherwise each connector gets an equal share.
						if (combinedConnections.Count != 0)
						{
							if (isVentilation && cRevElement.isBelvilixProduct() &&
								cRevElement.Parameters.paramExists(CSharedParamId.m_ParamIsblockFlow))
							{
								cRevElement.Parameters.setValue(CSharedParamId.m_ParamIsblockFlow, connectorFlow);
							}
							else
							{
								// Example: 0.30 with two combined ids gives 0.30 / 3 = 0.10 on
								// each of the three connectors.
								cRevConnector.setFlow(connectorFlow / ((double)combinedConnections.Count + 1.0));
							}
						}
						else
						{
							cRevConnector.setFlow(connectorFlow);
						}
					}

					// VAV parameters are written only on ventilation products recognised by
					// isBelvilixProduct.
					if (isVentilation && cRevElement.isBelvilixProduct())
					{
						if (isVavDevice != null)
						{
							// All four VAV shared parameters are added to the family together when
							// the flag parameter is missing, so the setValue calls below have
							// targets; a failed add clears result.
							if (!cRevElement.Parameters.paramExists(CSharedParamId.m_ParamIsVavDevice))
							{
								vavParamIds = new List<CSharedParamId>();
								vavParamIds.Add(CSharedParamId.m_ParamIsVavDevice);
								vavParamIds.Add(CSharedParamId.m_ParamVavDeviceMinFlow);
								vavParamIds.Add(CSharedParamId.m_ParamVavDeviceNormFlow);
								vavParamIds.Add(CSharedParamId.m_ParamVavDeviceMaxFlow);
								result &=
									CRevUtil.addSharedParametersToFamily(cRevElement, cRevDocument, vavParamIds);
							}

							cRevElement.Parameters.setValue(CSharedParamId.m_ParamIsVavDevice,
								isVavDevice.value);
						}

						if (minimumFlow != null)
						{
							// Minimum and normal flow are written as 0.0 when the device is not
							// VAV; boost flow is always written as-is.
							double minimumFlowValue = ((isVavDevice != null && isVavDevice.value != 0)
								? minimumFlow.revitUnitValue
								: 0.0);
							cRevElement.Parameters.setValue(CSharedParamId.m_ParamVavDeviceMinFlow,
								minimumFlowValue);
						}

						if (normalFlow != null)
						{
							double normalFlowValue = ((isVavDevice != null && isVavDevice.value != 0)
								? normalFlow.revitUnitValue
								: 0.0);
							cRevElement.Parameters.setValue(CSharedParamId.m_ParamVavDeviceNormFlow,
								normalFlowValue);
						}

						if (boostFlow != null)
						{
							cRevElement.Parameters.setValue(CSharedParamId.m_ParamVavDeviceMaxFlow,
								boostFlow.revitUnitValue);
						}
					}

					// The system is applied only to an unconnected connector, and not when
					// system.ignoreSystemSet is true.
					if (system != null && cRevConnector.connector.IsConnected == false &&
					    !system.ignoreSystemSet)
					{
						result &= system.applyToElement(cRevConnector, element);
					}
				}

				if (mappedPressureDrop != null)
				{
					// Uses the property's own connectorId, not currentConnectorId; a missing
					// connector skips the write silently.
					pressureDropConnector =
						cRevElement.endConnectors.connectorById(mappedPressureDrop.connectorId);
					if ((bool)pressureDropConnector)
					{
						pressureDropConnector.setPressureDrop(mappedPressureDrop.revitUnitValue);
					}
				}

				// Paired handling also applies the remaining connection-level properties (power,
				// pressure drop, heating capacity, temperatures, shunt); none of them are written
				// for unpaired connections.
				if (isPaired)
				{
					pairConnector = cRevElement.endConnectors.connectorById(connectorIdPair);
					if ((bool)pairConnector)
					{
						// The pair's system is applied without the IsConnected check used for the
						// main connector. Cold flow under standard 15 takes precedence over flow2.
						result &= systemPair.applyToElement(pairConnector, element);
						if (coldFlow != null && pairConnector.systemClassification() == (int)MEPSystemClassification.DomesticColdWater &&
						    (int)cRevDocument.domesticWaterStandard == (int)15)
						{
							pairConnector.setFlow(coldFlow.revitUnitValue);
						}
						else if (flow2 != null)
						{
							pairConnector.setFlow(flow2.revitUnitValue);
						}
					}

					if (power != null)
					{
						result &= power.applyToElement(element);
					}

					if (pressureDrop != null)
					{
						result &= pressureDrop.applyToElement(element);
					}

					if (givenPressureDrop != null)
					{
						result &= givenPressureDrop.applyToElement(element);
					}

					if (heatingCapacity != null)
					{
						result &= heatingCapacity.applyToElement(element);
					}

					if (roomTemp != null)
					{
						result &= roomTemp.applyToElement(element);
					}

					// dTempByDevice is skipped when marked ignoreOptional, even if present.
					if (dTempByDevice != null && !dTempByDevice.ignoreOptional)
					{
						result &= dTempByDevice.applyToElement(element);
					}

					if (shuntPressureDrop != null)
					{
						result &= shuntPressureDrop.applyToElement(element);
					}

					if (shuntFlow != null)
					{
						result &= shuntFlow.applyToElement(element);
					}
				}

				// Properties from here on are applied whether or not the connection is paired.
				if (appliance != null)
				{
					result &= appliance.applyToElement(element);
				}

				if (minFlow != null)
				{
					result &= minFlow.applyToElement(element);
				}

				if (loadingUnit != null)
				{
					result &= loadingUnit.applyToElement(element);
				}

				if (coefficient != null)
				{
					result &= coefficient.applyToElement(element);
				}

				if (dischargeUnit != null)
				{
					result &= dischargeUnit.applyToElement(element);
				}

				if (sewerApplianceType != null)
				{
					result &= sewerApplianceType.applyToElement(element);
				}

				if (continuousFlow != null)
				{
					result &= ((CRevProductParameterProperty<int>) continuousFlow).applyToElement(element);
				}

				if (requiredPressure != null)
				{
					result &= requiredPressure.applyToElement(element);
				}

				if (givenPower != null)
				{
					result &= givenPower.applyToElement(element);
				}

				if (givenFlow != null)
				{
					result &= givenFlow.applyToElement(element);
				}

				if (useHigherHeatingValue != null)
				{
					result &= ((CRevProductParameterProperty<int>) useHigherHeatingValue).applyToElement(element);
				}
			}

			System.GC.KeepAlive(this);
			return result;
		}

		/// <summary>
		/// Marks the connection as paired with a second connector: stores its system and id and
		/// appends its description to groupName, e.g. "A" becomes "A / B". Calling it again
		/// replaces the pair and appends another description.
		/// </summary>
		public void addConnectorPair(CRevConnector connectorPair)
		{
			systemPair = new CRevProductSystemProperty(connectorPair);
			isPaired = true;
			groupName = groupName + " / " + connectorPair.description;
			if (connectorPair.connector.Domain == Domain.DomainPiping)
			{
				int classification = connectorPair.systemClassification();
				// The classification integer is cast to PipeSystemType only to take its name as
				// the title.
				titlePair = ((PipeSystemType)classification).ToString();
			}

			connectorIdPair = connectorPair.connector.Id;
			System.GC.KeepAlive(this);
		}

		private bool m_isPiping;

		/// <summary>
		/// Builds a connection from one connector. The title depends on the domain: piping uses the
		/// PipeSystemType name of the classification, HVAC uses the DuctSystemType name plus the
		/// assigned flow direction, and any other domain uses the MEPSystemClassification name.
		/// </summary>
		public static CRevProductConnection fromConnector(CRevConnector con)
		{
			if (con == null)
			{
				throw new ArgumentNullException("con");
			}

			CRevProductConnection cRevProductConnection = new CRevProductConnection();
			cRevProductConnection.groupName = con.description;
			int classification = con.systemClassification();
			if (con.connector.Domain == Domain.DomainPiping)
			{
				cRevProductConnection.title = ((PipeSystemType)classification).ToString();
				cRevProductConnection.m_isPiping = true;
			}
			else if (con.connector.Domain == Domain.DomainHvac)
			{
				cRevProductConnection.title = ((DuctSystemType)classification).ToString() + " " +
				                              con.connector.AssignedFlowDirection;
			}
			else
			{
				cRevProductConnection.title = ((MEPSystemClassification)classification).ToString();
			}

			cRevProductConnection.m_doc = con.owner.Document;
			cRevProductConnection.system = new CRevProductSystemProperty(con);
			// The cast throws InvalidCastException if the connector's owner is not a
			// FamilyInstance.
			FamilyInstance familyInstance = (FamilyInstance) con.owner;
			System.Guid guid = System.Guid.NewGuid();
			cRevProductConnection.m_guid = guid;
			cRevProductConnection.connectorId = con.connector.Id;
			return cRevProductConnection;
		}

		/// <summary>
		/// Protected, so the shown code creates instances only through fromConnector. It
		/// initialises the lists that applyToElement needs and sets a localized default group name.
		/// </summary>
		protected CRevProductConnection()
		{
			groupName = CRevString.localStr(63302, "Connection");
			parameterProperties = new List<CRevProductPropertyBase>();
			combinedConnections = new List<int>();
			isPrimaryCircuit = false;
			isSecondaryCircuit = false;
		}
	}
}
