/*
 * Represents a gas device product that writes its host offset and an optional mechanical system
 * onto a placed Revit instance, and defines the flow, power and design inlet pressure inputs for
 * its connectors. setInstallationData or the mechanicalSystem setter fills the system pointer,
 * which setInstanceParameters later reads; until one of them sets it, the pointer stays null and
 * no system link is made. Methods that touch native pointers end with GC.KeepAlive so the object
 * stays reachable until those reads finish.
 */
using Autodesk.Revit.DB;
using CQpd;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Common;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitCommonUtils;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows;

namespace Welvidor.BelviLix
{
    public partial class CRevGasDevice : CRevProduct
    {
        /// <summary>
        /// Gas devices never allow grid installation; the getter returns a constant false.
        /// </summary>
        public override bool isGridInstallationAllowed
        {
            get
            {
                bool result = false;
                return result;
            }
        }

        /// <summary>
        /// Raw pointer to a native system; null, as set by the constructor, means
        /// setInstanceParameters attaches no system.
        /// </summary>
        public unsafe CMrvSystem* mechanicalSystem
        {
            get
            {
                CMrvSystem* ptr = this.m_mechanicalSystem;
                return ptr;
            }
            set
            {
                this.m_mechanicalSystem = value;
            }
        }

        public string originalRfaName
        {
            get
            {
                string originalRfaName = this.m_originalRfaName;
                return originalRfaName;
            }
            set
            {
                this.m_originalRfaName = value;
            }
        }

        /// <summary>
        /// The flag turns true only after the body finishes, so if the body throws, the finally
        /// block disposes the partly built object through the base.
        /// </summary>
        public unsafe CRevGasDevice()
        {
            bool flag = false;
            try
            {
                this.m_mechanicalSystem = null;
                flag = true;
            }
            finally
            {
                if (!flag)
                {
                    base.Dispose(true);
                }
            }
        }

        public override unsafe bool setInstanceParameters(CRevElement productInstance)
        {
            base.setInstanceParameters(productInstance);
            // The inherited offset, in millimetres, is written to the host offset before any
            // system work, so the offset is set even when system attachment fails.
            productInstance.Parameters.setValue(BuiltInParameter.INSTANCE_FREE_HOST_OFFSET_PARAM, this.m_offset_mm, UnitTypeId.Millimeters);

            // Short-circuit order matters: the pointer is checked for null before Module1.bblb
            // reads it. A null pointer or a read value of 99 skips attachment and still yields
            // true; false comes only when addToSystem returns null.
            if (this.m_mechanicalSystem != null && Module1.bblb(this.m_mechanicalSystem) != 99 && productInstance.addToSystem(new CRevSystemData(this.m_mechanicalSystem)) == null)
            {
                // Keeps this object reachable until the native pointer has been used, so
                // finalization cannot run during the call.
                GC.KeepAlive(this);
                return false;
            }

            return true;
        }

        public override unsafe bool setInstallationData(CMrvDeviceInstallationInfo* iData)
        {
            // If the base rejects the data, the system pointer and offset keep their previous
            // values.
            if (!base.setInstallationData(iData))
            {
                return false;
            }

            // Both values come from the native installation info through Module1 accessors, and
            // the new system pointer replaces any earlier one.
            this.mechanicalSystem = Module1.betf(Module1.beyd(iData));
            this.offset = Module1.beyc(Module1.beyb(iData));
            GC.KeepAlive(this);
            return true;
        }

        public override void getConnectionProperties(CRevConnector con, CRevProductConnection prCon)
        {
            CRevProductDoubleParameterProperty cRevProductDoubleParameterProperty = null;
            CRevDocument document = null;
            // Unlike the shunt unit, this override does not call the base implementation; it
            // creates the three double properties itself and registers them in the order flow,
            // power, pressure.
            prCon.givenFlow = new CRevProductDoubleParameterProperty(CRevString.localStr(63314, "Flow"), CSharedParamId.G_GasDevice_GivenFlow, SpecTypeId.Flow);
            prCon.givenPower = new CRevProductDoubleParameterProperty(CRevString.localStr(63336, "Power"), CSharedParamId.G_GasDevice_GivenPower, SpecTypeId.HvacPower);
            cRevProductDoubleParameterProperty = new CRevProductDoubleParameterProperty(CRevString.localStr(63622, "Design inlet pressure"), CSharedParamId.G_GasAirWater_DesignInletPressure, SpecTypeId.PipingPressure);
            // Design inlet pressure is bounded below by zero and above by Module1.avyz.
            cRevProductDoubleParameterProperty.setMinMax(0.0, Module1.avyz);
            prCon.requiredPressure = cRevProductDoubleParameterProperty;
            prCon.parameterProperties.Add(prCon.givenFlow);
            prCon.parameterProperties.Add(prCon.givenPower);
            prCon.parameterProperties.Add(prCon.requiredPressure);
            document = CRevDocument.get(prCon.document);
            
            // Only documents whose gasStandard equals 5 get the extra boolean heating value
            // option, which defaults to 0.
            if (document.gasStandard == 5)
            {
                prCon.useHigherHeatingValue = new CRevProductBooleanParameterProperty(CRevString.localStr(70036, "Use higher heating value"), CSharedParamId.G_Gas_UseHigherHeatingValueDim);
                prCon.useHigherHeatingValue.setDefaultValue(0);
                prCon.parameterProperties.Add(prCon.useHigherHeatingValue);
            }

            GC.KeepAlive(this);
        }

        public unsafe override bool fetchMrvData(CMrvProject* activePrj, partClassId pcId, string familyId, string prId, string familyName)
        {
            // Forwards every argument to the base implementation; the override itself returns
            // true.
            base.fetchMrvData(activePrj, pcId, familyId, prId, familyName);
            return true;
        }


        private void releaseNativeData()
        {
        }

        /// <summary>
        /// Runs releaseNativeData before base disposal. The finally block ensures base disposal happens even if
        /// releaseNativeData throws.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            if (A_0)
            {
                try
                {
                    this.releaseNativeData();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                // With false, releaseNativeData is skipped and only the base is called, with false
                // passed on.
                base.Dispose(false);
            }
        }

        protected unsafe CMrvSystem* m_mechanicalSystem;

        /// <summary>
        /// Stored and returned through originalRfaName; nothing else in this class reads it.
        /// </summary>
        protected string m_originalRfaName;
    }
}
