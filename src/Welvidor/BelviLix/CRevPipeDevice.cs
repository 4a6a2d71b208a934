/*
 * Models a piping device with a main coil and, in four-way valves, a cooling coil, plus up to four
 * MEP systems held as raw pointers into CMrv data. fetchMrvData or fetchProjectData calls
 * createCoil, initSystemInfo picks the systems, and setInstallationData stores the offset.
 * setInstanceParameters then writes coil capacities, flows, pressure drops, the offset and system
 * membership onto the Revit instance. getConnectionProperties builds heating or cooling parameter
 * properties for each connector, and installationProperties assembles the property groups for the
 * device. GC.KeepAlive calls keep the managed object reachable up to those points while native
 * pointers are read.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
	/// <summary>
	/// Represents general pipe device taking part of pipe systems.
	/// 
	/// Subclasses of CRevPipeDevice are typically used with
	/// classes CMrvDeviceCoil and CMrvSystem that represent 
	/// generic model of pipe device.
	///   
	/// </summary>
	public unsafe partial class CRevPipeDevice : CRevProduct	
	{
		/// <summary>
		/// Main-circuit coil whose nominal values feed the SP_HEATING_* instance parameters and
		/// whose connection points feed on-demand connector setup. setInstanceParameters checks it
		/// for null before each use.
		/// </summary>
		protected CMrvDeviceCoil* m_coil = null;
		/// <summary>
		/// Its nominal values feed the SP_COOLING_* instance parameters.
		/// </summary>
		protected CMrvDeviceCoil* m_coolingCoil = null;     // Available in 4-way valves only
		
		/// <summary>
		/// These systems are joined in setInstanceParameters, which skips any that are null or have
		/// system id 99. initSystemInfo fills them from a CMrvSystemArray.
		/// </summary>
		protected CMrvSystem* m_supplySystem = null;
		protected CMrvSystem* m_returnSystem = null;
		protected CMrvSystem* m_coolingSupplySystem = null;
		protected CMrvSystem* m_coolingReturnSystem = null;

		/// <summary>
		/// Gates writing the free-host offset in setInstanceParameters. Defaults to true.
		/// </summary>
		protected bool m_allowOffsetChange = true;

		/// <summary>
		/// Exposed only through valveInfo. The constructor sets it to null and nothing here assigns
		/// it.
		/// </summary>
		protected CMrvRadiatorValveInfo* m_valveInfo = null;
		

		/// <summary>
		/// Constructs CRevPipeDevice objects.
		/// </summary>
		public CRevPipeDevice() 
		{ 
			// If initialisation throws, the partly built object is disposed before the exception
			// is rethrown.
			try
			{
				m_supplySystem = null;
				m_returnSystem = null;
				m_coolingSupplySystem = null;
				m_coolingReturnSystem = null;

				m_coil = null;
				m_coolingCoil = null;

				m_valveInfo = null;

				classification.partClassId = CQpd.partClassId.PCI_PIPE_DEVICE;
				m_allowOffsetChange = true;
			}

			catch
			{
				Dispose(true);
				throw;
			}
			
		}


		/// <summary>
		/// Pipe devices cannot be placed in a grid pattern unless a subclass overrides this again.
		/// </summary>
		public override bool isGridInstallationAllowed
		{
			get
			{
				return false;
			}
		}


		public override string symbolName
		{
			get
			{
				return base.symbolName;
			}
		}



		public unsafe CMrvRadiatorValveInfo* valveInfo
		{
			get
			{
				return m_valveInfo;
			}
		}


		public unsafe CMrvSystem* supplySystem
		{
			get
			{
				return m_supplySystem;
			}

			set
			{
				m_supplySystem = value;
			}
		}


		public unsafe CMrvSystem* returnSystem
		{
			get
			{
				return m_returnSystem;
			}

			set
			{
				m_returnSystem = value;
			}
		}


		/// <summary>
		/// Supply system of cooling coil of four-way valves.
		/// </summary>
		public unsafe CMrvSystem* coolingSupplySystem
		{
			get
			{
				return m_coolingSupplySystem;
			}

			set
			{
				m_coolingSupplySystem = value;
			}
		}


		/// <summary>
		/// Return system of cooling coil of four-way valves.
		/// </summary>
		public unsafe CMrvSystem* coolingReturnSystem
		{
			get
			{
				return m_coolingReturnSystem;
			}

			set
			{
				m_coolingReturnSystem = value;
			}
		}


		public virtual bool allowOffsetChange
		{
			get
			{
				return m_allowOffsetChange;
			}

			set
			{
				m_allowOffsetChange = value;
			}
		}


		/// <summary>
		/// True when the cooling coil's type flag is COIL_COOLING or COIL_BOTH. It reads through
		/// the coolingCoil pointer, so it expects a coil to be present.
		/// </summary>
		public unsafe bool hasCoolingCoil
		{
			get
			{
				bool result = ((coolingCoil->typeFlag() == CMrvDeviceCoil.coilTypeFlag.COIL_COOLING) ||
					(coolingCoil->typeFlag() == CMrvDeviceCoil.coilTypeFlag.COIL_BOTH));            // 4-way valve coil has cooling & heating circuits
				GC.KeepAlive(this);
				return result;
			}
		}


		/// <summary>
		/// Only COIL_HEATING counts, so a coil flagged COIL_BOTH reports false here even though
		/// hasCoolingCoil accepts that flag.
		/// </summary>
		public virtual unsafe bool hasHeatingCoil
		{
			get
			{
				bool result = (coil->typeFlag() == CMrvDeviceCoil.coilTypeFlag.COIL_HEATING);
				GC.KeepAlive(this);
				return result;
			}
		}


		/// <summary>
		/// Initializes symbol parameter values.
		/// </summary>
		/// <param name="productSymbol"> Symbolic family instance which parameters are to be set </param>
		/// <returns></returns>
		public override bool setSymbolParameters(CRevElement productSymbol)
		{
			bool result = true;
			result = base.setSymbolParameters(productSymbol);
			return result;
		}

		
		/// <summary>
		/// Initializes PipeDevice instance parameter values.
		/// </summary>
		/// <param name="productInstance">
		/// An instance of this PipeDevice object. New PipeDevice does not contain
		/// instance family.
		/// The new family instance is returned by realize() method.
		/// </param>
		/// <returns>
		/// </returns>
		public override unsafe bool setInstanceParameters(CRevElement productInstance)
		{
			// b tracks whether every system assignment succeeded. checker collects connector
			// descriptions from both coils for on-demand families.
			bool b = false;
			List<CRevFamilyConnector> checker = null;

			// The base result is ignored; the return value depends only on the system assignments
			// below.
			base.setInstanceParameters(productInstance);

			// Values are passed in watts, litres per second and kilopascals, and the UnitTypeId
			// argument tells Revit how to convert them to internal units.
			if (m_coil != null)
			{
				// Main circuit coil
				productInstance.Parameters.setValue(CSharedParamId.SP_HEATING_CAPACITY, m_coil->nominalCapacity(), UnitTypeId.Watts);
				productInstance.Parameters.setValue(CSharedParamId.SP_HEATING_FLOW, m_coil->nominalFlow(), UnitTypeId.LitersPerSecond);
				productInstance.Parameters.setValue(CSharedParamId.SP_HEATING_PRESSURE_DROP, m_coil->nominalPressureDrop(), UnitTypeId.Kilopascals);

				// Only set nominal inlet temp if it has been initialized.
				if (m_coil->minimumInflowTemp() > 0 && productInstance.Parameters.paramExists(CSharedParamId.SP_HEATING_DESIGN_INLET_TEMPERATURE))
					productInstance.Parameters.setValue(CSharedParamId.SP_HEATING_DESIGN_INLET_TEMPERATURE, m_coil->minimumInflowTemp(), UnitTypeId.Celsius);
			}

			if (m_coolingCoil != null)
			{
				productInstance.Parameters.setValue(CSharedParamId.SP_COOLING_CAPACITY, m_coolingCoil->nominalCapacity(), UnitTypeId.Watts);
				productInstance.Parameters.setValue(CSharedParamId.SP_COOLING_FLOW, m_coolingCoil->nominalFlow(), UnitTypeId.LitersPerSecond);
				productInstance.Parameters.setValue(CSharedParamId.SP_COOLING_PRESSURE_DROP, m_coolingCoil->nominalPressureDrop(), UnitTypeId.Kilopascals);

				// Only set nominal inlet temp if it has been initialized.
				if (m_coolingCoil->minimumInflowTemp() > 0 && productInstance.Parameters.paramExists(CSharedParamId.SP_COOLING_DESIGN_INLET_TEMPERATURE))
					productInstance.Parameters.setValue(CSharedParamId.SP_COOLING_DESIGN_INLET_TEMPERATURE, m_coolingCoil->minimumInflowTemp(), UnitTypeId.Celsius);
			}

			// The offset comes from m_offset_mm, which setInstallationData sets. Face-based
			// families are excluded, and allowOffsetChange can switch the write off.
			if (this.allowOffsetChange && !CRevElement.isFaceBased(this.familySymbol.Family))
			{
				productInstance.Parameters.setValue(BuiltInParameter.INSTANCE_FREE_HOST_OFFSET_PARAM, m_offset_mm, UnitTypeId.Millimeters);
			}

			// Each system is attempted even after an earlier one fails. A null return from
			// addToSystem marks failure without stopping the remaining additions.
			b = true;

			// Allow also systems with undefined system ids (set to 99)
			if (m_supplySystem != null && m_supplySystem->sysId() != 99)
			{
				if (productInstance.addToSystem(new CRevSystemData(m_supplySystem)) == null)
					b = false;
			}

			if (m_returnSystem != null && m_returnSystem->sysId() != 99)
			{
				if (productInstance.addToSystem(new CRevSystemData(m_returnSystem)) == null)
					b = false;
			}

			if (m_coolingSupplySystem != null && m_coolingSupplySystem->sysId() != 99)
			{
				if (productInstance.addToSystem(new CRevSystemData(m_coolingSupplySystem)) == null)
					b = false;
			}

			if (m_coolingReturnSystem != null && m_coolingReturnSystem->sysId() != 99)
			{
				if (productInstance.addToSystem(new CRevSystemData(m_coolingReturnSystem)) == null)
					b = false;
			}

			// Any failed system assignment returns false here, so the on-demand connector setup
			// below does not run.
			if (!b)
			{
				GC.KeepAlive(this);
				return false;
			}



			// For on-demand families, connectors built from both coils' connection points are
			// applied to the family instance. The document is then regenerated so the updated
			// connectors take effect.
			if (isOndemand)
			{
				checker = new List<CRevFamilyConnector>();
				if (m_coil != null)
				{	
					CRevUtil.connPointsToRfaConnectors(m_coil, ref checker, false);
				}
				if(m_coolingCoil != null)
				{
					CRevUtil.connPointsToRfaConnectors(m_coolingCoil, ref checker, false);
				}
				Welvidor.RevitCommonUtils.CFamilyCreator.setPipeConnectorParams(
					productInstance.famInstance,
					checker);
				productInstance.OwnerDocument.Regenerate(); // Locations of fittings based on updated connectors' face orientation
			}

			GC.KeepAlive(this);

			return true;
		}



		public override unsafe bool setInstallationData(CMrvDeviceInstallationInfo* iData)
		{
			if (!base.setInstallationData(iData))
				return false;

			// Reached only when the base accepts the data. The offset stored here is written later
			// by setInstanceParameters.
			m_offset_mm = iData->offset().millimeters();

			GC.KeepAlive(this);
			return true;
		}

		public override bool updateInstanceParameters(
			CRevProductElement prElem, 
			List<int> datasetParameterSelection)
		{
			// Because of the |= below, the method reports true if either the base update or the
			// piping pressure-drop update reports true.
			bool success = base.updateInstanceParameters(prElem, datasetParameterSelection);

			// Piping pressure drop parameters
			success |= updatePipingPressureDropParameters(prElem, datasetParameterSelection);

			return success;
		}


		#region BelviLix methods ----------------------------------------------------

		/// <summary>
		/// Fetches MEP system information for the device from a CMrvProject.
		/// </summary>
		/// <param name="activePrj">Virtual project to fetch data from.</param>
		/// <param name="pcId">Qpd partclass id of the device. Must match with the device type.</param>
		/// <param name="familyId">Id of Revit family that the device has been loaded into.</param>
		/// <param name="prId">Id of the device's entry in Qpd database.</param>
		/// <param name="familyName">Name of the device's Revit family.</param>
		/// <returns>Returns true. Failure of device fetch isn't expected here.</returns>
		public override unsafe bool fetchMrvData(CMrvProject *activePrj, CQpd.partClassId pcId, string familyId, string prId, string familyName)
		{
			// The base result is ignored and true is always returned. Floor heating and wall or
			// ceiling heating classes skip createCoil, so no coil is created for them here.
			base.fetchMrvData(activePrj, pcId, familyId, prId, familyName);

			if (classification.partClassId != CQpd.partClassId.PCI_FLOOR_HEATING_DEVICE &&
				classification.partClassId != CQpd.partClassId.PCI_HEATING_WALL_OR_CEILING)
			{
				createCoil(activePrj);
			}
			return true;
		}

		public override unsafe void fetchProjectData(FamilySymbol fs)
		{
			CRevDocument rdoc = null;

			base.fetchProjectData(fs);

			rdoc = CRevDocument.get(fs.Document);

			// Applies the same coil rule as fetchMrvData, but the project comes from the family
			// symbol's document through CRevDocument.get.
			if (classification.partClassId != CQpd.partClassId.PCI_FLOOR_HEATING_DEVICE &&
				classification.partClassId != CQpd.partClassId.PCI_HEATING_WALL_OR_CEILING)
			{
				createCoil(rdoc.virtualData.project);
			}
			GC.KeepAlive(this);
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

			// Only devices still classed as the generic PCI_PIPE_DEVICE get the mechanical group
			// here; subclasses with their own part class, such as CRevSubstation, add it
			// themselves. The resulting order is mechanical group (if any), identity group, then
			// the base groups.
			if (classification.partClassId == CQpd.partClassId.PCI_PIPE_DEVICE)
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


		/// <summary>
		/// Cooling systems are looked up at pipeSystemIndex and pipeSystemIndex + 1, heating
		/// systems at + 2 and + 3, with supply using 7 and return using 8 as the second argument.
		/// Example: index 4 with both capacities positive looks up 4 and 5 for cooling, then 6 and
		/// 7 for heating.
		/// </summary>
		public unsafe void initSystemInfo(CMrvSystemArray* sysArray, int pipeSystemIndex)
		{
			CMrvSystem* supply = null;
			CMrvSystem* ret = null;
			CMrvSystem* coolingSupply = null;
			CMrvSystem* coolingReturn = null;
			
			// A coil with zero or negative capacity gets no systems looked up.
			if (coolingCoil->nominalCapacity() > 0)
			{
				coolingSupply = sysArray->findSystem(pipeSystemIndex + 0, 7);
				coolingReturn = sysArray->findSystem(pipeSystemIndex + 1, 8);
			}

			if (coil->nominalCapacity() > 0)
			{
				supply = sysArray->findSystem(pipeSystemIndex + 2, 7);
				ret = sysArray->findSystem(pipeSystemIndex + 3, 8);
			}

			// A null lookup leaves the previously assigned system in place instead of clearing it.
			if (coolingSupply != null) coolingSupplySystem = coolingSupply;
			if (coolingReturn != null) coolingReturnSystem = coolingReturn;
			if (supply != null) supplySystem = supply ;
			if (ret != null) returnSystem = ret;
		}


		public override void getConnectionProperties(CRevConnector con, CRevProductConnection prCon)
		{
			int prEnum;

			base.getConnectionProperties(con, prCon);

			// Only paired piping connectors get these properties. Other connectors keep only what
			// the base call set.
			if (prCon.isPaired)
			{
				if (con.connector.Domain == Domain.DomainPiping)
				{
					prEnum = (int)con.connectorTypeQpd();
					// A positive QPD connector type selects a heating or cooling parameter set.
					// Zero or negative types go to the else branch.
					if (prEnum > 0)
					{
						// Types 8, 11 and 13 bind to SP_HEATING_* parameters. Types 9, 12 and 14
						// bind to SP_COOLING_* parameters with isCooling true. Any other positive
						// type falls back to heating. Example: type 12 sets isCooling and binds
						// pressure drop to SP_COOLING_PRESSURE_DROP.
						switch (prEnum)
						{
							case 8:
							case 11:    // 4-way valves
							case 13:
							{
								prCon.isCooling = false;
								prCon.pressureDrop = new CRevProductDoubleParameterProperty(CRevString.localStr(63335, "Pressure Drop"), 
									CSharedParamId.SP_HEATING_PRESSURE_DROP,
									SpecTypeId.PipingPressure);
								// The displayed pressure drop is UI-only, while givenPressureDrop
								// is bound to the same shared parameter without that flag.
								prCon.pressureDrop.isUIPropertyOnly = true;
								prCon.givenPressureDrop = new CRevProductDoubleParameterProperty(CRevString.localStr(63339, "Given pressure Drop"), 
									CSharedParamId.SP_HEATING_PRESSURE_DROP,
									SpecTypeId.PipingPressure);
								prCon.power = new CRevProductDoubleParameterProperty(CRevString.localStr(63336, "Power"), 
									CSharedParamId.SP_HEATING_CAPACITY,
									SpecTypeId.HvacPower);
								prCon.dTempByDevice = new CRevProductDoubleParameterProperty(CRevString.localStr(63598, "Temperature difference"), 
									CSharedParamId.SP_HEATING_DT_BY_DEVICE,
									SpecTypeId.PipingTemperature);
							}
							break;

							case 9:
							case 12:    // 4-way valves
							case 14:
							{
								prCon.isCooling = true;
								prCon.pressureDrop = new CRevProductDoubleParameterProperty(CRevString.localStr(63335, "Pressure Drop"), 
									CSharedParamId.SP_COOLING_PRESSURE_DROP,
									SpecTypeId.PipingPressure);
								prCon.pressureDrop.isUIPropertyOnly = true;
								prCon.givenPressureDrop = new CRevProductDoubleParameterProperty(CRevString.localStr(63339, "Given pressure Drop"), 
									CSharedParamId.SP_COOLING_PRESSURE_DROP,
									SpecTypeId.PipingPressure);
								prCon.power = new CRevProductDoubleParameterProperty(CRevString.localStr(63336, "Power"), 
									CSharedParamId.SP_COOLING_CAPACITY,
									SpecTypeId.HvacPower);
								prCon.dTempByDevice = new CRevProductDoubleParameterProperty(CRevString.localStr(63598, "Temperature difference"), 
									CSharedParamId.SP_COOLING_DT_BY_DEVICE,
									SpecTypeId.PipingTemperature);
							}
							break;

							default:
							{
								prCon.isCooling = false;
								prCon.pressureDrop = new CRevProductDoubleParameterProperty(CRevString.localStr(63335, "Pressure Drop"), 
									CSharedParamId.SP_HEATING_PRESSURE_DROP,
									SpecTypeId.PipingPressure);
								prCon.pressureDrop.isUIPropertyOnly = true;
								prCon.givenPressureDrop = new CRevProductDoubleParameterProperty(CRevString.localStr(63339, "Given pressure Drop"), 
									CSharedParamId.SP_HEATING_PRESSURE_DROP,
									SpecTypeId.PipingPressure);
								prCon.power = new CRevProductDoubleParameterProperty(CRevString.localStr(63336, "Power"), 
									CSharedParamId.SP_HEATING_CAPACITY,
									SpecTypeId.HvacPower);
								prCon.dTempByDevice = new CRevProductDoubleParameterProperty(CRevString.localStr(63598, "Temperature difference"), 
									CSharedParamId.SP_HEATING_DT_BY_DEVICE,
									SpecTypeId.PipingTemperature);
							}
							break;
						}
						prCon.parameterProperties.Add(prCon.pressureDrop);
						prCon.parameterProperties.Add(prCon.givenPressureDrop);
						prCon.parameterProperties.Add(prCon.power);
						// The temperature difference may be left empty; when a value is given, it
						// must be at least 0.1.
						prCon.dTempByDevice.isValueOptional = true;
						prCon.dTempByDevice.setMin(0.1);
						prCon.parameterProperties.Add(prCon.dTempByDevice);
					}
					else
					{
						// Non-positive connector types are always treated as heating. Floor and
						// wall or ceiling heating devices get power and room temperature, and MC
						// mode adds design heating capacity.
						prCon.isCooling = false;
						if (classification.partClassId == CQpd.partClassId.PCI_FLOOR_HEATING_DEVICE ||
							classification.partClassId == CQpd.partClassId.PCI_HEATING_WALL_OR_CEILING)
						{
							prCon.power = new CRevProductDoubleParameterProperty(CRevString.localStr(63336, "Power"),
								CSharedParamId.SP_HEATING_CAPACITY,
								SpecTypeId.HvacPower);
							prCon.parameterProperties.Add(prCon.power);
							prCon.roomTemp = new CRevProductDoubleParameterProperty(CRevString.localStr(63338, "Room Temperature"),
								CSharedParamId.SP_ROOM_TEMPERATURE,
								SpecTypeId.PipingTemperature);
							prCon.parameterProperties.Add(prCon.roomTemp);
						}
						if (isMC)
						{
							prCon.heatingCapacity = new CRevProductDoubleParameterProperty(CRevString.localStr(63337, "Heating Capacity"),
								CSharedParamId.SP_DESIGN_HEATING_CAPACITY,
								SpecTypeId.HvacPower);
							prCon.parameterProperties.Add(prCon.heatingCapacity);
						}
					}
				}
			}
			GC.KeepAlive(this);
		}
		#endregion // BelviLix methods ------------------------------------------------
	}
}
