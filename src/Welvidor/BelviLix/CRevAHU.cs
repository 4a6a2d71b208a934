/*
 * Wraps Revit product families for air handling units, electrical devices, switchboards, data and
 * telecom devices and duct components. Each class collects data from native project and
 * installation structures through NativeModule pointer calls, keeps it in fields, and then writes
 * it to Revit family, symbol or instance parameters and MEP systems. For air handling units, the
 * call order matters: fetchProductSelectionDlgData sets the unit kind, setInstallationData reads
 * the connected systems and the end-of-duct choice based on that kind, and setInstanceParameters
 * then uses those fields on the placed instance. Every constructor uses the same guard: if field
 * setup throws, Dispose(true) runs before the exception leaves.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;

using Welvidor;
using Welvidor.BelviLix;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Welvidor.RevitAPI.Common;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Air handling unit or fan product. It holds native pointers for up to four system roles and a
    /// set of flags that decide how the unit is placed and connected.
    /// </summary>
    public class CRevAHU : CRevProduct
    {

		protected double m_flow;
		/// <summary>
		/// Native size block released by Destructor when it is non-null.
		/// </summary>
		protected unsafe CQpdDuctSize* m_deviceSize;
		/// <summary>
		/// These four system pointers are filled by setInstallationData and read by
		/// setInstanceParameters. Null means the unit has no system in that role. Destructor does
		/// not release them.
		/// </summary>
		protected unsafe CMrvSystem* m_supply;
		protected unsafe CMrvSystem* m_outdoorSupply;
		protected unsafe CMrvSystem* m_extract;
		protected unsafe CMrvSystem* m_exhaust;
		/// <summary>
		/// Chooses the branch in setInstanceParameters: attach to the neighbouring duct's system,
		/// or set the elevation and assign the systems.
		/// </summary>
		protected bool m_installEndOfDuct;
		/// <summary>
		/// After construction, the fetch methods only ever set these kind flags to true; nothing in
		/// this class clears them.
		/// </summary>
		protected bool m_isPluginAHU;
		protected bool m_isDuctFan;
		protected bool m_isStandardAHU;
		protected bool m_isRoofFan;


		public unsafe CRevAHU()
		{
			bool bDispose = false;
			try
			{
                // deviceType starts empty, so the kind flags stay false until
                // fetchProductSelectionDlgData has run the base method and compared the type name.
                classification.partClassId = CQpd.partClassId.AIR_HANDLING_UNIT;
                m_isPluginAHU = false;
                m_isDuctFan = false;
                m_isStandardAHU = false;
                m_isRoofFan = false;
                classification.deviceType = "";
                m_supply = null;
                m_extract = null;
                m_outdoorSupply = null;
                m_exhaust = null;

                // The flag is set only after every assignment has succeeded. If any assignment
                // throws, the finally block sees false and disposes the half-built object.
                bDispose = true;
            }
            finally
            {
                if (!bDispose)
                {
                    Dispose(true);
                }
            }
        }
        /// <summary>
        /// Frees the native size block. KeepAlive keeps this object reachable until the native
        /// delete has returned.
        /// </summary>
        private unsafe void Destructor()
		{
			if (m_deviceSize != null)
				NativeModule.delete(m_deviceSize, 6);
			GC.KeepAlive(this);
		}
		public double flow
		{
			get
			{
				double dRet = m_flow;
				return dRet;
			} 
			set {m_flow = value; }
		}
		public unsafe CMrvSystem* supplySystem { get { CMrvSystem* pRet = m_supply; return pRet;} }
        public unsafe CMrvSystem* outdoorSupplySystem { get { CMrvSystem* pRet = m_outdoorSupply; return pRet;} }
        public unsafe CMrvSystem* extractSystem { get { CMrvSystem* pRet = m_extract; return pRet;} }
        public unsafe CMrvSystem* exhaustSystem { get { CMrvSystem* pRet = m_exhaust; return pRet;} }
		
		/// <summary>
		/// Only roof fans may be placed at a duct end. Before fetchProductSelectionDlgData has run,
		/// isRoofFan is false, so this returns false.
		/// </summary>
		public override bool isEndOfDuctAllowed 
		{ 
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get 
			{
				bool bRet;
                if (isRoofFan)
                    bRet = true;
                else
                    bRet = false;

                return bRet; 
			}
		}
		/// <summary>
		/// Air handling units are never placed in a grid.
		/// </summary>
		public override bool isGridInstallationAllowed
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get 
			{
				bool bRet = false; 
				return bRet;
			}
		}

		public bool pluginAHU
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get 
			{
				bool bRet = m_isPluginAHU; 
				return bRet;
			}
		}
		public bool installEndOfDuct
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get 
			{
				bool bRet = m_installEndOfDuct; 
				return bRet;
			}
			[param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] 
			set {m_installEndOfDuct = value; }
		}
		public bool isDuctFan
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get 
			{
				bool bRet = m_isDuctFan; 
				return bRet;
			}
		}

		public bool isStandardAHU
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
				bool bRet = m_isStandardAHU;
				return bRet;
			}
		}
        public bool isRoofFan
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                bool bRet = m_isRoofFan;
                return bRet;
            }
        }
        /// <summary>
        /// Runs the base fetch first, then reads the family's product data to set the plugin and
        /// duct fan flags. With no family instance, both strings stay empty and the flags stay 0,
        /// so the unit is not a plugin and the duct fan flag is left as it was.
        /// </summary>
        public override void fetchCalculationData(CRevProductElement productElement)
		{
			base.fetchCalculationData(productElement);

			CMagiProductData mrvData = null;
			int flags = 0;
			string qpdHex = "";
			string xml = "";
			if (productElement.famInstance != null)
			{
				mrvData = new CMagiProductData(productElement.famInstance.Symbol.Family);
				qpdHex = mrvData.qpdHex;
				xml = mrvData.XML;
				flags = mrvData.flags;
			}

			// A plugin unit has XML data but no hex data. Example: an empty hex string with
			// non-empty XML gives true; if both are empty, the result is false.
			m_isPluginAHU = (qpdHex.Length ==0 && xml.Length > 0) ? true:false;

            // If either bit 2 or bit 0x400 is set, the unit is marked as a duct fan. A zero flags
            // value leaves the flag unchanged.
            if ((flags & 2) != 0 || (flags & 0x400) != 0)
            {
                m_isDuctFan = true;
            }
        }
		/// <summary>
		/// Sets the unit kind after the base method has filled classification. The checks run in
		/// order: ROOFFAN first, then the two duct fan names, and any other name counts as a
		/// standard unit.
		/// </summary>
		public override unsafe void fetchProductSelectionDlgData( CMrvProjectQb *qbPrj, CQpd.partClassId pcId, CPrjProduct *pr, CMrvProject *activePrj)
		{
			base.fetchProductSelectionDlgData(qbPrj, pcId, pr, activePrj);

            if (classification.deviceType.CompareTo("ROOFFAN") == 0)
            {
                m_isRoofFan = true;
            }
            else if (classification.deviceType.CompareTo("DUCTFAN") == 0 ||
                classification.deviceType.CompareTo("FAN_ONE_SYSTEM") == 0)
            {
                m_isDuctFan = true;
            }
			else
            {
                // The standard flag decides whether setInstallationData reads four indexed systems
                // or only the first system.
                m_isStandardAHU = true;
            }
        }
		/// <summary>
		/// Builds the property groups in a fixed order: the mechanical group with volume, then the
		/// identity group with installation and status codes, then the groups from the base class.
		/// </summary>
		public override List<CRevProductPropertyGroup> installationProperties(CRevDocument rdoc)
		{
			List<CRevProductPropertyGroup> groups = null;
			groups = new List<CRevProductPropertyGroup>();

			groups.Add(CRevProduct.mechanicalGroupWithVolume());

			CRevProductPropertyGroup identityGroup = new CRevProductPropertyGroup(CRevProductPropertyGroupType.Identity);

			// The installation code choices come from the equipment tags part class, with the
			// group flag passed as given.
			initInstallationCodeProperty(rdoc, ref identityGroup, CQpd.partClassId.EQUIPMENT_TAGS, CMrvVariableData.groupFlag.groupId);

			initStatusCodeProperty(rdoc, ref identityGroup);

			groups.Add(identityGroup);


			List<CRevProductPropertyGroup> attrGroups = base.installationProperties(rdoc);
			groups.AddRange(attrGroups);

            GC.KeepAlive(this);
			return groups;
		}

        /// <summary>
        /// Roof fan is checked before duct fan, so a unit with both flags shows as a roof fan.
        /// Standard and unclassified units both fall through to the AHU label.
        /// </summary>
        public override void getInfoProperties(CRevPropertyContainer propertyContainer, CRevDocument rdoc)
        {
            string type = null;

            if (isRoofFan)
            {
                type = CRevString.localStr(42216, "Roof fan");
            }
            else if (isDuctFan)
            {
                type = CRevString.localStr(42218, "Duct fan");
            }
            else
            {
                type = CRevString.localStr(42220, "AHU");
            }
            propertyContainer.setPropertyValue(CRevString.localStr(65018, "Type:"), type);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Adds nothing of its own; the result is whatever the base class returns.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public override bool setSymbolParameters(CRevElement productSymbol)
		{
			bool bRet;
			bool bDone = base.setSymbolParameters(productSymbol);
			bRet = bDone;

			return bRet;
		}

		/// <summary>
		/// Sets up a placed instance in one of two ways. At a duct end, it may make this unit the
		/// base equipment of the neighbouring return air system. Otherwise, it sets the elevation
		/// and attaches the unit's HVAC connectors to its systems in turn.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public override unsafe bool setInstanceParameters(CRevElement productInstance)
		{
			bool bRet;
			// The base result is not used; the return value depends only on the steps below.
			base.setInstanceParameters(productInstance);

			CRevElement endElement = null;
			if (installEndOfDuct)
			{
				CRevCurveElement curveElem = null;
				endElement = null;
				// Only HVAC-domain end connectors are searched, so electrical or piping connectors
				// never supply the neighbour.
				CRevConnectorSet endConns = productInstance.endConnectors.connectorsByDomain(Domain.DomainHvac);
				System.Collections.IEnumerator endConnEnum = endConns.GetEnumerator();
				CRevConnector endConnector = null;
				try
				{
					// The loop stops at the first connector that has a neighbouring element. A
					// connector with no neighbour is skipped.
					while (endConnEnum.MoveNext())
					{
						endConnector = (CRevConnector)endConnEnum.Current; 
						endElement = endConnector.neighbourElement();
						if (endElement != null)
							break;
					}
				}
				finally
				{
					// The enumerator is disposed the same way a foreach loop would dispose it,
					// even when MoveNext throws.
					IDisposable disposableEnum = endConnEnum as IDisposable;
					if (disposableEnum != null)
						disposableEnum.Dispose();
				}

				// If no connector has a neighbour, nothing is attached and the method still
				// reports success.
				if (endElement == null)
					return true;
				// If the neighbour is not a duct curve, for example a fitting, the method asks it
				// for its own neighbours, passing this product's id, and uses the first element
				// returned as the duct.
				if (! endElement.isCurve())
				{
					List<Element> curves = endElement.neighbourElements(productInstance.Id64);
					if (curves.Count > 0)
						curveElem = new CRevCurveElement(curves[0]);
				}
				else
					curveElem = new CRevCurveElement(endElement.element);

				// Continues only when a curve element was found and its duct belongs to an MEP
				// system.
				if ((bool)curveElem && (curveElem.mepCurve.MEPSystem != null))
				{
					MechanicalSystem msys = ((MechanicalSystem)curveElem.mepCurve.MEPSystem);
					// The unit is made base equipment only when the system is return air and has
					// no base equipment yet; an existing base equipment is kept. The first HVAC
					// end connector is used, whichever connector had the neighbour.
					if ((msys.BaseEquipment == null) && (msys.SystemType == DuctSystemType.ReturnAir))
						msys.BaseEquipmentConnector = endConns[0];
				}
			}
			else
			{
				// Sets the elevation from the base class offset in millimetres, before any system
				// assignment.
				productInstance.Parameters.setValue(BuiltInParameter.INSTANCE_ELEVATION_PARAM, m_offset_mm, UnitTypeId.Millimeters);

				bool bDone = true;
				// The systems are assigned in the order supply, outdoor supply, extract, exhaust.
				// A role is skipped if its pointer is null or its group is OTHER. The first
				// failure stops the rest. Example: supply succeeds and outdoor supply is null, so
				// outdoor supply is skipped and extract still runs.
				if ((m_supply != null) && (NativeModule.systemGroup(m_supply) != CMrvSystem.systemGroupId.OTHER))
					bDone = setToSystem(productInstance, m_supply, (int)(CMrvConnectionPoint.connectionPointType.SUPPLY));
				if ((bDone) && (m_outdoorSupply != null) && (NativeModule.systemGroup(m_outdoorSupply) != CMrvSystem.systemGroupId.OTHER))
					bDone = setToSystem(productInstance, m_outdoorSupply, (int)(CMrvConnectionPoint.connectionPointType.OUTDOOR_SUPPLY));
				if ((bDone) && (m_extract != null) && (NativeModule.systemGroup(m_extract) != CMrvSystem.systemGroupId.OTHER))
					bDone = setToSystem(productInstance, m_extract, (int)(CMrvConnectionPoint.connectionPointType.EXTRACT));
				if ((bDone) && (m_exhaust != null) && (NativeModule.systemGroup(m_exhaust) != CMrvSystem.systemGroupId.OTHER))
					bDone = setToSystem(productInstance, m_exhaust, (int)(CMrvConnectionPoint.connectionPointType.EXHAUST));
				if (!bDone)
					return false;
			}

			bRet = true;
			return bRet;
		}

		/// <summary>
		/// Runs the base step first and stops with false if it fails. A standard unit reads systems
		/// 0 to 3 as supply, outdoor supply, extract and exhaust. Any other kind takes only the
		/// first system, as extract.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public override unsafe bool setInstallationData(CMrvDeviceInstallationInfo* iData)
		{
			bool bRet;
			if (!base.setInstallationData(iData))
				return false;

            CMrvSystem* supplySys = null, outdoorSupplySys = null, extractSys = null, exhaustSys = null;
            if (isStandardAHU)
            {
                supplySys = NativeModule.connectedSystem(NativeModule.systems(iData), 0);
                outdoorSupplySys = NativeModule.connectedSystem(NativeModule.systems(iData), 1);
                extractSys = NativeModule.connectedSystem(NativeModule.systems(iData), 2);
                exhaustSys = NativeModule.connectedSystem(NativeModule.systems(iData), 3);
            }
            else
            {
                extractSys = NativeModule.firstSystem(NativeModule.systems(iData));
            }
            // Only non-null lookups overwrite the fields, so a role the installation data does not
            // supply keeps its earlier pointer.
            if (supplySys != null)
                m_supply = supplySys;
            if (outdoorSupplySys != null)
                m_outdoorSupply = outdoorSupplySys;
            if (extractSys != null)
                m_extract = extractSys;
            if (exhaustSys != null)
                m_exhaust = exhaustSys;

			// Air handling units take the duct offset from the installation position; switchboards
			// use the device offset instead.
			offset = NativeModule.ductOffset(NativeModule.position(iData));

			installEndOfDuct = NativeModule.endOfDuct(iData);
            GC.KeepAlive(this);
            bRet = true;
			return bRet;
		}

        /// <summary>
        /// Attaches one connector of the instance to the Revit mechanical system that matches the
        /// native system. It returns false only when creating or updating that system fails. When
        /// no suitable connector exists, it returns true without changing anything.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe bool setToSystem(CRevElement instanceElem, CMrvSystem *system, int connPointType)
        {
            CRevConnector connector = null;
            // First looks for a connector whose own type matches the requested connection point
            // type.
            connector = instanceElem.endConnectors.connectorByConnectorTypeQpd(connPointType, null);

            //If given connectionPointType was not found, then search connector with correct system classifation
            if (connector == null)
            {
                // The fallback looks by the system's group, but accepts the connector only when
                // its type is OTHER_CONNECTOR. This stops a connector typed for another role from
                // being taken.
                CRevConnector otherConnector = instanceElem.endConnectors.connectorBySystemClassification((int)NativeModule.systemGroup(system));
                if ((bool)otherConnector && (otherConnector.connectorTypeQpd() == (int)CMrvConnectionPoint.connectionPointType.OTHER_CONNECTOR))
                    connector = otherConnector;
            }

            if ((bool)connector)
            {
                MechanicalSystem mysys = null;
                CRevSystem curSys;
                // Copies the native system suffix, read up to its terminating null, into a managed
                // string used to find the system by name.
                string suffix = new string(NativeModule.systemSuffix(system));
                // The system group value is cast straight to DuctSystemType, so the lookup matches
                // only where the two enumerations share numeric values.
                mysys = RevitAPI.Element.ElementIter.MechanicalSystem(instanceElem.OwnerDocument, (DuctSystemType)NativeModule.systemGroup(system), suffix);
                if (mysys != null)
                {
                    CRevSystem existingSys;
                    curSys = CRevSystem.create(mysys);
                    if (curSys == null)
                        return false;

                    // Setting the base equipment takes priority over adding. A connector that
                    // becomes the base equipment is not also added to the system as a member.
                    if (curSys.canSetBaseEquipment)
                    {
                        //If system have no base equipment -> set first connector to base equipment
                        bool bRet = curSys.setBaseEquipmentConnector(connector);
                        return bRet;
                    }

                    //Add connector to existing system
                    bool bAdded = curSys.add(connector);
                    return bAdded;
                }
                else
                {
                    // When no matching system exists, a new one is created from the native system
                    // data and this instance. Only a null result counts as failure.
                    CRevSystem existingSys = CRevSystem.create(new CRevSystemData(system), instanceElem);
                    if (existingSys == null)
                        return false;
                }
            }

            return true;
        }

		/// <summary>
		/// When disposing, Destructor runs first and the base dispose still runs through finally if
		/// it throws. The finalizer path only calls the base.
		/// </summary>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					Destructor();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
				base.Dispose(false);
		}
	}
	//----------------------------------------------------------------------------------
	public class CRevElectrical : CRevProduct
	{
		#region Members
		/// <summary>
		/// Electrical product data. The system code and name start empty, while the installation
		/// code strings stay null until assigned.
		/// </summary>
		private double m_load;
		private string m_systemCode;
		private string m_systemName;
		/// <summary>
		/// Native electrical system pointer. Only the protected setter assigns it, as the
		/// switchboard's setInstallationData does.
		/// </summary>
		private unsafe CMrvSystem* m_elecSystem;
		private string m_instCode;
		private string m_instCodeDescription;
		private string m_instCodeType;
		private double m_dx2d;
		private double m_dy2d;
		private CRevSystemClassificationData m_sysClassifData;
        #endregion

        public unsafe CRevElectrical()
		{
			bool bDispose = false;
			try
			{
				m_load = 0.0;
				m_elecSystem = null;
				m_systemCode = "";
				m_systemName = "";
				m_dx2d = 0.0;
				m_dy2d = 0.0;
				m_sysClassifData = new CRevSystemClassificationData();
                bDispose = true;
            }
            finally
            {
                if (!bDispose)
                {
                    Dispose(true);
                }
            }
        }
        #region Properties
        /// <summary>
        /// A thermostat with an adjustable collar may not go on a vertical face, even when the base
        /// allows it. Every other product keeps the base answer.
        /// </summary>
        public override bool isVerticalFaceAllowed
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get 
			{ 
				bool bRet;
				bool bRet1 = base.isVerticalFaceAllowed;

				if ((bRet1) && (classification.partClassId == CQpd.partClassId.THERMOSTAT) && (hasAdjustableCollar))
					bRet = false;
				else
					bRet = bRet1;
				return bRet;
			}
		}
		/// <summary>
		/// The base must allow grid placement, and cable tray fittings never may.
		/// </summary>
		public override bool isGridInstallationAllowed
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get 
			{
				bool bRet;
				if (!base.isGridInstallationAllowed)
					return false;
				if (classification.partClassId == CQpd.partClassId.CABLE_TRAY_FITTING)
				{
					GC.KeepAlive(this);
					return false;
				}
				return true;
			}
		}
        /// <summary>
        /// Cable types attach nothing (0). Every other electrical product reports cable type as its
        /// attached class.
        /// </summary>
        public override int attachedProductClass
		{
			get
			{
                int refClass;
                
                if (classification.partClassId == CQpd.partClassId.CABLE_TYPE)
                    refClass = 0;
                else
                    refClass = (int)CQpd.partClassId.CABLE_TYPE;

                GC.KeepAlive(this);
                return refClass;
            }
		}

		public double load
		{ 
			get {return m_load; } 
			set {m_load = value; } 
		}

		/// <summary>
		/// Cable types are hosted as beams. Every other product uses the host type kept in the base
		/// field.
		/// </summary>
		public override short rfaHostType
		{
			get
			{
				short rfaHost;
				if (classification.partClassId == CQpd.partClassId.CABLE_TYPE)
					rfaHost = (short) CRevElement.rfaHostClass.hcBeam; // Make CABLES!
				else
					rfaHost = m_rfaHostType;
				return rfaHost;
			}
		}
		public unsafe CMrvSystem* electricalSystem
		{ 
			get { CMrvSystem* pRet = m_elecSystem; return pRet;} 
			protected set { m_elecSystem = value; }
		}
        #endregion
        public string systemCode
		{
			get { return m_systemCode; }
			set { m_systemCode = value; }
		}
		public string systemName
		{
			get { return m_systemName; }
			set { m_systemName = value; }
		}
		public string installationCode
		{
			get { return m_instCode; }
			set { m_instCode = value; }
		}
		public string installationCodeDescription
		{
			get { return m_instCodeDescription; }
			set { m_instCodeDescription = value; }
		}
		public string installationCodeType
		{
			get { return m_instCodeType; }
			set { m_instCodeType = value; }
		}

		/// <summary>
		/// Runs the base project fetch first, then loads collar data from the document's virtual
		/// project.
		/// </summary>
		public override unsafe void fetchProjectData(FamilySymbol fs)
		{
			base.fetchProjectData(fs);
			CRevDocument rdoc = CRevDocument.get(fs.Document);
			fetchQmodelCollarData(rdoc.virtualData.project);
			GC.KeepAlive(this);
		}
		/// <summary>
		/// Passing null makes the overload read the system code from the element's own parameter.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public static bool updateSystemClassificationParamValues(CRevElement elem)
		{
			bool bRet = updateSystemClassificationParamValues(elem, null);
			return bRet;
		}
		/// <summary>
		/// Finds the system code, chooses a system group from the element's kind, then computes the
		/// electrical classification values for that code and group and writes them to the element.
		/// If the code parameter cannot be read, it returns false without writing anything.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public static bool updateSystemClassificationParamValues(CRevElement elem, string sysCode)
		{
			CMrvSystem.systemGroupId groupId;
			CRevSystemClassificationData sysClassData = null; // instance- ja slavelaitteille
			string systemCode = null;

			// A non-null starting value is needed here because the string is passed by ref to
			// tryGetValue.
			systemCode = string.Empty;
			if (sysCode == null)
			{
				if (!elem.Parameters.tryGetValue<string>(CSharedParamId.MCd_DEVICE_SystemCode, ref systemCode))
					return false;
			}
			else
				systemCode = sysCode;

			sysClassData = new CRevSystemClassificationData();

			// Elements that are neither electrical nor data devices keep UNDEFINED. Example: a
			// data device whose part class has a plug gets DATATELE, while one without a plug gets
			// ELECTRICAL.
			groupId = CMrvSystem.systemGroupId.UNDEFINED;
			if (elem.isElectricalDevice() || elem.isDataDevice())
			{
				groupId = CMrvSystem.systemGroupId.ELECTRICAL;
				if (NativeModule.hasPlug((CQpd.partClassId)elem.PartTypeQpd)) //Has plug
					groupId = CMrvSystem.systemGroupId.DATATELE;
			}

			sysClassData.getElecSystemClassificationValues(elem.OwnerDocument, systemCode, groupId);

			bool bRet = sysClassData.setParamValues(elem);

			return bRet;
		}

    }
	//-----------------------------------------------------------------------------------
	public class CRevSwitchboard : CRevElectrical
	{
		#region Members
		
		/// <summary>
		/// m_panelType and m_panelConf are written into the family by setFamilyParameters.
		/// m_panelConf has no constructor value, so it stays at its enum default until set.
		/// </summary>
		private CMrvSwitchBoard.PanelType m_panelType;
		private PanelConfiguration m_panelConf;
		private string m_panelName;
		private string m_comments;
		private int m_poles;
		private int m_voltage;
		private int m_secondaryVoltage;
        #endregion

        #region Constructor
        public CRevSwitchboard() :base()
		{
			bool bDispose = false;
			try
			{
				m_panelType = CMrvSwitchBoard.PanelType.pt_null;
				m_panelName = "";
				m_comments = "";
				m_voltage = 0;
				m_poles = 0;
				m_secondaryVoltage = 0;
                bDispose = true;
            }
            finally
            {
                if (!bDispose)
                {
                    Dispose(true);
                }
            }
        }
        #endregion

        public string panelName
		{
			get { return m_panelName; }
			set {m_panelName = value; }
		}
		public string comments
		{
			get { return m_comments; }
			set {m_comments = value; }
		}

		public CMrvSwitchBoard.PanelType panelType
		{
			get {return m_panelType; }
			set { m_panelType = value; }
		}
		/// <summary>
		/// Write-only; the value is read only when the family parameters are written.
		/// </summary>
		public PanelConfiguration panelConfiguration
		{
			set { m_panelConf = value; }
		}
		/// <summary>
		/// Switchboards are never placed in a grid and have no attached product class.
		/// </summary>
		public override bool isGridInstallationAllowed
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get 
			{
				bool bRet = false;
				return bRet;
			}
		}
		public override int attachedProductClass
		{
			get
			{
				int refClass = 0;
				return refClass;
			}
		}
		//-----------------------------------------
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public override bool setFamilyParameters(CRevElement productFamily)
		{
			List<CSharedParamId> sharedParams;
			CRevFamilyDocument fDoc;
			Transaction trans;
			bool bRet;
			Family fam;

			bool bTransaction;
			Document doc = productFamily.element.Document;
			CRevDocument rdoc = CRevDocument.get(doc);
			trans = rdoc.activeTransaction;
			bTransaction = false;
			if ((trans != null) && (trans.HasStarted()))
			{
				// Has to be done for file update for family editing!
				trans.Commit();
				bTransaction = true;
			}

			bRet = false;

			// If the element is not a family, nothing is changed and false is returned, but the
			// transaction is still restarted.
			fam = productFamily.element as Family;

			if (fam != null)
			{
				fDoc = new CRevFamilyDocument(fam);
				// The panel type is stored as an integer in a built-in parameter, and the
				// configuration is stored in the panel configuration parameter.
				fDoc.changeFamilyParameterInt(BuiltInParameter.FABRICATION_PART_GROUP_2, (int)m_panelType);
				fDoc.changeFamilyParameterInt(BuiltInParameter.ELTYPE_PANELSCH_PANEL_CONFIGURATION, (int)m_panelConf); // Tätä ei voi muuttaa jos laitetta on ladattu projektiin parametrimuutokset ennen lataamista

				// Only pt17 gets the pole configuration and the primary and secondary transformer
				// voltage parameters, added under the electrical equipment category with the UPS
				// panel class.
				if (m_panelType == CMrvSwitchBoard.PanelType.pt17)
				{
					sharedParams = new List<CSharedParamId>();
					sharedParams.Add(CSharedParamId.AcPol_FAMS_NcPoleConf);
					sharedParams.Add(CSharedParamId.AcVol_SYS_Transformer_primary_voltage);
					sharedParams.Add(CSharedParamId.AcVol_SYS_Transformer_secondary_voltage);
					fDoc.addSharedParameters(sharedParams, BuiltInCategory.OST_ElectricalEquipment, (int)CMrvSwitchBoard.PanelClass.UPSTYPE);
				}
				// Loading the edited family back and closing the family document must finish
				// before the transaction is restarted.
				fDoc.loadDocumentAndClose();
				bRet = true;
			}
			else
				bRet = false;

			if (bTransaction)
				trans.Start();

			GC.KeepAlive(this);
			return bRet;
		}
		//-----------------------------------------
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public override bool setInstallationParameters(CRevElement productInstance)
		{
			// Sets both shared voltage parameters to 1.0. The base result and both set results are
			// ignored, so this always returns true.
			base.setInstallationParameters(productInstance);
			bool bRet;

			bool bSet = productInstance.Parameters.setValue<double>(CSharedParamId.AcVol_FAMI_NcLess_voltage, 1.0);
			bSet = productInstance.Parameters.setValue<double>(CSharedParamId.AcVol_FAMI_NcNo_voltage, 1.0);

			GC.KeepAlive(this);
			bRet = true;
			return bRet;
		}
		//-----------------------------------------
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public override unsafe bool setInstallationData(CMrvDeviceInstallationInfo *iData)
		{
			bool bRet;
			if (!base.setInstallationData(iData))
				return false;
			// The offset comes from the device position rather than a duct offset, and the
			// electrical system pointer is stored for later use.
			offset = NativeModule.deviceOffset(NativeModule.position(iData));
			electricalSystem = NativeModule.elecSystem(NativeModule.systems(iData));
			GC.KeepAlive(this);
			bRet = true;
			return bRet;
		}
    }
	//----------------------------------------------------------------------------
	public class CRevDataTele : CRevElectrical
	{
		/// <summary>
		/// Keeps the electrical base rules, which already exclude cable tray fittings, and also
		/// excludes connection boxes.
		/// </summary>
		public override bool isGridInstallationAllowed
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get 
			{
				bool bRet;
				if (!base.isGridInstallationAllowed)
					return false;
				if (this.classification.partClassId == CQpd.partClassId.CONNECTION_BOX)
				{
					GC.KeepAlive(this);
					return false;
				}
				return true;
			}
		}

	}
	//----------------------------------------------------------------------------
	public class CRevBuildingAutomation : CRevDataTele
	{
	}
	//----------------------------------------------------------------------------
	public class CRevComponent : CRevProduct
	{
		/// <summary>
		/// m_isEndOfDuctAllowed is returned as is by isEndOfDuctAllowed; this class never sets it.
		/// The constructor makes a new component inline and not size-locked.
		/// </summary>
		protected bool m_isEndOfDuctAllowed;
		protected bool m_isAngledComponent;
		private bool m_sizeLock;
		private bool m_isInline;

		/// <summary>
		/// Whether the component's product family can be sized: the project holds more than one
		/// size (family type) of the family in the part class to choose from.
		/// </summary>
		public unsafe bool supportMcSizing(CMrvProject* prj, CQpd.partClassId pcId, string productFamilyId)
		{
			// A missing family symbol or an empty family id gives false before any lookup is made.
			Document doc = m_familySymbol?.Document;
			if (doc == null || string.IsNullOrEmpty(productFamilyId))
				return false;
			// Counts the family types in the classification category that match the family id and
			// part class. Example: two sizes give true, and a single size gives false.
			return CRevElementIter.familySymbolsByFamilyId(doc, classification.category, productFamilyId, (int)pcId).Count > 1;
		}

		public CRevComponent() : base()
		{
			bool bDispose = false;
			try
			{
				m_sizeLock = false;
				m_isInline = true;
                bDispose = true;
            }
            finally
            {
                if (!bDispose)
                {
                    Dispose(true);
                }
            }
        }
        #region Properties
        public override bool isGridInstallationAllowed
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get 
			{
				bool bRet = false; 
				return bRet;
			}
		}
        /// <summary>
        /// Returns a zero size; derived components override it with their real connector size.
        /// </summary>
        public  virtual DimensionData connectorSize
		{
			get
			{
				DimensionData size = new DimensionData(0.0);
				return size;
			}
		}
		public bool sizeLock
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get 
			{
				bool bRet = m_sizeLock; 
				return bRet;
			}
			[param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			set { m_sizeLock = value; }
		}

		public bool isInline
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get 
			{
				bool bRet = m_isInline; 
				return bRet;
			}
			[param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] 
			set {m_isInline = value; }
		}
		
		
		public override bool isEndOfDuctAllowed 
		{ 
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get 
			{ 
				bool bRet = m_isEndOfDuctAllowed; 
				return bRet;
			}
		}
        #endregion
        /// <summary>
        /// Works only for a valid element that has a family instance with a symbol. Electrical
        /// connectors are left out. If any other connector exists, the size of the first one goes
        /// to the size overload. Otherwise the overload with the product id is used. In every other
        /// case the result is false.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public override unsafe bool fetchMrvData(CMrvProject* activePrj, CRevProductElement prElem)
		{
			bool bRet = false;
			CRevConnectorSet conns;
			if ((bool)prElem)
			{
				if (prElem.famInstance != null && prElem.famInstance.Symbol != null)
				{
					string familyName;
					familyName = prElem.famInstance.Symbol.FamilyName;
					conns = prElem.endConnectors.connectorsExcludingDomain(Domain.DomainElectrical); // Delegate fetch of electrical component data to derived classes!

					if (conns.size > 0)
					{
						bRet = fetchMrvData(activePrj, (CQpd.partClassId)prElem.PartTypeQpd, prElem.productFamilyId, familyName, conns.connectorAt(0).size);
						GC.KeepAlive(this);
						return bRet;
					}
					bool ret = fetchMrvData(activePrj, (CQpd.partClassId)prElem.PartTypeQpd, prElem.productFamilyId, prElem.productId, familyName);
					GC.KeepAlive(this);
					return ret;
				}
			}
			GC.KeepAlive(this);
			return false;
		}
		/// <summary>
		/// Default size fetch that does nothing and reports success; derived components override
		/// it.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public virtual unsafe bool fetchMrvData(CMrvProject* activePrj, CQpd.partClassId pcId, string familyId, string familyName, DimensionData size)
		{
			bool bRet = true;

			return bRet;
		}
		/// <summary>
		/// Sets the start level parameter to 1. The result reflects only that set; the base result
		/// is ignored.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public override bool setInstanceParameters(CRevElement productInstance)
		{
			base.setInstanceParameters(productInstance);
			bool bRet;
			bool bSet = productInstance.Parameters.setValue<int>(BuiltInParameter.RBS_START_LEVEL_PARAM, 1);
			GC.KeepAlive(this);
			bRet = bSet;
			return bRet;
		}
		/// <summary>
		/// Wires get no size group. Every other component gets a Dimension group with a Size Locked
		/// checkbox bound to the lock size parameter, followed by the identity group and then the
		/// base groups.
		/// </summary>
		public override List<CRevProductPropertyGroup> installationProperties(CRevDocument rdoc)
		{
			List<CRevProductPropertyGroup> groups = null;
			CRevProductPropertyGroup sizeGroup = null;
			List<CRevProductPropertyGroup> groups1;
			CRevProductPropertyGroup group;
			groups = new List<CRevProductPropertyGroup>();

			if (classification.partClassId != CQpd.partClassId.WIRE)
			{
				sizeGroup = new CRevProductPropertyGroup(CRevProductPropertyGroupType.Dimension);
				CRevProductBooleanParameterProperty check = new CRevProductBooleanParameterProperty(CRevString.localStr(63426, "Size Locked"), CSharedParamId.MCd_Lock_Size);
				sizeGroup.add(check);
				groups.Add(sizeGroup);
			}

			group = new CRevProductPropertyGroup(CRevProductPropertyGroupType.Identity);
			initInstallationCodeProperty(rdoc, ref group, CQpd.partClassId.EQUIPMENT_TAGS, CMrvVariableData.groupFlag.groupId);

			initStatusCodeProperty(rdoc, ref group);
			groups.Add(group);

			groups1 = base.installationProperties(rdoc);
			groups.AddRange(groups1);
			GC.KeepAlive(this);
			return groups;
        }
		/// <summary>
		/// Always reports false, and the setter discards its value. Derived classes can override
		/// both.
		/// </summary>
		public virtual bool isAngledComponent
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get 
			{
				bool bRet = false; 
				return bRet;
			}
			[param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] 
			set { }
		}
		/// <summary>
		/// Components ask for hex data for all sizes at once.
		/// </summary>
		protected override bool fetchHexaDataForAllSizes
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get 
			{
				bool bRet = true; 
				return bRet;
			}
		}

	}
}
