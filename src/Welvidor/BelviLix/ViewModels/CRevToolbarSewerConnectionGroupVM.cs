/*
 * Builds the toolbar view model for a sewer connection. It keeps the connection and creates a
 * system item and a system-type item, plus a second pair when the connection is paired. It then
 * adds items for the appliance type, for either the discharge unit or the flow, and for the
 * continuous flow, each only when the connection defines it. Before the appliance item is built,
 * its value is normalized against the document's sewer standard. Changing the appliance writes it
 * to the model and revalidates the discharge unit or flow, guarded against re-entry by a flag.
 */
using Welvidor.WPFAPI.ViewModels;
using System.Diagnostics.CodeAnalysis;
using System;
using System.Reflection;
using Welvidor.BelviLix;
using Autodesk.Revit.DB;
using Welvidor.RevitCommonUtils;
using System.Collections.Generic;
using Welvidor.WPFAPI.Utils;
using Autodesk.Revit.DB.Plumbing;

namespace Welvidor.BelviLix.ViewModels
{
    [DefaultMember("Item")]
    partial class CRevToolbarSewerConnectionGroupVM : CRevToolbarConnectionPropertyGroupVM
    {
        private CRevProductConnection m_con = null;
        /// <summary>
        /// True while updateSewerPointParameters is running; a nested call during that time returns
        /// at once.
        /// </summary>
        private bool m_selfChange;
        private bool m_validationSelfChange;

        public CRevToolbarSewerConnectionGroupVM(CRevProductConnection con)
        {
            CRevToolbarSystemTypeItemVM systemTypeVM = null;
            CRevToolbarSystemTypeItemVM systemTypeVM2 = null;

            CRevDocument pscDoc = null;

            m_con = con;
            m_items = new List<CRevToolbarSimplePropertyItemVM>();
            name = con.groupName;

            // Without a Revit document the group keeps only its name and an empty item list, and
            // no system or property items are built.
            if(m_con.document == null)
            {
                GC.KeepAlive(this);
                return;
            }

            pscDoc = CRevDocument.get(m_con.document);

            system = new CRevToolbarSystemItemVM(con.system, con.groupName, con.system.defaultSystemId);
            // The type item is built from the system item, so the system item has to exist first,
            // although the type item goes into m_items ahead of it.
            systemTypeVM = new CRevToolbarSystemTypeItemVM(con.groupName, system, con.system.defaultSystemTypeId);

            m_items.Add(systemTypeVM);
            m_items.Add(system);

            if (con.isPaired == true)
            {
                systemPair = new CRevToolbarSystemItemVM(con.systemPair, con.groupName, con.systemPair.defaultSystemId);
                systemTypeVM2 = new CRevToolbarSystemTypeItemVM(con.groupName, systemPair, con.systemPair.defaultSystemTypeId);
                m_items.Add(systemTypeVM2);
                m_items.Add(systemPair);
            }

            if (con.sewerApplianceType != null)
            {
                // An unsupported document standard falls back to standard 2 for the check below.
                int standard = pscDoc.sewerStandard;

                if (ProductStandard.isSupportedStandard(standard) == false)
                {
                    standard = 2;
                }

                // An appliance value that the standard rejects, or a value of zero, is overwritten
                // on the connection itself with 9999 before the item is built. Example: value 0
                // becomes 9999 whatever the standard.
                if(ProductStandard.returnCheckedStandard(standard, con.sewerApplianceType.value) == false || con.sewerApplianceType.value == 0)
                {
                    con.sewerApplianceType.value = 9999;
                }

                appliance = new CRevToolbarSimplePropertyItemVM(con.document, con.sewerApplianceType);
                appliance.onValueChanged = updateSewerPointParameters;
                appliance.groupName = con.groupName;
                m_items.Add(appliance);
            }

            // At most one of the two is created; flow is used only when the connection has no
            // discharge unit.
            if (con.dischargeUnit != null)
            {
                dischargeUnit = new CRevToolbarSimplePropertyItemVM(con.document, con.dischargeUnit);
                dischargeUnit.groupName = con.groupName;
                m_items.Add(dischargeUnit);
            }
            else if (con.flow != null)
            {
                flow = new CRevToolbarSimplePropertyItemVM(con.document, con.flow);
                flow.groupName = con.groupName;
                m_items.Add(flow);
            }

            if (con.continuousFlow != null)
            {
                continuousFlow = new CRevToolbarSimplePropertyItemVM(con.document, con.continuousFlow);
                continuousFlow.groupName = con.groupName;
                m_items.Add(continuousFlow);
            }

            GC.KeepAlive(this);
        }

        public virtual CRevToolbarSimplePropertyItemVM appliance
        {
            get
            {
                return PropertyValue<CRevToolbarSimplePropertyItemVM>(
                "appliance");
            }
            set
            {
                SetPropertyValue<CRevToolbarSimplePropertyItemVM>("appliance", value);
            }
        }

        public virtual CRevToolbarSimplePropertyItemVM dischargeUnit
        {
            get
            {
                return PropertyValue<CRevToolbarSimplePropertyItemVM>(
                "dischargeUnit");
            }
            set
            {
                SetPropertyValue<CRevToolbarSimplePropertyItemVM>("dischargeUnit", value);
            }
        }

        public virtual CRevToolbarSimplePropertyItemVM continuousFlow
        {
            get
            {
                return PropertyValue<CRevToolbarSimplePropertyItemVM>(
                "continuousFlow");
            }
            set
            {
                SetPropertyValue<CRevToolbarSimplePropertyItemVM>("continuousFlow", value);
            }
        }

        /// <summary>
        /// Rejects a negative value being validated. An error already in err is kept and fails
        /// validation.
        /// </summary>
        [SuppressMessage("ReSharper", "VSTHRD105")]
        public bool validate(double val, ref string err)
        {
            if (val < 0.0)
            {
                err = CRevString.localStr(63484, "Value should be zero or greater than zero");
            }

            // A negative val replaces any incoming error text with the localized message. Example:
            // val -1 with an empty err returns false.
            bool result = (err == null || err.Length == 0);

            GC.KeepAlive(this);

            return result;
        }

        /// <summary>
        /// The chosen appliance type is written to the sewer point, and the discharge unit or flow
        /// is validated again against it.
        /// </summary>
        private void updateSewerPointParameters(CRevToolbarSimplePropertyItemVM item)
        {
            // Prevents the write and revalidation below from running again while they are already
            // in progress.
            if (m_selfChange)
                return;
            m_selfChange = true;
            // The appliance value is pushed to the model before the dependent field is
            // revalidated.
            item.synchToModel();
            if (dischargeUnit != null)
                dischargeUnit.doubleValue.ForceValidation();
            else if (flow != null)
                flow.doubleValue.ForceValidation();
            m_selfChange = false;
        }

        /// <summary>
        /// Does nothing for sewer connections; merging another group leaves this one unchanged.
        /// </summary>
        public override void mergeProperties(CRevToolbarConnectionPropertyGroupVM group2)
        {

        }
    }
}
