/*
 * Turns a Revit parameter's stored value into a scaled, rounded number chosen by its parameter
 * type. The type id is read first. Three groups of types are rejected, each with its own error
 * code and the parameter's name. Otherwise a multiplication factor is chosen, plus an offset and a
 * decimal count for some types, and the converted value is written through the caller's pointer.
 * Error text is cleared at the start, so after a false return the caller sees only what this call
 * recorded.
 */
using Welvidor.RevitAPI;
using Welvidor.RevitAPI.Unit.ForgeSupport;
using System;
using System.Reflection.Emit;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Parameter = Autodesk.Revit.DB.Parameter;
using Welvidor.RevitAPI.Unit;

namespace Welvidor.BelviLix
{
    public partial class CRevUnitConverter
    {




        /// <summary>
        /// pValue must point to writable memory for one double. It is written only on the success
        /// path, so after a false return it still holds whatever the caller stored there.
        /// </summary>
        protected unsafe static bool getConvertedDefaultValueOf(Parameter param, double* pValue)
        {
            ForgeTypeId type = null;
            double factor = 0;
            bool ret;
            // Three decimals unless the angle or temperature branches lower it to one.
            int decPlaces = 3;


            // Clears earlier text so that a rejection adds its message to an empty error state.
            ClearErrorText(11514);

            // Stays zero for every group except temperatures, and is added after the factor is
            // applied.
            double offset = 0;

            // The result may be null, and the first test below treats that like an explicitly
            // rejected type.
            type = ForgeCalls.Definition_ParameterType(param.Definition);
            if ((type == null) || type == FParameterType.GetId("Invalid") || type == FParameterType.GetId("Text") || type == FParameterType.GetId("URL") || type == FParameterType.GetId("Material") || type == FParameterType.GetId("YesNo") || type == FParameterType.GetId("Currency"))
            {
                // First rejection group, used for null and the listed types, with the parameter
                // name passed for the message.
                AddErrorText(11515, param.Definition.Name);
                ret = false;
            }
            else if (type == FParameterType.GetId("ElectricalDemandFactor") || type == FParameterType.GetId("WarpingConstant") || type == FParameterType.GetId("SectionProperty") || type == FParameterType.GetId("SectionModulus") || type == FParameterType.GetId("Period") || type == FParameterType.GetId("Pulsation") || type == FParameterType.GetId("ReinforcementCover") || type == FParameterType.GetId("ReinforcementSpacing") || type == FParameterType.GetId("HVACCrossSection"))
            {
                // Second rejection group, with a different error code from the first.
                AddErrorText(11516, param.Definition.Name);
                ret = false;
            }
            else if (type == FParameterType.GetId("AreaForce") || type == FParameterType.GetId("AreaForcePerLength") || type == FParameterType.GetId("DisplacementDeflection") || type == FParameterType.GetId("ForcePerLength") || type == FParameterType.GetId("ForceLengthPerAngle") || type == FParameterType.GetId("LinearForcePerLength") || type == FParameterType.GetId("LinearForceLengthPerAngle") || type == FParameterType.GetId("LinearMoment") || type == FParameterType.GetId("MassPerUnitLength") || type == FParameterType.GetId("MassPerUnitArea") || type == FParameterType.GetId("Moment") || type == FParameterType.GetId("MomentOfInertia") || type == FParameterType.GetId("HVACPowerDensity") || type == FParameterType.GetId("HVACAirflowDensity") || type == FParameterType.GetId("HVACHeatGain") || type == FParameterType.GetId("HVACCoolingLoad") || type == FParameterType.GetId("HVACCoolingLoadDividedByVolume") || type == FParameterType.GetId("HVACCoolingLoadDividedByArea") || type == FParameterType.GetId("HVACHeatingLoad") || type == FParameterType.GetId("HVACHeatingLoadDividedByVolume") || type == FParameterType.GetId("HVACHeatingLoadDividedByArea") || type == FParameterType.GetId("HVACSpecificHeat") || type == FParameterType.GetId("HVACSpecificHeatOfVaporization") || type == FParameterType.GetId("HVACThermalResistance") || type == FParameterType.GetId("HVACThermalConductivity") || type == FParameterType.GetId("HVACAreaDividedByHeatingLoad") || type == FParameterType.GetId("HVACPermeability") || type == FParameterType.GetId("HVACAirflowDividedByVolume") || type == FParameterType.GetId("HVACAirflowDividedByCoolingLoad") || type == FParameterType.GetId("HVACAreaDividedByCoolingLoad") || type == FParameterType.GetId("ReinforcementAreaPerUnitLength") || type == FParameterType.GetId("StructuralFrequency") || type == FParameterType.GetId("Stress") || type == FParameterType.GetId("WeightPerUnitLength"))
            {
                // Third rejection group, again with its own code, so a caller can tell the three
                // lists apart.
                AddErrorText(11517, param.Definition.Name);
                ret = false;
            }
            else
            {
                // Types that are not rejected fall through to factor selection. A type that
                // matches none of the lists below leaves factor at 0.
                if (type == FParameterType.GetId("Integer") || type == FParameterType.GetId("Number") || type == FParameterType.GetId("NumberOfPoles") || type == FParameterType.GetId("LoadClassification") || type == FParameterType.GetId("HVACCoefficientOfHeatTransfer") || type == FParameterType.GetId("HVACFactor") || type == FParameterType.GetId("HVACThermalMass") || type == FParameterType.GetId("ElectricalFrequency") || type == FParameterType.GetId("ElectricalIlluminance") || type == FParameterType.GetId("ElectricalLuminousFlux") || type == FParameterType.GetId("ElectricalCurrent") || type == FParameterType.GetId("ElectricalPowerDensity") || type == FParameterType.GetId("Mass") || type == FParameterType.GetId("Weight") || type == FParameterType.GetId("PipingRoughness") || type == FParameterType.GetId("UnitWeight") || type == FParameterType.GetId("HVACRoughness") || type == FParameterType.GetId("ThermalExpansion") || type == FParameterType.GetId("ElectricalLuminousIntensity") || type == FParameterType.GetId("ApparentPowerDensity"))
                {
                    // The stored value passes through unchanged except for rounding to three
                    // decimals, so 12.34567 becomes 12.346.
                    factor = 1;
                }
                else if (type == FParameterType.GetId("Length") || type == FParameterType.GetId("HVACDuctSize") || type == FParameterType.GetId("PipeSize") || type == FParameterType.GetId("WireSize") || type == FParameterType.GetId("ElectricalCableTraySize") || type == FParameterType.GetId("ElectricalConduitSize") || type == FParameterType.GetId("ReinforcementLength") || type == FParameterType.GetId("HVACDuctInsulationThickness") || type == FParameterType.GetId("HVACDuctLiningThickness") || type == FParameterType.GetId("PipeInsulationThickness") || type == FParameterType.GetId("BarDiameter") || type == FParameterType.GetId("CrackWidth") || type == FParameterType.GetId("SectionDimension"))
                {
                    // Example: a stored 2.5 becomes 762.0.
                    factor = 304.8;
                }
                else if (type == FParameterType.GetId("Acceleration") || type == FParameterType.GetId("Force") || type == FParameterType.GetId("LinearForce") || type == FParameterType.GetId("HVACVelocity") || type == FParameterType.GetId("PipingVelocity") || type == FParameterType.GetId("StructuralVelocity"))
                {
                    // Example: a stored 10 becomes 3.048.
                    factor = 0.3048;
                }
                else if (type == FParameterType.GetId("Area") || type == FParameterType.GetId("SectionArea") || type == FParameterType.GetId("SurfaceArea") || type == FParameterType.GetId("ReinforcementArea"))
                {
                    // Example: a stored 100 becomes 9.290304, which rounds to 9.29.
                    factor = 0.09290304;
                }
                else if (type == FParameterType.GetId("HVACEnergy") || type == FParameterType.GetId("Energy") || type == FParameterType.GetId("HVACPower") || type == FParameterType.GetId("ElectricalPower") || type == FParameterType.GetId("ElectricalPotential") || type == FParameterType.GetId("ElectricalApparentPower") || type == FParameterType.GetId("ElectricalWattage"))
                {
                    // Uses the same multiplier as the area group.
                    factor = 0.09290304;
                }
                else if (type == FParameterType.GetId("Volume") || type == FParameterType.GetId("PipingVolume") || type == FParameterType.GetId("ReinforcementVolume"))
                {
                    factor = 28.316846592000005;  // cubic feet to litres
                }
                else if (type == FParameterType.GetId("HVACAirflow") || type == FParameterType.GetId("PipingFlow"))
                {
                    // Uses the same multiplier as the volume group, so a stored 1 becomes 28.317.
                    factor = 28.316846592000005;
                }
                else if (type == FParameterType.GetId("ElectricalResistivity"))
                {
                    // This is the volume multiplier divided by 1000.
                    factor = 0.028316846592000004;
                }
                else if (type == FParameterType.GetId("HVACPressure"))
                {
                    // This is the reciprocal of 0.3048, so a stored 0.3048 gives 1.0.
                    factor = 3.280839895013123;
                }
                else if (type == FParameterType.GetId("PipingPressure"))
                {
                    // This is the HVACPressure multiplier divided by 1000.
                    factor = 0.0032808398950131233;
                }
                else if (type == FParameterType.GetId("MassDensity") || type == FParameterType.GetId("HVACDensity") || type == FParameterType.GetId("PipingDensity"))
                {
                    // This is the reciprocal of the ElectricalResistivity multiplier, so a stored
                    // 0.028316846592 gives about 1.0.
                    factor = 35.314666721488585;
                }
                else if (type == FParameterType.GetId("PipingViscosity") || type == FParameterType.GetId("HVACViscosity"))
                {
                    // Uses the same multiplier as HVACPressure.
                    factor = 3.280839895013123;
                }
                else if (type == FParameterType.GetId("PipingFriction") || type == FParameterType.GetId("HVACFriction"))
                {
                    // This is the reciprocal of the area multiplier, so a stored 0.09290304 gives
                    // 1.0.
                    factor = 10.763910416709722;
                }
                else if (type == FParameterType.GetId("ElectricalEfficacy"))
                {
                    // Uses the same multiplier as the friction group.
                    factor = 10.763910416709722;
                }
                else if (type == FParameterType.GetId("ElectricalLuminance"))
                {
                    // Uses the same multiplier as the friction and efficacy branches.
                    factor = 10.763910416709722;
                }
                else if (type == FParameterType.GetId("Angle") || type == FParameterType.GetId("Slope") || type == FParameterType.GetId("HVACSlope") || type == FParameterType.GetId("PipingSlope") || type == FParameterType.GetId("Rotation"))
                {
                    factor = 57.29577951308232; // radians to degrees
                    // Example: a stored 1.5707963 times the factor is about 90.0000, which rounds
                    // to 90.0.
                    decPlaces = 1;
                }
                else if (type == FParameterType.GetId("HVACTemperature") || type == FParameterType.GetId("PipingTemperature") || type == FParameterType.GetId("ColorTemperature") || type == FParameterType.GetId("ElectricalTemperature"))
                {
                    // The value is shifted rather than scaled. A stored 293.15 becomes 20.0, and
                    // 300.004 becomes 26.9 after rounding to one place.
                    offset = -273.15;
                    factor = 1;
                    decPlaces = 1;
                }

                // Catches the factor left at 0 by an unlisted type. That case returns false
                // without adding error text and without writing pValue.
                if (factor < 0.000001)
                {
                    ret = false;
                }
                else
                {

                    // Only Double and Integer are read, with integers widened to double. For any
                    // other storage type the caller's existing *pValue is scaled and rounded
                    // instead. Math.Round with a digit count rounds midpoints to even, so 0.0625
                    // at three places gives 0.062.
                    if (param.StorageType == StorageType.Double)
                    {
                        *pValue = param.AsDouble();
                    }
                    else if (param.StorageType == StorageType.Integer)
                    {
                        *pValue = param.AsInteger();
                    }
                    *pValue = *pValue * factor + offset;
                    *pValue = System.Math.Round(*pValue, decPlaces);
                    // Reached only after *pValue holds the factor-and-offset result rounded to
                    // decPlaces.
                    ret = true;
                }
            }
            // The single exit for all paths. False means either a rejected type with error text
            // recorded, or an unlisted type with none.
            return ret;
        }

    }
}
