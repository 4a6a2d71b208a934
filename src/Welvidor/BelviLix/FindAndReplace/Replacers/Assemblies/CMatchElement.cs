/*
 * Wraps a Revit element that has exactly one electrical connector and derives the values used to
 * match it against other elements. These are its electrical system, the distribution system type
 * of that system's base equipment, voltage and pole count, a voltage range, and two text keys.
 * createIfSupported screens an element and returns null where the constructor would throw, or
 * where a power connector yields no electrical data. The constructor runs the init methods in a
 * fixed order because each reads what earlier ones set.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Welvidor.RevitAPI.Electrical;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace Welvidor.BelviLix.FindAndReplace.Replacers.Assemblies
{
	internal class CMatchElement
	{
		protected CRevElement m_element;

		protected CRevConnector m_connector;

		protected ElectricalSystem m_system;

		protected DistributionSysType m_distSystem;

		protected CEleData m_eleData;

		protected CVoltageRange m_voltageRange;

		/// <summary>
		/// Stays null until electricalDataStr is first read; it is then filled from the element's
		/// electrical data parameter.
		/// </summary>
		protected string m_eleDataStr;

		protected string m_connTypeId;

		protected string m_key1;

		protected string m_key2;

		public CRevElement element => m_element;

		public CRevConnector connector => m_connector;

		/// <summary>
		/// True only for the three power system types; any other ElectricalSystemType gives false.
		/// </summary>
		public bool isPowerConnector
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool result = false;
				switch (connector.connector.ElectricalSystemType)
				{
					case ElectricalSystemType.PowerBalanced:
					case ElectricalSystemType.PowerUnBalanced:
					case ElectricalSystemType.PowerCircuit:
						GC.KeepAlive(this);
						return true;
					default:
						return result;
				}
			}
		}

		public ElectricalSystem system => m_system;

		public DistributionSysType distSystem => m_distSystem;

		public CEleData eleData => m_eleData;

		public CVoltageRange voltageRange => m_voltageRange;

		public string electricalDataStr
		{
			get
			{
				// Read once; a missing parameter is cached as an empty string so later reads do
				// not query the element again.
				if (m_eleDataStr == null)
				{
					if (m_element != null)
					{
						m_element.Parameters.tryGetValue(BuiltInParameter.RBS_ELECTRICAL_DATA, ref m_eleDataStr);
					}
					if (m_eleDataStr == null)
					{
						m_eleDataStr = string.Empty;
					}
				}
				return m_eleDataStr;
			}
		}

		/// <summary>
		/// initConnectorTypeId always assigns this during construction, so the empty fallback
		/// matters only before that runs.
		/// </summary>
		public string connTypeId
		{
			get
			{
				if (m_connTypeId == null)
				{
					m_connTypeId = string.Empty;
				}
				return m_connTypeId;
			}
		}

		public string key1
		{
			get
			{
				if (m_key1 == null)
				{
					m_key1 = string.Empty;
				}
				return m_key1;
			}
		}

		public string key2
		{
			get
			{
				if (m_key2 == null)
				{
					m_key2 = string.Empty;
				}
				return m_key2;
			}
		}

		protected CMatchElement(CRevElement element)
		{
			CRevConnectorSet revConnectorSet = null;
			if (element == null)
			{
				throw new ArgumentException("element is null");
			}
			m_element = element;
			revConnectorSet = element.electricalConnectors;
			if (revConnectorSet == null)
			{
				throw new ArgumentException("element does not have electrical connectors");
			}
			// Both zero connectors and several connectors throw; exactly one is required.
			if (revConnectorSet.size != 1)
			{
				throw new ArgumentException("element must have only one electrical connector");
			}
			m_connector = revConnectorSet.connectorAt(0);
			if (m_connector == null)
			{
				throw new ArgumentException("null connector in the list");
			}
			initSystem();
			initDistSystem();
			initElectricalData();
			initVoltageRange();
			initConnectorTypeId();
			initKey1();
			initKey2();
		}

		/// <summary>
		/// Runs the constructor's checks without throwing. It also rejects an element in more than
		/// one electrical system, which initSystem would turn into an exception, and an element
		/// whose single system is null. Returns null for any unsupported element.
		/// </summary>
		public static CMatchElement createIfSupported(CRevElement elem)
		{
			CRevConnector cRevConnector;
			cRevConnector = null;
			FamilyInstance famInstance;
			famInstance = null;
			MEPModel mEPModel = null;
			IEnumerable<ElectricalSystem> enumerable = null;
			CMatchElement cMatchElement;
			cMatchElement = null;
			if (elem == null)
			{
				return null;
			}

			CRevConnectorSet aCRevConnectorSet = elem.electricalConnectors;
			if (aCRevConnectorSet == null)
			{
				return null;
			}

			if (aCRevConnectorSet.size != 1)
			{
				return null;
			}

			cRevConnector = aCRevConnectorSet.connectorAt(0);
			if (cRevConnector == null)
			{
				return null;
			}

			famInstance = elem.famInstance;
			if (famInstance != null)
			{
				mEPModel = famInstance.MEPModel;
				if (mEPModel != null)
				{
					enumerable = ElectricalUtils.GetAllElectricalSystems(mEPModel);
					if (enumerable != null)
					{
						// Count enumerates the sequence, and the second Count below enumerates it
						// again.
						if (Enumerable.Count(enumerable) > 1)
						{
							return null;
						}
						if (Enumerable.Count(enumerable) == 1)
						{
							foreach (ElectricalSystem electricalSystem in enumerable)
							{
								if (electricalSystem == null)
								{
									return null;
								}
							}
						}
					}
				}
			}
			cMatchElement = new CMatchElement(elem);
			// A power connector whose voltage could be read neither from its system nor from its
			// type parameters is not supported.
			if (cMatchElement.isPowerConnector && cMatchElement.eleData == null)
			{
				return null;
			}
			return cMatchElement;
		}

		/// <summary>
		/// Takes the only electrical system of the family instance. m_system stays null when the
		/// element is not a family instance, has no MEP model, or belongs to no system. A second
		/// system throws.
		/// </summary>
		protected void initSystem()
		{
			FamilyInstance famInstance;
			famInstance = null;
			MEPModel mEPModel = null;
			IEnumerable<ElectricalSystem> enumerable = null;
			m_system = null;
			if (element == null)
			{
				return;
			}

			famInstance = element.famInstance;
			if (famInstance == null)
			{
				GC.KeepAlive(this);
				return;
			}

			mEPModel = famInstance.MEPModel;
			if (mEPModel == null)
			{
				GC.KeepAlive(this);
				return;
			}

			enumerable = ElectricalUtils.GetAllElectricalSystems(mEPModel);
			if (enumerable == null)
			{
				GC.KeepAlive(this);
				return;
			}

			foreach (ElectricalSystem electricalSystem in enumerable)
			{
				if (m_system == null)
				{
					m_system = electricalSystem;
					continue;
				}
				throw new ArgumentException("element is in more than one electrical system");
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Follows system, then base equipment, then its distribution system parameter, then that
		/// element in the equipment's document. Any missing or invalid link leaves m_distSystem
		/// null, and so does an element of another type through the as cast.
		/// </summary>
		protected void initDistSystem()
		{
			FamilyInstance baseEquipment;
			baseEquipment = null;
			ElementId value;
			value = null;
			m_distSystem = null;
			if (system == null)
			{
				return;
			}

			baseEquipment = system.BaseEquipment;
			if (baseEquipment == null)
			{
				GC.KeepAlive(this);
				return;
			}

			value = null;
			CElementParameters cElementParameters = new CElementParameters(baseEquipment);
			if (!cElementParameters.tryGetValue(BuiltInParameter.RBS_FAMILY_CONTENT_DISTRIBUTION_SYSTEM, ref value))
			{
				GC.KeepAlive(this);
				return;
			}

			if (value == null)
			{
				GC.KeepAlive(this);
				return;
			}

			if (value == ElementId.InvalidElementId)
			{
				GC.KeepAlive(this);
				return;
			}

			m_distSystem = baseEquipment.Document.GetElement(value) as DistributionSysType;
			GC.KeepAlive(this);
		}

		/// <summary>
		/// The system's voltage and pole count take precedence. Only elements outside any system
		/// fall back to the type parameters, where getElectricalData may return null.
		/// </summary>
		protected void initElectricalData()
		{
			m_eleData = null;
			if (!isPowerConnector)
			{
				return;
			}

			if (system != null)
			{
				m_eleData = new CEleData(system.Voltage.ToVoltage(), system.PolesNumber);
				GC.KeepAlive(this);
				return;
			}

			m_eleData = getElectricalData(element);
		}

		/// <summary>
		/// One pole uses the line-to-ground voltage type and 2 or 3 poles use line-to-line. For
		/// example, 3 poles with a distribution system take its line-to-line MinValue and MaxValue.
		/// Any other pole count, or no distribution system, falls back to
		/// CVoltageRange(eleData.voltage, 15).
		/// </summary>
		protected void initVoltageRange()
		{
			VoltageType voltageType = null;
			m_voltageRange = null;
			if (!isPowerConnector)
			{
				return;
			}

			if (eleData == null)
			{
				return;
			}

			voltageType = null;
			if (distSystem != null)
			{
				if (eleData.numOfPoles == 1)
				{
					voltageType = distSystem.VoltageLineToGround;
				}
				else if (eleData.numOfPoles == 2 || eleData.numOfPoles == 3)
				{
					voltageType = distSystem.VoltageLineToLine;
				}
			}
			if (voltageType != null)
			{
				m_voltageRange = new CVoltageRange(voltageType.MinValue, voltageType.MaxValue);
			}
			else
			{
				m_voltageRange = new CVoltageRange(eleData.voltage, 15);
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Power connectors get "st=" plus the system type number followed directly by "np=" and
		/// the pole count. For 3 poles this ends in "np=3", with no separator between the parts.
		/// Other connectors get only the "st=" part. A power connector without electrical data
		/// keeps an empty id.
		/// </summary>
		protected void initConnectorTypeId()
		{
			StringBuilder stringBuilder;
			StringBuilder stringBuilder2;
			stringBuilder2 = null;
			stringBuilder = null;
			m_connTypeId = string.Empty;
			ElectricalSystemType elecSystemType = connector.connector.ElectricalSystemType;
			switch (elecSystemType)
			{
				case ElectricalSystemType.PowerBalanced:
				case ElectricalSystemType.PowerUnBalanced:
				case ElectricalSystemType.PowerCircuit:
					if (eleData != null)
					{
						stringBuilder = new StringBuilder();
						stringBuilder.Append("st=");
						stringBuilder.Append(((int)elecSystemType).ToString());
						stringBuilder.Append("np=");
						stringBuilder.Append(eleData.numOfPoles.ToString());
						m_connTypeId = stringBuilder.ToString();
					}
					break;
				default:
					stringBuilder2 = new StringBuilder();
					stringBuilder2.Append("st=");
					stringBuilder2.Append(((int)elecSystemType).ToString());
					m_connTypeId = stringBuilder2.ToString();
					break;
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Without a system, or with a null or invalid id, the value stays 0. Every element outside
		/// any system therefore shares key1 "sy=0".
		/// </summary>
		protected void initKey1()
		{
			StringBuilder stringBuilder;
			stringBuilder = null;
			m_key1 = string.Empty;
			long value;
			value = 0L;
			if (system != null && system.Id != null && system.Id != ElementId.InvalidElementId)
			{
				value = ElemId.GetValue(system.Id);
			}
			stringBuilder = new StringBuilder();
			stringBuilder.Append("sy=");
			stringBuilder.Append(value.ToString());
			m_key1 = stringBuilder.ToString();
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Must run after initConnectorTypeId, since it embeds connTypeId. With PartTypeQpd 5,
		/// riAmount 2 and no OptionalData, the result is "ct=(" plus connTypeId plus
		/// ")pc=5ri=2sc=".
		/// </summary>
		protected void initKey2()
		{
			StringBuilder stringBuilder;
			string text;
			stringBuilder = null;
			text = null;
			m_key2 = string.Empty;
			int partTypeQpd = element.PartTypeQpd;
			int riAmount = element.riAmount;
			text = null;
			if (!element.Parameters.tryGetValue(CSharedParamId.OptionalData, ref text) || text == null)
			{
				text = string.Empty;
			}
			stringBuilder = new StringBuilder();
			stringBuilder.Append("ct=(");
			stringBuilder.Append(connTypeId);
			stringBuilder.Append(")");
			stringBuilder.Append("pc=");
			stringBuilder.Append(partTypeQpd.ToString());
			stringBuilder.Append("ri=");
			stringBuilder.Append(riAmount.ToString());
			stringBuilder.Append("sc=");
			stringBuilder.Append(text);
			m_key2 = stringBuilder.ToString();
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Both the pole count and the voltage, in volts, must be read from the type parameters.
		/// The pole count is read first; if it is missing, the voltage is never read. Missing
		/// either value gives null.
		/// </summary>
		protected static CEleData getElectricalData(CRevElement elem)
		{
			CEleData result;
			if (elem == null)
			{
				throw new ArgumentException("elem is null");
			}
			int value;
			double value2;
			value = 0;
			value2 = 0.0;
			if (!elem.TypeParameters.tryGetValue(CSharedParamId.VoltagePoleCount, ref value))
			{
				value = 0;
			}
			else if (!elem.TypeParameters.tryGetValue(CSharedParamId.Voltage, ref value2, UnitTypeId.Volts))
			{
				value2 = 0.0;
			}
			else
			{
				result = new CEleData(value2, value);
				return result;
			}
			result = null;
			return result;
		}

		/// <summary>
		/// Both outputs are reset first, so every false return leaves 0 and an empty string. "V/"
		/// must start at index 2 or later, with at least two characters after it. The character
		/// after "V/" must be a digit from 1 to 3. For example, "120V/1ph" finds "V/" at 3 and
		/// yields voltage "120V" and 1 pole. "120V/1" fails because only one character follows
		/// "V/".
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		protected static bool parseElectricalData(string eleDataStr, ref int numOfPoles, ref string voltage)
		{
			numOfPoles = 0;
			voltage = string.Empty;
			if (string.IsNullOrEmpty(eleDataStr))
			{
				return false;
			}
			int num = eleDataStr.IndexOf("V/");
			if (num < 0 || num >= eleDataStr.Length)
			{
				return false;
			}
			if (num < 2 || num > eleDataStr.Length - 4)
			{
				return false;
			}
			if (!char.IsDigit(eleDataStr[num + 2]))
			{
				return false;
			}
			voltage = eleDataStr.Substring(0, num + 1);
			if (voltage.Length <= 0)
			{
				return false;
			}
			if (!int.TryParse(eleDataStr.Substring(num + 2, 1), out numOfPoles))
			{
				return false;
			}

			if (numOfPoles < 1 || numOfPoles > 3)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Never returns null. A null parameter set, a missing parameter, a parameter without a
		/// value, or a null value string all give an empty string.
		/// </summary>
		protected static string getParamAsString(CElementParameters @params, Welvidor.RevitCommonUtils.CSharedParamId paramId)
		{
			string result;
			if (@params == null)
			{
				return string.Empty;
			}

			CParameter cParameter = @params.parameter(paramId);
			if (cParameter == null)
			{
				return string.Empty;
			}

			if (!cParameter.hasValue)
			{
				return string.Empty;
			}
			string empty = string.Empty;
			empty = cParameter.asValueString();
			if (empty == null)
			{
				return string.Empty;
			}
			result = empty;
			return result;
		}
	}
}
