using Autodesk.Revit.DB;
using CQpd;
using Welvidor.BelviLix.Common;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitCommonUtils;
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Shunt unit product. Holds the primary-side sizing inputs, valve data and calculation results
    /// read back from the placed element's parameters.
    /// </summary>
    public class CRevShuntUnit : CRevPipeDevice
    {
        public int shuntControlValveLocation
        {
            get
            {
                int num = this.m_shuntControlValveLocation;
                return num;
            }
            set
            {
                this.m_shuntControlValveLocation = value;
            }
        }

        public double primarySizingFlow
        {
            get
            {
                double num = this.m_primarySizingFlow;
                return num;
            }
            set
            {
                this.m_primarySizingFlow = value;
            }
        }

        public double primaryGivePressureDrop
        {
            get
            {
                double num = this.m_primaryGivePressureDrop;
                return num;
            }
            set
            {
                this.m_primaryGivePressureDrop = value;
            }
        }

        public double givenTempDiff
        {
            get
            {
                double num = this.m_givenTempDiff;
                return num;
            }
            set
            {
                this.m_givenTempDiff = value;
            }
        }

        public double controlValveKv
        {
            get
            {
                double num = this.m_controlValveKv;
                return num;
            }
            set
            {
                this.m_controlValveKv = value;
            }
        }

        public double controlValveDp
        {
            get
            {
                double num = this.m_controlValveDp;
                return num;
            }
            set
            {
                this.m_controlValveDp = value;
            }
        }

        public double adjustableValveKvForMaxDp
        {
            get
            {
                double num = this.m_adjustableValveKvForMaxDp;
                return num;
            }
            set
            {
                this.m_adjustableValveKvForMaxDp = value;
            }
        }

        public double adjustableValveKvForMinDp
        {
            get
            {
                double num = this.m_adjustableValveKvForMinDp;
                return num;
            }
            set
            {
                this.m_adjustableValveKvForMinDp = value;
            }
        }

        public double adjustableValveMinDp
        {
            get
            {
                double num = this.m_adjustableValveMinDp;
                return num;
            }
            set
            {
                this.m_adjustableValveMinDp = value;
            }
        }

        public double adjustableValveMaxDp
        {
            get
            {
                double num = this.m_adjustableValveMaxDp;
                return num;
            }
            set
            {
                this.m_adjustableValveMaxDp = value;
            }
        }

        public int shuntConfigurationType
        {
            get
            {
                int num = this.m_shuntConfigurationType;
                return num;
            }
            set
            {
                this.m_shuntConfigurationType = value;
            }
        }

        public double calcResulPrimaryFlow_ls
        {
            get
            {
                double num = this.m_calcResultPrimaryFlow_ls;
                return num;
            }
            set
            {
                this.m_calcResultPrimaryFlow_ls = value;
            }
        }

        public double calcResultSecondaryFlow_ls
        {
            get
            {
                double num = this.m_calcResultSecondaryFlow_ls;
                return num;
            }
            set
            {
                this.m_calcResultSecondaryFlow_ls = value;
            }
        }

        public double calcResultSecondaryPressureDrop_pa
        {
            get
            {
                double num = this.m_calcResultSecondaryPressureDrop_pa;
                return num;
            }
            set
            {
                this.m_calcResultSecondaryPressureDrop_pa = value;
            }
        }

        /// <summary>
        /// Sets the part class to PID_SHUNT_UNIT. If the assignment throws, the finally block
        /// disposes the partly built object, so nothing half-initialised is left holding base
        /// resources.
        /// </summary>
        public CRevShuntUnit()
        {
            bool flag = false;
            try
            {
                classification.partClassId = partClassId.PID_SHUNT_UNIT;
                GC.KeepAlive(this);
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

        /// <summary>
        /// Order matters for the dialog: mechanical group with volume first, then the identity
        /// group, then whatever the base class adds.
        /// </summary>
        public override List<CRevProductPropertyGroup> installationProperties(CRevDocument rdoc)
        {
            List<CRevProductPropertyGroup> list = null;
            List<CRevProductPropertyGroup> list2 = null;
            CRevProductPropertyGroup cRevProductPropertyGroup = null;
            CRevProductPropertyGroup cRevProductPropertyGroup2 = null;
            cRevProductPropertyGroup2 = null;
            list2 = null;
            list = new List<CRevProductPropertyGroup>();
            cRevProductPropertyGroup2 = CRevProduct.mechanicalGroupWithVolume();
            list.Add(cRevProductPropertyGroup2);
            cRevProductPropertyGroup = new CRevProductPropertyGroup(CRevProductPropertyGroupType.Identity);
            // The installation-code property is built for the PID_VALVE_CONTROL class rather than
            // the shunt unit's own class.
            base.initInstallationCodeProperty(rdoc, ref cRevProductPropertyGroup, partClassId.PID_VALVE_CONTROL, CMrvVariableData.groupFlag.GROUP_PRODUCT_INFORMATION);
            base.initStatusCodeProperty(rdoc, ref cRevProductPropertyGroup);
            list.Add(cRevProductPropertyGroup);
            list2 = base.installationProperties(rdoc);
            list.AddRange(list2);
            GC.KeepAlive(this);
            return list;
        }

        /// <summary>
        /// Writes type parameters. The configuration type is always written as 0, whatever
        /// shuntConfigurationType holds, so a value read back by fetchCalculationData is never
        /// written out here.
        /// </summary>
        public override bool setSymbolParameters(CRevElement productSymbol)
        {
            // The base result is ignored; this method always returns true.
            base.setSymbolParameters(productSymbol);
            productSymbol.TypeParameters.setValue<int>(CSharedParamId.eShuntBox_ShuntControlValveLocation, this.shuntControlValveLocation);
            productSymbol.TypeParameters.setValue<int>(CSharedParamId.eShuntBox_ShuntConfigurationType, 0);
            GC.KeepAlive(this);
            return true;
        }

        /// <summary>
        /// Reads every shunt value from the element. Any parameter that is missing or unreadable
        /// leaves its property at 0.0 (or 0), never at the previous value. Callers cannot tell a
        /// real zero from an absent parameter.
        /// </summary>
        public override void fetchCalculationData(CRevProductElement productElement)
        {
            base.fetchCalculationData(productElement);
            double num = 0.0;

            // Flows are read in litres per second, pressures in pascals and the temperature
            // difference in degrees Celsius. Kv values are read without a unit.
            if (!productElement.Parameters.tryGetValue2(CSharedParamId.eShuntBox_PrimaryFlow, ref num, UnitTypeId.LitersPerSecond))
            {
                num = 0.0;
            }

            this.primarySizingFlow = num;
            double num2 = 0.0;

            if (!productElement.Parameters.tryGetValue2(CSharedParamId.eShuntBox_PrimaryPressureDrop, ref num2, UnitTypeId.Pascals))
            {
                num2 = 0.0;
            }

            this.primaryGivePressureDrop = num2;
            double num3 = 0.0;
            if (!productElement.Parameters.tryGetValue2(CSharedParamId.G_StrangCommon_TemperatureDifference, ref num3, UnitTypeId.Celsius))
            {
                num3 = 0.0;
            }

            this.givenTempDiff = num3;
            double num4 = 0.0;
            if (!productElement.Parameters.tryGetValue2(CSharedParamId.eShuntBox_ControlValveKv, ref num4))
            {
                num4 = 0.0;
            }

            this.controlValveKv = num4;
            double num5 = 0.0;
            if (!productElement.Parameters.tryGetValue2(CSharedParamId.eShuntBox_ControlValveDp, ref num5, UnitTypeId.Pascals))
            {
                num5 = 0.0;
            }

            this.controlValveDp = num5;
            double num6 = 0.0;
            if (!productElement.Parameters.tryGetValue2(CSharedParamId.eShuntBox_AdjValveKvMaxDp, ref num6))
            {
                num6 = 0.0;
            }

            this.adjustableValveKvForMaxDp = num6;
            double num7 = 0.0;
            if (!productElement.Parameters.tryGetValue2(CSharedParamId.eShuntBox_AdjValveKvMinDp, ref num7))
            {
                num7 = 0.0;
            }

            this.adjustableValveKvForMinDp = num7;
            double num8 = 0.0;
            if (!productElement.Parameters.tryGetValue2(CSharedParamId.eShuntBox_AdjValveMaxDp, ref num8, UnitTypeId.Pascals))
            {
                num8 = 0.0;
            }

            this.adjustableValveMaxDp = num8;
            double num9 = 0.0;
            if (!productElement.Parameters.tryGetValue2(CSharedParamId.eShuntBox_AdjValveMinDp, ref num9, UnitTypeId.Pascals))
            {
                num9 = 0.0;
            }

            this.adjustableValveMinDp = num9;
            int num10 = 0;
            // Valve location and configuration type live on the type (symbol), not the instance,
            // matching where setSymbolParameters writes them.
            if (!productElement.TypeParameters.tryGetValue2(CSharedParamId.eShuntBox_ShuntControlValveLocation, ref num10))
            {
                num10 = 0;
            }

            this.shuntControlValveLocation = num10;
            int num11 = 0;
            if (!productElement.TypeParameters.tryGetValue2(CSharedParamId.eShuntBox_ShuntConfigurationType, ref num11))
            {
                num11 = 0;
            }

            this.shuntConfigurationType = num11;
            double num12 = 0.0;
            if (!productElement.Parameters.tryGetValue2(CSharedParamId.R_StrangCommon_CalcResultFlow_ls, ref num12, UnitTypeId.LitersPerSecond))
            {
                num12 = 0.0;
            }

            this.calcResulPrimaryFlow_ls = num12;
            double num13 = 0.0;
            if (!productElement.Parameters.tryGetValue2(CSharedParamId.R_StrangCommon_SecondaryFlow, ref num13, UnitTypeId.LitersPerSecond))
            {
                num13 = 0.0;
            }

            this.calcResultSecondaryFlow_ls = num13;
            double num14 = 0.0;
            if (!productElement.Parameters.tryGetValue2(CSharedParamId.R_StrangCommon_SecondaryPressureDrop, ref num14, UnitTypeId.Pascals))
            {
                num14 = 0.0;
            }

            this.calcResultSecondaryPressureDrop_pa = num14;
        }

        /// <summary>
        /// Adds shunt-specific connection fields only when isMC is true. Otherwise the connection
        /// keeps exactly what the base class set.
        /// </summary>
        public override void getConnectionProperties(CRevConnector con, CRevProductConnection prCon)
        {
            base.getConnectionProperties(con, prCon);

            if (this.isMC)
            {
                if (con.isPrimaryCircuit)
                {
                    // The localised prefix is prepended, so calling this twice on the same prCon
                    // would repeat "Primary: " in the group name.
                    prCon.groupName = CRevString.localStr(63582, "Primary: ") + prCon.groupName;
                    prCon.shuntFlow = new CRevProductDoubleParameterProperty(CRevString.localStr(69304, "Sizing Flow"), CSharedParamId.eShuntBox_PrimaryFlow, SpecTypeId.Flow);
                    prCon.shuntPressureDrop = new CRevProductDoubleParameterProperty(CRevString.localStr(63335, "Pressure Drop"), CSharedParamId.eShuntBox_PrimaryPressureDrop, SpecTypeId.PipingPressure);
                    prCon.dTempByDevice = new CRevProductDoubleParameterProperty(CRevString.localStr(63598, "Temperature difference"), CSharedParamId.G_StrangCommon_TemperatureDifference, SpecTypeId.PipingTemperature);
                    prCon.isPrimaryCircuit = true;
                    prCon.parameterProperties.Add(prCon.shuntFlow);
                    prCon.parameterProperties.Add(prCon.shuntPressureDrop);
                    // The temperature difference may be left empty. If given, its lower bound is
                    // 0.1, which rules out zero, a likely divisor when a flow is derived from it.
                    prCon.dTempByDevice.isValueOptional = true;
                    prCon.dTempByDevice.setMin(0.1);
                    prCon.parameterProperties.Add(prCon.dTempByDevice);
                }
                else if (con.isSecondaryCircuit)
                {
                    // The secondary circuit only gets a label and flag. Its flow and pressure drop
                    // come from calculation results, not from user input here.
                    prCon.groupName = CRevString.localStr(63584, "Secondary: ") + prCon.groupName;
                    prCon.isSecondaryCircuit = true;
                }
            }

            GC.KeepAlive(this);
        }

        private int m_shuntControlValveLocation;

        private double m_primarySizingFlow;

        private double m_primaryGivePressureDrop;

        private double m_givenTempDiff;

        private double m_controlValveKv;

        private double m_controlValveDp;

        private double m_adjustableValveKvForMaxDp;

        private double m_adjustableValveKvForMinDp;

        private double m_adjustableValveMinDp;

        private double m_adjustableValveMaxDp;

        private int m_shuntConfigurationType;

        private double m_calcResultPrimaryFlow_ls;

        private double m_calcResultSecondaryFlow_ls;

        private double m_calcResultSecondaryPressureDrop_pa;
    }
}
