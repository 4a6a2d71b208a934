/*
 * Models a duct fan product: it reads and writes its pressure rise in Pa, builds its installation
 * property groups and decides whether it sits in line in a duct. initInstanceData sets isInline
 * from the element's HVAC connectors unless isMC is set. componentInstallation reports that value.
 * Instances are written through setInstanceParameters, which then calls setInstallationParameters.
 */
using Autodesk.Revit.DB;
using Welvidor;
using Welvidor.RevitCommonUtils;
using Welvidor.BelviLix;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Welvidor.BelviLix
{
	public class CRevDuctFan : CRevProduct
	{
		// Device size
		protected unsafe CQpdDuctSize* m_deviceSize;

		// Pressure increase [Pa]
		protected float m_pressureIncrease;

		// Is in-line fan device
		protected bool m_isInline;

		public CRevDuctFan()
		{
			bool _dis_0 = false;
			try
			{
				// Marks the product as a duct fan part; installationProperties uses the same class
				// id for the installation code.
				classification.partClassId = CQpd.partClassId.DuctFan;

				m_isInline = false;

				_dis_0 = true;
			}
			finally
			{
				if (!_dis_0)
					base.Dispose(true);
			}
		}

		public float pressureIncrease
		{
			get { return m_pressureIncrease; }
			set { m_pressureIncrease = value; }
		}

		public override bool componentInstallation
		{
			get { return isInline; }
		}

		public override CRevResultMessage fetchReplacementData(CRevProductElement elem)
		{
			CRevResultMessage res = null;

			res = base.fetchReplacementData(elem);

			// A base error is returned at once and the pressure rise keeps its previous value.
			if (res.isError)
			{
				GC.KeepAlive(this);
				return res;
			}

			{
				// Pressure Rise [Pa]
				double dVal = 0;

				// The lookup's success flag is ignored; whatever dVal holds afterwards is narrowed
				// to float.
				elem.Parameters.tryGetValue(CParamId.PipingPressureRise, out dVal, UnitTypeId.Pascals);

				pressureIncrease = (float)dVal;
			}

			return res;
		}

		public override List<CRevProductPropertyGroup> installationProperties(CRevDocument rdoc)
		{
			List<CRevProductPropertyGroup> propGroups;

			propGroups = new List<CRevProductPropertyGroup>();

			// The pressure rise group is offered only when isMC is set, with limits of 0 to 99999.
			// It comes first, then the base groups, then the identity group with installation and
			// status codes.
			if (isMC)
			{
				CRevProductPropertyGroup aGroup;

				aGroup = new CRevProductPropertyGroup(CRevProductPropertyGroupType.Calculation);

				// Pressure rise [Pa]

				CRevProductDoubleParameterProperty uiProp;

				uiProp = new CRevProductDoubleParameterProperty(
					CRevString.localStr(63482, "Pressure Rise"),
					CParamId.PipingPressureRise,
					SpecTypeId.HvacPressure);
				uiProp.setMinMax(0, 99999);

				aGroup.add(uiProp);

				propGroups.Add(aGroup);
			}

			List<CRevProductPropertyGroup> superPropGroups = base.installationProperties(rdoc);

			propGroups.AddRange(superPropGroups);

			CRevProductPropertyGroup idGroup;
			idGroup = new CRevProductPropertyGroup(CRevProductPropertyGroupType.Identity);
			initInstallationCodeProperty(rdoc, ref idGroup, CQpd.partClassId.DuctFan, CMrvVariableData.groupFlag.Identity);
			initStatusCodeProperty(rdoc, ref idGroup);
			propGroups.Add(idGroup);

			GC.KeepAlive(this);

			return propGroups;
		}

		public override void getInfoProperties(CRevPropertyContainer propertyContainer, CRevDocument rdoc)
		{
			// The info panel shows only a localized type line.
			propertyContainer.setPropertyValue(CRevString.localStr(65018, "Type:"), CRevString.localStr(42218, "Duct fan"));

			GC.KeepAlive(this);
		}

		// Setting symbol parameters for Revit Product
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool setSymbolParameters(CRevElement productSymbol)
		{
			bool _ret;
			_ret = base.setSymbolParameters(productSymbol);
			return _ret;
		}

		// Setting instance parameters for Revit Product
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool setInstanceParameters(CRevElement productInstance)
		{
			base.setInstanceParameters(productInstance);

			productInstance.Parameters.setValue(CParamId.PipingPressureRise, pressureIncrease, UnitTypeId.Pascals);

			setInstallationParameters(productInstance);

			return true;
		}

		// Set Installation Parameters
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool setInstallationParameters(CRevElement instanceElem)
		{
			// Sets the duct connection size, sets the connection type to 1 and then refreshes the
			// system code, in that order.
			CRevProduct.setDuctConnectionSize(instanceElem);
			instanceElem.Parameters.setValue<int>(CSharedParamId.ID2069_ProductConnType, 1);
			instanceElem.updateSystemCode();

			GC.KeepAlive(this);
			return true;
		}

		public override void initInstanceData(CRevElement instanceElement)
		{
			CRevConnectorSet ductsConnectors = null;
			// When isMC is set, isInline is left unchanged. Otherwise, a single HVAC connector
			// means not in line, and several connectors count as in line only when
			// connectorsInline reports so.
			if (!isMC)
			{
				ductsConnectors = instanceElement.endConnectors.connectorsByDomain(Domain.DomainHvac);
				if (ductsConnectors.size == 1)
				{
					isInline = false;
				}
				else if (ductsConnectors.connectorsInline())
				{
					isInline = true;
				}
				else
				{
					isInline = false;
				}
			}
		}

		public override CRevElementFilter targetElementFilter()
		{
			CRevElementFilter filter = null;

			filter = new CRevElementFilter();

			// Only duct curves are accepted as placement targets.
			filter.addRule(new CRevCategoryFilterRule(BuiltInCategory.OST_DuctCurves));

			GC.KeepAlive(this);
			return filter;
		}

		// In-line fan device
		public bool isInline
		{
			get { return m_isInline; }
			set { m_isInline = value; }
		}

		public override BuiltInCategory category
		{
			get { return BuiltInCategory.OST_DuctAccessory; }
		}
	}
}
