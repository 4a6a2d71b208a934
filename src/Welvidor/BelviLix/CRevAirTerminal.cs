/*
 * Models a ducted air terminal: it holds flows, VAV flag, arrow and placement options and a
 * mechanical system pointer, and moves them between the installation data, Revit family type and
 * instance parameters. Product properties or setInstallationData fill the fields.
 * setSymbolParameters and setInstanceParameters then write them to the family type and the placed
 * instance. fetchCalculationData reads the flows back from a placed element. Whether the instance
 * is joined to the system depends on the end-of-duct and side-of-duct flags that
 * setInstallationData copies in, so that call should come before setInstanceParameters.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Welvidor;
using Welvidor.RevitCommonUtils;
using Welvidor.BelviLix;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Welvidor.BelviLix
{
	public class CRevAirTerminal : CRevProduct
	{
		// Volume flow [l/s]
		protected double m_flow;

		// Required minimum volume flow [l/s]
		protected double m_minimumFlow;

		// Required normal volume flow [l/s]
		protected double m_normalFlow;

		// Required boost volume flow [l/s]
		protected double m_boostFlow;

		// VAV-device [-]
		protected bool m_vavDevice;

		// Arrow angle [degree]
		protected double m_arrowAngle;

		// Device size [mm]
		protected unsafe CQpdDuctSize* m_deviceSize;

		// Mechanical system
		protected unsafe CMrvSystem* m_mechanicalSystem;

		// Install to end of duct [-]
		protected bool m_installEndOfDuct;

		// Install to side of duct [-]
		private bool m_installSideOfDuct;

		// Up arrow [-]
		protected bool m_upArrow;

		// Down arrow [-]
		protected bool m_downArrow;

		// Left arrow [-]
		protected bool m_leftArrow;

		// Right arrow [-]
		protected bool m_rightArrow;

		// Original RFA name from the CT
		protected string m_originalRfaName;

		// Does the device have pressure drop data [-]
		protected bool m_hasPressureDropData;

		// Does the device have sound generation data [-]
		protected bool m_hasSoundGenerationData;

		public unsafe CRevAirTerminal()
		{
			// Set to true only when every assignment has run; if anything throws first, the
			// finally block disposes the base before the exception leaves the constructor.
			bool _dis_0 = false;
			try
			{
				// Null pointers mean "not set": hasDeviceSize reports false and
				// setInstanceParameters skips joining a system.
				m_deviceSize = null;
				m_mechanicalSystem = null;

				m_hasPressureDropData = false;
				m_hasSoundGenerationData = false;

				_dis_0 = true;
			}
			finally
			{
				if (!_dis_0)
					base.Dispose(true);
			}
		}

		public double flow
		{
			get { return m_flow; }
			set { m_flow = value; }
		}

		public double minimumFlow
		{
			get { return m_minimumFlow; }
			set { m_minimumFlow = value; }
		}

		public double normalFlow
		{
			get { return m_normalFlow; }
			set { m_normalFlow = value; }
		}

		public double boostFlow
		{
			get { return m_boostFlow; }
			set { m_boostFlow = value; }
		}

		public virtual bool isVavDevice
		{
			get { return m_vavDevice; }
			set { m_vavDevice = value; }
		}

		public unsafe bool hasDeviceSize
		{
			get { return (m_deviceSize != null); }
		}

		public bool hasPressureDropData
		{
			get { return m_hasPressureDropData; }
		}

		public bool hasSoundGenerationData
		{
			get { return m_hasSoundGenerationData; }
		}

		public unsafe CMrvSystem* mechanicalSystem
		{
			get { return (m_mechanicalSystem); }
			set { m_mechanicalSystem = value; }
		}

		public bool installEndOfDuct
		{
			get { return m_installEndOfDuct; }
			set { m_installEndOfDuct = value; }
		}

		public bool installSideOfDuct
		{
			get { return m_installSideOfDuct; }
			set { m_installSideOfDuct = value; }
		}

		public bool upArrow
		{
			get { return m_upArrow; }
			set { m_upArrow = value; }
		}

		public bool downArrow
		{
			get { return m_downArrow; }
			set { m_downArrow = value; }
		}

		public bool leftArrow
		{
			get { return m_leftArrow; }
			set { m_leftArrow = value; }
		}

		public bool rightArrow
		{
			get { return m_rightArrow; }
			set { m_rightArrow = value; }
		}

		public double arrowAngle
		{
			get { return m_arrowAngle; }
			set { m_arrowAngle = value; }
		}

		public string originalRfaName
		{
			get { return m_originalRfaName; }
			set { m_originalRfaName = value; }
		}

		/// <summary>
		/// True only when a family type is loaded and its family is not face-based; the
		/// side-of-duct and vertical-rotation checks below apply the same test.
		/// </summary>
		public override bool isEndOfDuctAllowed
		{
			get
			{
				bool isAllowed;

				isAllowed = (familySymbol != null && CRevElement.isFaceBased(familySymbol.Family) == false);
				GC.KeepAlive(this);
				return isAllowed;
			}
		}

		public override bool isSideOfDuctAllowed
		{
			get
			{
				bool isAllowed;

				isAllowed = (familySymbol != null && CRevElement.isFaceBased(familySymbol.Family) == false);
				GC.KeepAlive(this);
				return isAllowed;
			}
		}

		public override bool isVerticalRotationAllowed
		{
			get
			{
				bool isAllowed;

				if (familySymbol == null)
					isAllowed = false;
				else if (CRevElement.isFaceBased(familySymbol.Family))
				{
					GC.KeepAlive(this);
					isAllowed = false;
				}
				else
					isAllowed = true;
				return isAllowed;
			}
		}

		// Activate Product's Predefined Installation Properties
		public override void activatePredefinedInstallationProperties(List<MCREVAPIProductPropertiesItem> properties)
		{
			bool bExceptionFound = true;
			MCREVAPIProductPropertiesItem item = null;
			double tempFlow;

			// Only AirDevice_Flow items are used and each one overwrites flow, so the last such
			// item in the list wins.
			foreach (MCREVAPIProductPropertiesItem _loopVar_0 in properties)
			{
				item = _loopVar_0;
				if (item.Type == APIProductPropertyTypeEnum.AirDevice_Flow)
				{
					// bExceptionFound is always true here, so this takes the direct path when the
					// unit is "l/s", null or empty and stores the value as l/s.
					if ("l/s".Equals(item.Unit) == bExceptionFound || string.IsNullOrEmpty(item.Unit) == bExceptionFound)
					{
						// Set Flow
						flow = Convert.ToDouble(item.Value);
					}
					else
					{
						tempFlow = 0;
						tempFlow = Convert.ToDouble(item.Value);

						// m3/h is multiplied by roughly 1/3.6, so 360 m3/h becomes about 100 l/s;
						// the float literal limits precision. A value in any other unit is stored
						// without conversion.
						if (item.Unit.Equals("m3/h"))
						{
							// Convert from m3/h to l/s
							tempFlow *= 0.27777777777778F;
						}
						// Set Flow
						flow = tempFlow;
					}
				}
			}
		}

		// Gets product's information from the instance Element
		public override void fetchCalculationData(CRevProductElement productElement)
		{
			double fl1;

			base.fetchCalculationData(productElement);

			// Volume flow
			fl1 = 0;
			// Flow is the sum over the HVAC end connectors; for example, connectors with 40 and 60
			// l/s give 100 l/s.
			CRevConnectorSet ductConnectors = productElement.endConnectors.connectorsByDomain(Domain.DomainHvac);
			foreach (CRevConnector con1 in ductConnectors)
				fl1 += con1.flow_ls;
			// The duct flow parameter is read only when the connector sum is exactly zero; if that
			// read also fails, flow stays 0.
			if (fl1 == 0 && productElement.Parameters.tryGetValue2(BuiltInParameter.RBS_DUCT_FLOW_PARAM, out fl1, UnitTypeId.LitersPerSecond) == false)
				fl1 = 0;
			flow = fl1;

			{
				// VAV-device
				int intVal;
				// isVavDevice is assigned again on the next line, so the result is whatever intVal
				// holds after the lookup, read as a positive or non-positive value.
				if (productElement.Parameters.tryGetValue2(CSharedParamId.ID2643_ProductVAVDevice, out intVal) == false)
					isVavDevice = false;
				isVavDevice = intVal > 0;
			}
			{
				// Required minimum volume flow
				fl1 = 0;
				// Each required flow is read in l/s and falls back to 0 when the shared parameter
				// cannot be read.
				if (productElement.Parameters.tryGetValue2(CSharedParamId.ID2640_ProductMinimumFlow, out fl1, UnitTypeId.LitersPerSecond) == false)
					fl1 = 0;
				minimumFlow = fl1;
			}
			{
				// Required normal volume flow
				fl1 = 0;
				if (productElement.Parameters.tryGetValue2(CSharedParamId.ID2641_ProductNormalFlow, out fl1, UnitTypeId.LitersPerSecond) == false)
					fl1 = 0;
				normalFlow = fl1;
			}
			{
				// Required boost volume flow
				fl1 = 0;
				if (productElement.Parameters.tryGetValue2(CSharedParamId.ID2642_ProductBoostFlow, out fl1, UnitTypeId.LitersPerSecond) == false)
					fl1 = 0;
				boostFlow = fl1;
			}
		}

		// Set symbol parameters for Revit Product
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool setSymbolParameters(CRevElement productSymbol)
		{
			string collarSizeString = null;

			base.setSymbolParameters(productSymbol);

			collarSizeString = "";

			// The diameter takes priority; otherwise a rectangular size is written as width "x"
			// height (300 and 200 give "300x200") only when both are nonzero.
			if (collarDiameter != 0)
				collarSizeString = collarDiameter.ToString();
			else if (collarHeight != 0 && collarWidth != 0)
				collarSizeString = collarWidth.ToString() + "x" + collarHeight.ToString();
			// With no usable collar size, the type's collar size parameter is left unchanged. The
			// method returns true whatever the base call returned.
			if (!string.IsNullOrEmpty(collarSizeString))
			{
				productSymbol.TypeParameters.setValue<string>(CSharedParamId.ID2032_FamCollarSize, collarSizeString);
			}

			GC.KeepAlive(this);
			return true;
		}

		// Set instance parameters for Revit Product
		[return: MarshalAs(UnmanagedType.U1)]
		public override unsafe bool setInstanceParameters(CRevElement productInstance)
		{
			base.setInstanceParameters(productInstance);

			// The elevation offset is written only for free placement; a terminal placed on the
			// end or side of a duct is positioned by the duct instead.
			if (installEndOfDuct == false && installSideOfDuct == false)
			{
				productInstance.Parameters.setValue(BuiltInParameter.INSTANCE_ELEVATION_PARAM, m_offset_mm, UnitTypeId.Millimeters);
			}
			// The arrow flags are written as integer 1 or 0 into the family parameters named here.
			productInstance.Parameters.setValue("AirArrow_U", (m_upArrow) ? 1 : 0);
			productInstance.Parameters.setValue("AirArrow_D", (m_downArrow) ? 1 : 0);
			productInstance.Parameters.setValue("AirArrow_L", (m_leftArrow) ? 1 : 0);
			productInstance.Parameters.setValue("AirArrow_R", (m_rightArrow) ? 1 : 0);
			productInstance.Parameters.setValue("angARR", m_arrowAngle, UnitTypeId.Degrees);
			productInstance.Parameters.setValue(CSharedParamId.ID2643_ProductVAVDevice, (m_vavDevice) ? 1 : 0);
			// The minimum and normal flows are written as 0 unless the device is VAV; the boost
			// flow and the duct flow are always written as stored.
			productInstance.Parameters.setValue(CSharedParamId.ID2640_ProductMinimumFlow, ((isVavDevice) ? m_minimumFlow : 0), UnitTypeId.LitersPerSecond);
			productInstance.Parameters.setValue(CSharedParamId.ID2641_ProductNormalFlow, ((isVavDevice) ? m_normalFlow : 0), UnitTypeId.LitersPerSecond);
			productInstance.Parameters.setValue(CSharedParamId.ID2642_ProductBoostFlow, m_boostFlow, UnitTypeId.LitersPerSecond);
			productInstance.Parameters.setValue(BuiltInParameter.RBS_DUCT_FLOW_PARAM, m_flow, UnitTypeId.LitersPerSecond);

			// installation parameters
			setInstallationParameters(productInstance);

			// The instance joins the mechanical system only when a system pointer is set, its type
			// is not 99, the terminal is placed freely and the instance has an HVAC end connector.
			if ((m_mechanicalSystem != null) && (mechanicalSystem->getType() != 99) && installEndOfDuct == false && installSideOfDuct == false && productInstance.endConnectors.hasDomain(Domain.DomainHvac))
			{
				// Failing to join the system is the only path that returns false; the result of
				// the base call is ignored.
				if (productInstance.addToSystem(new CRevSystemData(m_mechanicalSystem)) == null)
				{
					GC.KeepAlive(this);
					return false;
				}
			}

			return true;
		}

		// Set Installation Data
		[return: MarshalAs(UnmanagedType.U1)]
		public override unsafe bool setInstallationData(CMrvDeviceInstallationInfo* iData)
		{
			// When the base rejects the data, none of the mechanical fields are copied.
			if (base.setInstallationData(iData) == false)
				return false;

			// iData must point to a CMrvMechanicalDeviceInstallationInfo; the cast is not checked.
			// The system pointer is copied as it is, so it refers to the same system object the
			// installation data points to.
			m_mechanicalSystem = ((CMrvMechanicalDeviceInstallationInfo*)iData)->fSystem;
			offset = ((CMrvMechanicalDeviceInstallationInfo*)iData)->fOffset;
			installEndOfDuct = ((CMrvMechanicalDeviceInstallationInfo*)iData)->fInstallEndOfDuct;
			installSideOfDuct = ((CMrvMechanicalDeviceInstallationInfo*)iData)->fInstallSideOfDuct;
			upArrow = ((CMrvMechanicalDeviceInstallationInfo*)iData)->fUpArrow;
			downArrow = ((CMrvMechanicalDeviceInstallationInfo*)iData)->fDownArrow;
			leftArrow = ((CMrvMechanicalDeviceInstallationInfo*)iData)->fLeftArrow;
			rightArrow = ((CMrvMechanicalDeviceInstallationInfo*)iData)->fRightArrow;
			arrowAngle = ((CMrvMechanicalDeviceInstallationInfo*)iData)->fAngle;
			collarWidth = ((CMrvMechanicalDeviceInstallationInfo*)iData)->fWidth;
			collarHeight = ((CMrvMechanicalDeviceInstallationInfo*)iData)->fHeight;
			collarDiameter = ((CMrvMechanicalDeviceInstallationInfo*)iData)->fDiameter;

			GC.KeepAlive(this);
			return true;
		}

		// Installation attribute readers for the subclasses (iData is the mechanical subtype).
		protected static unsafe double getAndConvertFromMrvUnits(CMrvDeviceInstallationInfo* iData, InfoAttribute attribute)
		{
			CMrvMechanicalDeviceInstallationInfo* info = (CMrvMechanicalDeviceInstallationInfo*)iData;
			// Offset returns fOffset; every other attribute goes through getAngle, so ArrowAngle
			// returns fAngle and anything else returns 0.0.
			return attribute == InfoAttribute.Offset ? info->fOffset : getAngle(iData, attribute);
		}

		protected static unsafe bool getBool(CMrvDeviceInstallationInfo* iData, InfoAttribute attribute)
		{
			CMrvMechanicalDeviceInstallationInfo* info = (CMrvMechanicalDeviceInstallationInfo*)iData;
			// Only end-of-duct and the four arrow flags are mapped; any other attribute, including
			// side of duct, returns false.
			switch (attribute)
			{
				case InfoAttribute.IsEndOfDuct: return info->fInstallEndOfDuct;
				case InfoAttribute.UpArrow: return info->fUpArrow;
				case InfoAttribute.DownArrow: return info->fDownArrow;
				case InfoAttribute.LeftArrow: return info->fLeftArrow;
				case InfoAttribute.RightArrow: return info->fRightArrow;
				default: return false;
			}
		}

		protected static unsafe double getAngle(CMrvDeviceInstallationInfo* iData, InfoAttribute attribute)
		{
			return attribute == InfoAttribute.ArrowAngle ? ((CMrvMechanicalDeviceInstallationInfo*)iData)->fAngle : 0.0;
		}
	}
}
