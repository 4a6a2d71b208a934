/*
 * Represents a shunt unit product that holds primary-circuit sizing inputs, valve data and
 * calculation results as plain fields. fetchCalculationData fills every field from the placed
 * element's parameters and falls back to zero for any value it cannot read. In MC mode,
 * getConnectionProperties labels connectors as primary or secondary and exposes the primary sizing
 * inputs. Those primary connector properties use the same shared parameter ids that
 * fetchCalculationData reads into primarySizingFlow, primaryGivePressureDrop and givenTempDiff.
 */
using Autodesk.Revit.DB;
using CQpd;
using Welvidor.BelviLix.Common;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitCommonUtils;
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    public class CRevShuntUnit : CRevPipeDevice
    {
        /// <summary>
        /// Read from the type parameters in fetchCalculationData and written back to the type in
        /// setSymbolParameters.
        /// </summary>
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

        /// <summary>
        /// Litres per second, as read by fetchCalculationData; zero when the parameter is absent.
        /// </summary>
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

        /// <summary>
        /// Pascals, read from the primary pressure drop parameter.
        /// </summary>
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

        /// <summary>
        /// Temperature difference read with the Celsius unit; zero when unset.
        /// </summary>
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

        /// <summary>
        /// Kv values are read without a unit conversion, unlike the flows and pressures.
        /// </summary>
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

        /// <summary>
        /// Calculation result in litres per second, read from the common result-flow parameter.
        /// </summary>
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

        /// <summary>
        /// Secondary-side pressure drop result in pascals.
        /// </summary>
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
        /// Sets the shunt unit part class; if the body throws, the finally block disposes the base.
        /// </summary>
        public CRevShuntUnit()
        {
            bool constructed = false;
            try
            {
                classification.partClassId = partClassId.PID_SHUNT_UNIT;
                GC.KeepAlive(this);
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    base.Dispose(true);
                }
            }
        }

        public override List<CRevProductPropertyGroup> installationProperties(CRevDocument rdoc)
        {
            List<CRevProductPropertyGroup> groups = null;
            List<CRevProductPropertyGroup> baseGroups = null;
            CRevProductPropertyGroup identityGroup = null;
            CRevProductPropertyGroup mechanicalGroup = null;
            mechanicalGroup = null;
            baseGroups = null;
            groups = new List<CRevProductPropertyGroup>();
            // The mechanical group with volume comes first, then identity, then the base groups;
            // the order of the returned list follows these Add calls.
            mechanicalGroup = CRevProduct.mechanicalGroupWithVolume();
            groups.Add(mechanicalGroup);
            identityGroup = new CRevProductPropertyGroup(CRevProductPropertyGroupType.Identity);
            // Same identity setup as the radiator: the installation code uses PID_VALVE_CONTROL in
            // the product-information group, then the status code is added.
            base.initInstallationCodeProperty(rdoc, ref identityGroup, partClassId.PID_VALVE_CONTROL, CMrvVariableData.groupFlag.GROUP_PRODUCT_INFORMATION);
            base.initStatusCodeProperty(rdoc, ref identityGroup);
            groups.Add(identityGroup);
            baseGroups = base.installationProperties(rdoc);
            groups.AddRange(baseGroups);
            GC.KeepAlive(this);
            return groups;
        }

        public override bool setSymbolParameters(CRevElement productSymbol)
        {
            // Base parameters are written first, then the valve location held in the property goes
            // to the type parameter.
            base.setSymbolParameters(productSymbol);
            productSymbol.TypeParameters.setValue<int>(CSharedParamId.eShuntBox_ShuntControlValveLocation, this.shuntControlValveLocation);
            productSymbol.TypeParameters.setValue<int>(CSharedParamId.eShuntBox_ShuntConfigurationType, 0);
            GC.KeepAlive(this);
            return true;
        }

        public override void fetchCalculationData(CRevProductElement productElement)
        {
            base.fetchCalculationData(productElement);
            double primaryFlow = 0.0;

            // Each value follows the same pattern: try to read it with its unit, and on failure
            // reset the local to zero. The field therefore gets zero whatever the failed call left
            // in the variable, so a missing flow reads as 0.0 l/s and never as a stale value.
            if (!productElement.Parameters.tryGetValue2(CSharedParamId.eShuntBox_PrimaryFlow, ref primaryFlow, UnitTypeId.LitersPerSecond))
            {
                primaryFlow = 0.0;
            }

            this.primarySizingFlow = primaryFlow;
            double primaryPressureDrop = 0.0;

            if (!productElement.Parameters.tryGetValue2(CSharedParamId.eShuntBox_PrimaryPressureDrop, ref primaryPressureDrop, UnitTypeId.Pascals))
            {
                primaryPressureDrop = 0.0;
            }

            this.primaryGivePressureDrop = primaryPressureDrop;
            double tempDiff = 0.0;
            if (!productElement.Parameters.tryGetValue2(CSharedParamId.G_StrangCommon_TemperatureDifference, ref tempDiff, UnitTypeId.Celsius))
            {
                tempDiff = 0.0;
            }

            this.givenTempDiff = tempDiff;
            double ctrlValveKv = 0.0;
            // The Kv reads have no unit argument, so those values are taken as stored.
            if (!productElement.Parameters.tryGetValue2(CSharedParamId.eShuntBox_ControlValveKv, ref ctrlValveKv))
            {
                ctrlValveKv = 0.0;
            }

            this.controlValveKv = ctrlValveKv;
            double ctrlValveDp = 0.0;
            if (!productElement.Parameters.tryGetValue2(CSharedParamId.eShuntBox_ControlValveDp, ref ctrlValveDp, UnitTypeId.Pascals))
            {
                ctrlValveDp = 0.0;
            }

            this.controlValveDp = ctrlValveDp;
            double adjValveKvMaxDp = 0.0;
            if (!productElement.Parameters.tryGetValue2(CSharedParamId.eShuntBox_AdjValveKvMaxDp, ref adjValveKvMaxDp))
            {
                adjValveKvMaxDp = 0.0;
            }

            this.adjustableValveKvForMaxDp = adjValveKvMaxDp;
            double adjValveKvMinDp = 0.0;
            if (!productElement.Parameters.tryGetValue2(CSharedParamId.eShuntBox_AdjValveKvMinDp, ref adjValveKvMinDp))
            {
                adjValveKvMinDp = 0.0;
            }

            this.adjustableValveKvForMinDp = adjValveKvMinDp;
            double adjValveMaxDp = 0.0;
            if (!productElement.Parameters.tryGetValue2(CSharedParamId.eShuntBox_AdjValveMaxDp, ref adjValveMaxDp, UnitTypeId.Pascals))
            {
                adjValveMaxDp = 0.0;
            }

            this.adjustableValveMaxDp = adjValveMaxDp;
            double adjValveMinDp = 0.0;
            if (!productElement.Parameters.tryGetValue2(CSharedParamId.eShuntBox_AdjValveMinDp, ref adjValveMinDp, UnitTypeId.Pascals))
            {
                adjValveMinDp = 0.0;
            }

            this.adjustableValveMinDp = adjValveMinDp;
            int valveLocation = 0;
            // Valve location and configuration type come from TypeParameters rather than instance
            // parameters, matching where setSymbolParameters writes the location.
            if (!productElement.TypeParameters.tryGetValue2(CSharedParamId.eShuntBox_ShuntControlValveLocation, ref valveLocation))
            {
                valveLocation = 0;
            }

            this.shuntControlValveLocation = valveLocation;
            int configurationType = 0;
            if (!productElement.TypeParameters.tryGetValue2(CSharedParamId.eShuntBox_ShuntConfigurationType, ref configurationType))
            {
                configurationType = 0;
            }

            this.shuntConfigurationType = configurationType;
            double resultPrimaryFlow = 0.0;
            // The results use the common calculation result ids; when a result is absent it
            // becomes zero.
            if (!productElement.Parameters.tryGetValue2(CSharedParamId.R_StrangCommon_CalcResultFlow_ls, ref resultPrimaryFlow, UnitTypeId.LitersPerSecond))
            {
                resultPrimaryFlow = 0.0;
            }

            this.calcResulPrimaryFlow_ls = resultPrimaryFlow;
            double resultSecondaryFlow = 0.0;
            if (!productElement.Parameters.tryGetValue2(CSharedParamId.R_StrangCommon_SecondaryFlow, ref resultSecondaryFlow, UnitTypeId.LitersPerSecond))
            {
                resultSecondaryFlow = 0.0;
            }

            this.calcResultSecondaryFlow_ls = resultSecondaryFlow;
            double resultSecondaryPressureDrop = 0.0;
            if (!productElement.Parameters.tryGetValue2(CSharedParamId.R_StrangCommon_SecondaryPressureDrop, ref resultSecondaryPressureDrop, UnitTypeId.Pascals))
            {
                resultSecondaryPressureDrop = 0.0;
            }

            this.calcResultSecondaryPressureDrop_pa = resultSecondaryPressureDrop;
        }

        public override void getConnectionProperties(CRevConnector con, CRevProductConnection prCon)
        {
            // Base properties are built first, and the shunt only adds to them, and only in MC
            // mode.
            base.getConnectionProperties(con, prCon);

            if (this.isMC)
            {
                // A primary connector gets the group prefix and three sizing properties; a
                // connector that is neither primary nor secondary is left as the base made it.
                if (con.isPrimaryCircuit)
                {
                    // The localized prefix goes before the existing group name, so a group named
                    // Supply becomes Primary: Supply.
                    prCon.groupName = CRevString.localStr(63582, "Primary: ") + prCon.groupName;
                    prCon.shuntFlow = new CRevProductDoubleParameterProperty(CRevString.localStr(69304, "Sizing Flow"), CSharedParamId.eShuntBox_PrimaryFlow, SpecTypeId.Flow);
                    prCon.shuntPressureDrop = new CRevProductDoubleParameterProperty(CRevString.localStr(63335, "Pressure Drop"), CSharedParamId.eShuntBox_PrimaryPressureDrop, SpecTypeId.PipingPressure);
                    prCon.dTempByDevice = new CRevProductDoubleParameterProperty(CRevString.localStr(63598, "Temperature difference"), CSharedParamId.G_StrangCommon_TemperatureDifference, SpecTypeId.PipingTemperature);
                    prCon.isPrimaryCircuit = true;
                    prCon.parameterProperties.Add(prCon.shuntFlow);
                    prCon.parameterProperties.Add(prCon.shuntPressureDrop);
                    // The temperature difference may be left empty, but any value given must be at
                    // least 0.1; it is added after flow and pressure drop.
                    prCon.dTempByDevice.isValueOptional = true;
                    prCon.dTempByDevice.setMin(0.1);
                    prCon.parameterProperties.Add(prCon.dTempByDevice);
                }
                else if (con.isSecondaryCircuit)
                {
                    // The secondary side gets only the prefix and the flag; no inputs are added.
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

        /// <summary>
        /// Calculation results, filled only by fetchCalculationData and zero when the result
        /// parameters are missing.
        /// </summary>
        private double m_calcResultPrimaryFlow_ls;

        private double m_calcResultSecondaryFlow_ls;

        private double m_calcResultSecondaryPressureDrop_pa;
    }
}
