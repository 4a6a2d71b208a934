/*
 * Models a heating or cooling substation as a pipe device whose connectors are grouped into
 * primary, secondary, expansion and circulation circuits. installationProperties adds a mechanical
 * group with volume unless the station is gas operated, then an identity group, then the groups
 * from CRevPipeDevice. CRevPipeDevice skips its own mechanical group here because this part class
 * is PCI_HSWSTAT. getConnectionProperties prefixes group names in MC mode. For piping connectors,
 * it adds domestic hot water inputs on one connection point or a mapped pressure drop on the
 * others.
 */
using System;
using System.Collections.Generic;

using Welvidor.RevitCommonUtils;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
	/// <summary>
    /// CRevSubstation class represents the Heat / Cooling station.
	/// </summary>
	public class CRevSubstation : CRevPipeDevice
	{
		#region Private members ----------------------------------------------------
		
		/// <summary>
		/// When true, installationProperties omits the mechanical group with volume.
		/// </summary>
		private bool m_isGasOperated;
		#endregion // Private members -----------------------------------------------
		
		
		/// <summary> 
		/// Constructs CRevSubstation objects.
		/// </summary>
		public CRevSubstation() 
		{ 
			try
			{
				classification.partClassId = CQpd.partClassId.PCI_HSWSTAT;
				isGasOperated = false;
			}

			catch
			{
				Dispose(true);
				throw;
			}
			
		}


		public bool isGasOperated
		{
			get
			{
				return m_isGasOperated;
			}

			set
			{
				m_isGasOperated = value;
			}
		}


		public override List<CRevProductPropertyGroup> installationProperties(CRevDocument rdoc)
		{
			List<CRevProductPropertyGroup> p = null;
			List<CRevProductPropertyGroup> pbase;
			CRevProductPropertyGroup g;

			g = null;
			p = null;
			pbase = null;

			p = new List<CRevProductPropertyGroup>();

			if (!this.isGasOperated)
			{
				g = mechanicalGroupWithVolume();
				p.Add(g);
			}

			g = new CRevProductPropertyGroup(CRevProductPropertyGroupType.Identity);
			initInstallationCodeProperty(rdoc, ref g, CQpd.partClassId.PCI_CISFB_CODE, CMrvVariableData.groupFlag.DGF_INSTALLATION_CODE_PCI_CISFB);
			initStatusCodeProperty(rdoc, ref g);
			p.Add(g);

			pbase = base.installationProperties(rdoc);
			p.AddRange(pbase);
			GC.KeepAlive(this);
			return p;
		}

		public override void getConnectionProperties(CRevConnector con, CRevProductConnection prCon)
		{
			int prEnum;
			CRevConnector checker;
			string pressureDropName;
			double pressureDrop;
			CRevProductElement elem;
			CRevProductDoubleParameterProperty prop = null;
			CRevDocument rdoc = null;

			checker = null;
			elem = null;
			pressureDropName = "";

			base.getConnectionProperties(con, prCon);

			prEnum = con.connectionPointId;
			if (isMC)
			{
				if (con.connectorInfo != null)
				{
					// Order matters: a primary circuit is checked first. Next, any function id
					// outside 44 to 51 is secondary, 50 and 51 are expansion, and 44 and 45 are
					// circulation. Ids 46 to 49 keep the base name unchanged. Example: function id
					// 47 on a non-primary connector gets no prefix.
					if (con.isPrimaryCircuit)
					{
						prCon.groupName = CRevString.localStr(63582, "Primary: ") + prCon.groupName;
						prCon.isPrimaryCircuit = true;
					}
					else if (con.connectorInfo.qpdFunctionId < 44 ||
							 con.connectorInfo.qpdFunctionId > 51)
					{
						prCon.groupName = CRevString.localStr(63584, "Secondary: ") + prCon.groupName;
						prCon.isSecondaryCircuit = true;
					}
					else if (con.connectorInfo.qpdFunctionId == 50 ||
							 con.connectorInfo.qpdFunctionId == 51)
					{
						prCon.groupName = CRevString.localStr(63588, "Expansion: ") + prCon.groupName;
					}
					else if (con.connectorInfo.qpdFunctionId == 44 ||
							 con.connectorInfo.qpdFunctionId == 45)
					{
						prCon.groupName = CRevString.localStr(63590, "Circulation: ") + prCon.groupName;
					}
				}
				else
				{
					// Without connector info, the connection point id alone picks the prefix. 321,
					// 351 and 501 are primary, and ids not listed keep the base name.
					if (prEnum == 321 ||
						prEnum == 351)
					{
						prCon.groupName = CRevString.localStr(63582, "Primary: ") + prCon.groupName;
					}
					if (prEnum == 322 ||
						prEnum == 352)
					{
						prCon.groupName = CRevString.localStr(63584, "Secondary: ") + prCon.groupName;
					}
					if (prEnum == 421 ||
						prEnum == 441)
					{
						prCon.groupName = CRevString.localStr(63586, "Secondary Water: ") + prCon.groupName;
					}
					if (prEnum == 323)
					{
						prCon.groupName = CRevString.localStr(63588, "Expansion: ") + prCon.groupName;
					}
					if (prEnum == 461)
					{
						prCon.groupName = CRevString.localStr(63590, "Circulation: ") + prCon.groupName;
					}
					if (prEnum == 501)
					{
						prCon.groupName = CRevString.localStr(63582, "Primary: ") + prCon.groupName;
					}
				}
			}

			if (con.connector.Domain == Domain.DomainPiping)
			{
				// Connection point 501 in a DHW system gets given flow, power and a design inlet
				// pressure limited to 0 through CQpd.maxPressure instead of a mapped pressure
				// drop.
				if(prEnum == 501 && 
					con.systemClassification() == (int)(CQpd.systemClassificationId.SYSCLA_DHW))
				{
					prCon.givenFlow = new CRevProductDoubleParameterProperty(CRevString.localStr(63314, "Flow"),
						CSharedParamId.SP_DHW_GIVEN_FLOW,
						SpecTypeId.Flow);

					prCon.givenPower = new CRevProductDoubleParameterProperty(CRevString.localStr(63336, "Power"),
						CSharedParamId.SP_DHW_GIVEN_HEATING,
						SpecTypeId.HvacPower);

					prop = new CRevProductDoubleParameterProperty(CRevString.localStr(63622, "Design inlet pressure"),
						CSharedParamId.SP_DHW_GIVEN_PRESSURE_DROP,
						SpecTypeId.PipingPressure);
					prop.setMinMax(0, CQpd.maxPressure.value);
					prCon.requiredPressure = prop;

					prCon.parameterProperties.Add(prCon.givenFlow);
					prCon.parameterProperties.Add(prCon.givenPower);
					prCon.parameterProperties.Add(prCon.requiredPressure);
					rdoc = CRevDocument.get(prCon.document);
					// The higher-heating-value switch is offered only under the DVGW gas standard
					// and defaults to 0.
					if (rdoc.gasStandard == (int)CQpd.gasStandard.QPD_GAS_STANDARD_DVGW)
					{
						prCon.useHigherHeatingValue = new CRevProductBooleanParameterProperty(CRevString.localStr(70036, "Use higher heating value"),
							CSharedParamId.SP_DHW_USE_HIGHER_HEATING_VALUE);
						prCon.useHigherHeatingValue.setDefaultValue(0);
						prCon.parameterProperties.Add(prCon.useHigherHeatingValue);
					}
				}

				else
				{
					// Set pressure drop info if available
					pressureDropName = "";
					if (prEnum == 421 ||
						prEnum == 441)
					{
						pressureDropName = CRevString.localStr(63660, "Pressure Drop Secondary Domestic Water");
					}
					else
					{
						pressureDropName = CRevString.localStr(63335, "Pressure Drop");
					}
					pressureDrop = 0.0;
					// A mapped pressure drop is created only when the value can be read from the
					// connector and written back to it.
					if (con.getPressureDrop(ref pressureDrop) && con.setPressureDrop(pressureDrop))
					{
						prCon.mappedPressureDrop = new CRevMappedConnectorProperty(
							pressureDropName,
							con.connector.Id,
							SpecTypeId.PipingPressure);
					}
					// Add also from crosspairs
					if (prCon.isPaired && prCon.mappedPressureDrop == null)
					{
						// The paired connector is looked up on the same owner by connectorIdPair.
						// It is used only if it resolves and is a piping connector, and it gets
						// the same label.
						elem = new CRevProductElement(con.owner);

						checker = elem.endConnectors.connectorById(prCon.connectorIdPair);
						if ((bool)checker)
						{
							if (checker.connector.Domain == Domain.DomainPiping)
							{
								if (checker.getPressureDrop(ref pressureDrop) && checker.setPressureDrop(pressureDrop))
								{
									prCon.mappedPressureDrop = new CRevMappedConnectorProperty(
										pressureDropName,
										checker.connector.Id,
										SpecTypeId.PipingPressure);
								}
							}
						}
					}
				}
			}
			GC.KeepAlive(this);
		}
	}
}
