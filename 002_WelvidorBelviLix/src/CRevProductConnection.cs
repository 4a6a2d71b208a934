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
		private string m_title;

		public string title
		{
			get
			{
				string result0 = m_title;
				return result0;
			}
			set
			{
				m_title = value;
			}
		}

		private string m_titlePair;

		public string titlePair
		{
			get
			{
				string result1 = m_titlePair;
				return result1;
			}
			set
			{
				m_titlePair = value;
			}
		}

		private System.Guid m_guid;

		/// <summary>
		/// Read-only here, and only assigned in fromConnector.
		/// </summary>
		public System.Guid uniqueId
		{
			get
			{
				System.Guid result2 = m_guid;
				return result2;
			}
		}

		private CRevProductSystemProperty m_system;

		public CRevProductSystemProperty system
		{
			get
			{
				CRevProductSystemProperty result3 = m_system;
				return result3;
			}
			set
			{
				m_system = value;
			}
		}

		private CRevProductSystemProperty m_systemPair;

		public CRevProductSystemProperty systemPair
		{
			get
			{
				CRevProductSystemProperty result4 = m_systemPair;
				return result4;
			}
			set
			{
				m_systemPair = value;
			}
		}

		private int m_connectorId;

		public int connectorId
		{
			get
			{
				int result5 = m_connectorId;
				return result5;
			}
			set
			{
				m_connectorId = value;
			}
		}

		private int m_connectorIdPair;

		public int connectorIdPair
		{
			get
			{
				int result6 = m_connectorIdPair;
				return result6;
			}
			set
			{
				m_connectorIdPair = value;
			}
		}

		/// <summary>
		/// Extra connector ids that share this connection's flow. Their count is the divisor used
		/// in applyToElement, plus one for the main connector.
		/// </summary>
		private List<int> m_combinedConnections;

		public List<int> combinedConnections
		{
			get
			{
				List<int> result7 = m_combinedConnections;
				return result7;
			}
			set
			{
				m_combinedConnections = value;
			}
		}

		private CRevMappedConnectorProperty m_flow;

		public CRevMappedConnectorProperty flow
		{
			get
			{
				CRevMappedConnectorProperty result8 = m_flow;
				return result8;
			}
			set
			{
				m_flow = value;
			}
		}

		private CRevProductBooleanParameterProperty m_isVavDevice;

		public CRevProductBooleanParameterProperty isVavDevice
		{
			get
			{
				CRevProductBooleanParameterProperty result9 = m_isVavDevice;
				return result9;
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
				CRevProductDoubleParameterProperty result10 = m_minimumFlow;
				return result10;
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
				CRevProductDoubleParameterProperty result11 = m_normalFlow;
				return result11;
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
				CRevProductDoubleParameterProperty result12 = m_boostFlow;
				return result12;
			}
			set
			{
				m_boostFlow = value;
			}
		}

		private CRevMappedConnectorProperty m_flow2;

		public CRevMappedConnectorProperty flow2
		{
			get
			{
				CRevMappedConnectorProperty result13 = m_flow2;
				return result13;
			}
			set
			{
				m_flow2 = value;
			}
		}

		private CRevMappedConnectorProperty m_hotFlow;

		public CRevMappedConnectorProperty hotFlow
		{
			get
			{
				CRevMappedConnectorProperty result14 = m_hotFlow;
				return result14;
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
				CRevMappedConnectorProperty result15 = m_coldFlow;
				return result15;
			}
			set
			{
				m_coldFlow = value;
			}
		}

		private CRevMappedConnectorProperty m_mappedPressureDrop;

		public CRevMappedConnectorProperty mappedPressureDrop
		{
			get
			{
				CRevMappedConnectorProperty result16 = m_mappedPressureDrop;
				return result16;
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
				CRevProductDoubleParameterProperty result17 = m_power;
				return result17;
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
				CRevProductDoubleParameterProperty result18 = m_pressureDrop;
				return result18;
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
				CRevProductDoubleParameterProperty result19 = m_givenPressureDrop;
				return result19;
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
				CRevProductDoubleParameterProperty result20 = m_heatingCapacity;
				return result20;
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
				CRevProductDoubleParameterProperty result21 = m_roomTemp;
				return result21;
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
				CRevProductDoubleParameterProperty result22 = m_dTempByDevice;
				return result22;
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
				CRevProductDoubleParameterProperty result23 = m_requiredPressure;
				return result23;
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
				CRevProductDoubleParameterProperty result24 = m_givenPower;
				return result24;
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
				CRevProductDoubleParameterProperty result25 = m_givenFlow;
				return result25;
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
				CRevProductBooleanParameterProperty result26 = m_useHigherHeatingValue;
				return result26;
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
				CRevProductDoubleParameterProperty result27 = m_shuntFlow;
				return result27;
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
				CRevProductDoubleParameterProperty result28 = m_shuntPressureDrop;
				return result28;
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
				CRevProductBooleanParameterProperty result29 = m_calculateDiffPressure;
				return result29;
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
				CRevProductBooleanParameterProperty result30 = m_diffPressureIncludeMeasurer;
				return result30;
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
				CRevProductParameterProperty<int> result31 = m_appliance;
				return result31;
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
				CRevProductDoubleParameterProperty result32 = m_coefficient;
				return result32;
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
				CRevProductDoubleParameterProperty result33 = m_loadingUnit;
				return result33;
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
				CRevProductDoubleParameterProperty result34 = m_minFlow;
				return result34;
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
				CRevProductBooleanParameterProperty result35 = m_continuousFlow;
				return result35;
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
				CRevProductDoubleParameterProperty result36 = m_dischargeUnit;
				return result36;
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
				CRevProductParameterProperty<int> result37 = m_sewerApplianceType;
				return result37;
			}
			set
			{
				m_sewerApplianceType = value;
			}
		}

		private bool m_isPaired;

		public bool isPaired
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool result38 = m_isPaired;
				return result38;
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
				bool result39 = m_isCooling;
				return result39;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				m_isCooling = value;
			}
		}

		/// <summary>
		/// True only for system codes 50 to 54 on the main connection. The pair is not consulted.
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
		/// The main system must be 21 or 22. An unpaired connection then counts, and a paired one
		/// counts only if its pair is also 21 or 22.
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

				bool result45;
				if (!isPaired)
				{
					result45 = true;
				}
				else if ((int)systemPair.systemTypeQpd != (int)21)
				{
					result45 = (int)systemPair.systemTypeQpd == (int)22;
				}
				else
				{
					System.GC.KeepAlive(this);
					result45 = true;
				}
				return result45;
			}
		}

		/// <summary>
		/// True only for an unpaired connection on system 21. Pairing with any system makes it
		/// false.
		/// </summary>
		public bool isColdWaterOnly
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool result46;
				if ((int)system.systemTypeQpd != (int)21)
				{
					result46 = false;
				}
				else
				{
					result46 = isPaired != true;
				}
				return result46;
			}
		}

		/// <summary>
		/// Domestic water is ruled out first. A main or pair code of 22 counts here only when the
		/// other side does not make the connection domestic water. When paired, both sides must be
		/// in the listed codes.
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

				bool result47 = false;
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
					if (!isPaired)
					{
						result47 = true;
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
						result47 = true;
					}
				}
				return result47;
			}
		}

		/// <summary>
		/// Looks only at the main system and ignores the pair.
		/// </summary>
		public bool isPipingSupply
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				int num;
				if ((int)system.systemTypeQpd != (int)11 &&
					(int)system.systemTypeQpd != (int)13 &&
					(int)system.systemTypeQpd != (int)14)
				{
					num = (((int)system.systemTypeQpd == (int)22) ? 1 : 0);
				}
				else
				{
					num = 1;
				}
				bool result49 = num != 0;
				System.GC.KeepAlive(this);
				return result49;
			}
		}

		private bool m_isFireHydrant;

		public bool isFireHydrant
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool result50 = m_isFireHydrant;
				return result50;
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
				bool result51 = m_isPrimaryCircuit;
				return result51;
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
				bool result52 = m_isSecondaryCircuit;
				return result52;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				m_isSecondaryCircuit = value;
			}
		}

		private string m_groupName;

		public string groupName
		{
			get
			{
				string result53 = m_groupName;
				return result53;
			}
			set
			{
				m_groupName = value;
			}
		}

		/// <summary>
		/// The document of the connector owner at creation time. applyToElement reads the document
		/// from the element it is given instead.
		/// </summary>
		private Document m_doc;

		public Document document
		{
			get
			{
				Document result54 = m_doc;
				return result54;
			}
		}

		/// <summary>
		/// Starts empty in the constructor and is not read by applyToElement.
		/// </summary>
		private List<CRevProductPropertyBase> m_parameterProperties;

		public List<CRevProductPropertyBase> parameterProperties
		{
			get
			{
				List<CRevProductPropertyBase> result55 = m_parameterProperties;
				return result55;
			}
			set
			{
				m_parameterProperties = value;
			}
		}

		/// <summary>
		/// Writes every value held here to the element's connectors and parameters. It returns
		/// false if any single write reports failure. A failure does not stop the remaining writes,
		/// because each result is combined with &amp;= and the loop carries on.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool applyToElement(Element element)
		{
			bool result56 = true;
			// A low starting value, so that any real flow set below replaces it when the maximum
			// is taken.
			double num = -9000000.0;
			CRevConnector cRevConnector = null;
			List<CSharedParamId> list = null;
			CRevConnector cRevConnector2 = null;
			CRevConnector cRevConnector3 = null;
			double num2 = default(double);
			CRevDocument cRevDocument = null;
			List<int> list2 = null;
			List<int>.Enumerator enumerator = default(List<int>.Enumerator);
			CRevElement cRevElement = new CRevElement(element);
			// Supplies the domestic water standard that decides whether the hot and cold flows
			// apply.
			cRevDocument = CRevDocument.get(element.Document);
			list2 = new List<int>();
			// The main connector comes first, then the combined ones. The same values are applied
			// to each in that order.
			list2.Add(connectorId);
			list2.AddRange(combinedConnections);
			enumerator = list2.GetEnumerator();
			int current;
			while (enumerator.MoveNext())
			{
				current = enumerator.Current;
				// Ids that do not match a connector on the element are skipped for the connector
				// writes only.
				cRevConnector = cRevElement.endConnectors.connectorById(current);
				if ((bool)cRevConnector)
				{
					// The hot and cold water flows are used only under domestic water standard 15.
					// Under any other standard, the connector falls through to the general flow
					// branch.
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
						num2 = 0.0;
						if (flow != null)
						{
							num2 = flow.revitUnitValue;
						}
						if (isVavDevice != null)
						{
							// The boost flow is taken directly only for a non-VAV device that has
							// a boost flow. Otherwise the largest of the minimum, normal and boost
							// flows that are set is used. For example, min 50, normal 120 and
							// boost 200 give 200.
							bool num3 = isVavDevice.value != 0 || boostFlow == null;
							if (!num3)
							{
								num2 = boostFlow.revitUnitValue;
							}
							else
							{
								// The maximum is reset for each connector, so one connector's
								// maximum does not carry over to the next.
								num = -9000000.0;
								if (minimumFlow != null && minimumFlow.revitUnitValue > num)
								{
									num = minimumFlow.revitUnitValue;
								}
								if (normalFlow != null && normalFlow.revitUnitValue > num)
								{
									num = normalFlow.revitUnitValue;
								}
								if (boostFlow != null && boostFlow.revitUnitValue > num)
								{
									num = boostFlow.revitUnitValue;
								}
								num2 = num;
							}
						}

						if (combinedConnections.Count != 0)
						{
							// A ventilation product that has the block-flow parameter takes the
							// whole flow on the element parameter. This applies instead of
							// splitting it over the connectors.
							if (isVentilation && cRevElement.isBelvilixProduct() &&
								cRevElement.Parameters.paramExists(CSharedParamId.m_ParamIsblockFlow))
							{
								cRevElement.Parameters.setValue(CSharedParamId.m_ParamIsblockFlow, num2);
							}
							else
							{
								// Splits the flow evenly over the main connector and every
								// combined connector. For example, 300 with two combined
								// connectors gives 300 / (2 + 1) = 100 on each.
								cRevConnector.setFlow(num2 / ((double)combinedConnections.Count + 1.0));
							}
						}
						else
						{
							cRevConnector.setFlow(num2);
						}
					}

					if (isVentilation && cRevElement.isBelvilixProduct())
					{
						if (isVavDevice != null)
						{
							// The four VAV parameters are added to the family together, and only
							// when the flag parameter is missing. The value writes below therefore
							// assume all four exist once this step has run.
							if (!cRevElement.Parameters.paramExists(CSharedParamId.m_ParamIsVavDevice))
							{
								list = new List<CSharedParamId>();
								list.Add(CSharedParamId.m_ParamIsVavDevice);
								list.Add(CSharedParamId.m_ParamVavDeviceMinFlow);
								list.Add(CSharedParamId.m_ParamVavDeviceNormFlow);
								list.Add(CSharedParamId.m_ParamVavDeviceMaxFlow);
								result56 &=
									CRevUtil.addSharedParametersToFamily(cRevElement, cRevDocument, list);
							}

							cRevElement.Parameters.setValue(CSharedParamId.m_ParamIsVavDevice,
								isVavDevice.value);
						}

						if (minimumFlow != null)
						{
							// The minimum and normal flows are written as zero when the device is
							// not VAV. The boost flow is always written as given.
							double value = ((isVavDevice != null && isVavDevice.value != 0)
								? minimumFlow.revitUnitValue
								: 0.0);
							cRevElement.Parameters.setValue(CSharedParamId.m_ParamVavDeviceMinFlow,
								value);
						}

						if (normalFlow != null)
						{
							double value2 = ((isVavDevice != null && isVavDevice.value != 0)
								? normalFlow.revitUnitValue
								: 0.0);
							cRevElement.Parameters.setValue(CSharedParamId.m_ParamVavDeviceNormFlow,
								value2);
						}

						if (boostFlow != null)
						{
							cRevElement.Parameters.setValue(CSharedParamId.m_ParamVavDeviceMaxFlow,
								boostFlow.revitUnitValue);
						}
					}

					// The system is applied only to connectors that are not yet connected, and not
					// when the system asks to be ignored. A connected connector keeps the system
					// it already belongs to.
					if (system != null && cRevConnector.connector.IsConnected == false &&
					    !system.ignoreSystemSet)
					{
						result56 &= system.applyToElement(cRevConnector, element);
					}
				}

				// This step and everything below it sit inside the per-connector loop. They run
				// once for every id in the list, even when that id has no matching connector on
				// the element.
				if (mappedPressureDrop != null)
				{
					cRevConnector2 =
						cRevElement.endConnectors.connectorById(mappedPressureDrop.connectorId);
					if ((bool)cRevConnector2)
					{
						cRevConnector2.setPressureDrop(mappedPressureDrop.revitUnitValue);
					}
				}

				// The pair connector gets its own system, and a cold-water flow under standard 15,
				// otherwise flow2. The paired-only parameters are written only in this branch.
				if (isPaired)
				{
					cRevConnector3 = cRevElement.endConnectors.connectorById(connectorIdPair);
					if ((bool)cRevConnector3)
					{
						result56 &= systemPair.applyToElement(cRevConnector3, element);
						if (coldFlow != null && cRevConnector3.systemClassification() == (int)MEPSystemClassification.DomesticColdWater &&
						    (int)cRevDocument.domesticWaterStandard == (int)15)
						{
							cRevConnector3.setFlow(coldFlow.revitUnitValue);
						}
						else if (flow2 != null)
						{
							cRevConnector3.setFlow(flow2.revitUnitValue);
						}
					}

					if (power != null)
					{
						result56 &= power.applyToElement(element);
					}

					if (pressureDrop != null)
					{
						result56 &= pressureDrop.applyToElement(element);
					}

					if (givenPressureDrop != null)
					{
						result56 &= givenPressureDrop.applyToElement(element);
					}

					if (heatingCapacity != null)
					{
						result56 &= heatingCapacity.applyToElement(element);
					}

					if (roomTemp != null)
					{
						result56 &= roomTemp.applyToElement(element);
					}

					// The temperature difference is skipped when it is marked as optional to
					// ignore.
					if (dTempByDevice != null && !dTempByDevice.ignoreOptional)
					{
						result56 &= dTempByDevice.applyToElement(element);
					}

					if (shuntPressureDrop != null)
					{
						result56 &= shuntPressureDrop.applyToElement(element);
					}

					if (shuntFlow != null)
					{
						result56 &= shuntFlow.applyToElement(element);
					}
				}

				if (appliance != null)
				{
					result56 &= appliance.applyToElement(element);
				}

				if (minFlow != null)
				{
					result56 &= minFlow.applyToElement(element);
				}

				if (loadingUnit != null)
				{
					result56 &= loadingUnit.applyToElement(element);
				}

				if (coefficient != null)
				{
					result56 &= coefficient.applyToElement(element);
				}

				if (dischargeUnit != null)
				{
					result56 &= dischargeUnit.applyToElement(element);
				}

				if (sewerApplianceType != null)
				{
					result56 &= sewerApplianceType.applyToElement(element);
				}

				if (continuousFlow != null)
				{
					// The boolean property is written through the int parameter path.
					result56 &= ((CRevProductParameterProperty<int>) continuousFlow).applyToElement(element);
				}

				if (requiredPressure != null)
				{
					result56 &= requiredPressure.applyToElement(element);
				}

				if (givenPower != null)
				{
					result56 &= givenPower.applyToElement(element);
				}

				if (givenFlow != null)
				{
					result56 &= givenFlow.applyToElement(element);
				}

				if (useHigherHeatingValue != null)
				{
					result56 &= ((CRevProductParameterProperty<int>) useHigherHeatingValue).applyToElement(element);
				}
			}

			System.GC.KeepAlive(this);
			return result56;
		}

		/// <summary>
		/// Each call replaces any earlier pair. The group name grows by " / description" on every
		/// call, so calling it twice appends twice. The pair title is set only for piping
		/// connectors. For other domains it keeps its previous value.
		/// </summary>
		public void addConnectorPair(CRevConnector connectorPair)
		{
			systemPair = new CRevProductSystemProperty(connectorPair);
			isPaired = true;
			groupName = groupName + " / " + connectorPair.description;
			if (connectorPair.connector.Domain == Domain.DomainPiping)
			{
				int num = connectorPair.systemClassification();
				titlePair = ((PipeSystemType)num).ToString();
			}

			connectorIdPair = connectorPair.connector.Id;
			System.GC.KeepAlive(this);
		}

		private bool m_isPiping;

		/// <summary>
		/// The only way shown to build an instance, because the constructor is protected. The title
		/// format depends on the connector domain: the piping system for piping, the duct system
		/// plus flow direction for HVAC, and the MEP classification otherwise.
		/// </summary>
		public static CRevProductConnection fromConnector(CRevConnector con)
		{
			if (con == null)
			{
				// Fails early, because every step below dereferences the connector.
				throw new ArgumentNullException("con");
			}

			CRevProductConnection cRevProductConnection = new CRevProductConnection();
			cRevProductConnection.groupName = con.description;
			int num = con.systemClassification();
			if (con.connector.Domain == Domain.DomainPiping)
			{
				cRevProductConnection.title = ((PipeSystemType)num).ToString();
				cRevProductConnection.m_isPiping = true;
			}
			else if (con.connector.Domain == Domain.DomainHvac)
			{
				cRevProductConnection.title = ((DuctSystemType)num).ToString() + " " +
				                              con.connector.AssignedFlowDirection;
			}
			else
			{
				cRevProductConnection.title = ((MEPSystemClassification)num).ToString();
			}

			cRevProductConnection.m_doc = con.owner.Document;
			cRevProductConnection.system = new CRevProductSystemProperty(con);
			// The cast throws InvalidCastException when the owner is not a FamilyInstance. A
			// connector on any other element type is rejected here.
			FamilyInstance familyInstance = (FamilyInstance) con.owner;
			// A fresh id on every call, so two connections built from the same connector never
			// share an id.
			System.Guid guid = System.Guid.NewGuid();
			cRevProductConnection.m_guid = guid;
			cRevProductConnection.connectorId = con.connector.Id;
			return cRevProductConnection;
		}

		/// <summary>
		/// Starts with empty lists so that applyToElement can add and count combined connections
		/// without null checks. The group name defaults to a localized label until fromConnector
		/// overwrites it.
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
