/*
 * Represents a Revit piping system together with the fluid and temperature that its system type
 * holds. The protected constructor reads the fluid type and fluid temperature parameters from the
 * system's type element, and create then fills the inherited CRevSystem fields, so instances must
 * come from create. setFluidAndTemperature writes the other way, pushing a named fluid and a
 * temperature back onto the type element. Disposal releases the fluid wrapper first and then the
 * base class.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;
using Welvidor.RevitAPI.Element;
using Diagnostics = System.Diagnostics.Debug;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public class CRevPipeSystem : CRevSystem
    {
        #region MEMBERS

        /// <summary>
        /// Null when the system type has no fluid assigned or the fluid element cannot be resolved.
        /// </summary>
        protected CRevFluid m_fluid;
        /// <summary>
        /// Held in degrees Celsius after construction.
        /// </summary>
        protected Double m_currentTemperature;
        protected PipingSystem m_pipingSystem;

        #endregion

        #region ACCESS
        public CRevFluid currentFluid
        {
            get
            {
                CRevFluid F_ = m_fluid;
                return F_;
            }
            set
            {
                m_fluid = value;
            }
        }

        public Double currentTemperature
        {
            get
            {
                Double D_ = m_currentTemperature;
                return D_;
            }
            set
            {
                m_currentTemperature = value;
            }
        }

        #endregion

        #region P_INVOKE

        #endregion

        #region OPERATIONS

        /// <summary>
        /// Order matters: ApiElement and m_mepSystemType must be set before the two parameter
        /// wrappers are built from them, and Parameters must exist before the shared Code parameter
        /// is read into m_code.
        /// </summary>
        public static CRevPipeSystem create(PipingSystem pipingSystem)
        {
            CRevPipeSystem system = null;
            MEPSystem atepSystem = null;

            system = new CRevPipeSystem(pipingSystem);
            atepSystem = pipingSystem;
            system.m_mepSystem = atepSystem;
            system.ApiElement = atepSystem;
            system.m_name = atepSystem.Name;
            // The type element is cast with as, so m_mepSystemType is null if the type is not an
            // MEPSystemType.
            system.m_mepSystemType = atepSystem.Document.GetElement(atepSystem.GetTypeId()) as MEPSystemType;
            system.Parameters = new CElementParameters(system.ApiElement);
            system.TypeParameters = new CElementParameters(system.m_mepSystemType);
            system.Parameters.tryGetValue(CSharedParamId.Code, ref system.m_code);
            return system;
        }


        /// <summary>
        /// Writes to the piping system type element rather than to this system, so the change
        /// applies to every system of that type. If no fluid type is named exactly as given,
        /// nothing is written. The cached m_fluid and m_currentTemperature are not touched.
        /// </summary>
        public void setFluidAndTemperature(String name, Double temperature)
        {
            FluidType rvtFluid = null;
            Double currentTemperature;
            FluidTemperatureSetIterator iter = null;
            Element pipingSystemTypeElement = null;
            List<Double> temperatures = null;
            Double roundedTemperature;
            FluidTemperature fluidTemp = null;
            List<FluidType> rvtFluids = null;
            pipingSystemTypeElement = null;
            rvtFluid = null;
            iter = null;
            fluidTemp = null;
            temperatures = new List<Double>();
            rvtFluids = ElementIterGeneric.ElementTypes<FluidType>(m_pipingSystem.Document, BuiltInCategory.OST_PipingFluidSegTypes);
            pipingSystemTypeElement = m_pipingSystem.Document.GetElement(m_pipingSystem.GetTypeId());
            foreach (var rvtFluid1 in rvtFluids)
            {
                rvtFluid = rvtFluid1;
                if (rvtFluid.Name.Equals(name))
                {
                    iter = rvtFluid.GetFluidTemperatureSetIterator();
                    while (iter.MoveNext())
                    {
                        fluidTemp = iter.Current;
                        // Collects this fluid's table temperatures in Celsius so the request can
                        // be snapped to one of them below.
                        temperatures.Add(UnitUtils.ConvertFromInternalUnits(fluidTemp.Temperature, UnitTypeId.Celsius));
                    }
                    // The fluid type is assigned before the temperature is written.
                    CElementParameters.setValue(pipingSystemTypeElement, BuiltInParameter.RBS_PIPE_FLUID_TYPE_PARAM, rvtFluid.Id);
                    currentTemperature = temperature;
                    foreach (var tempObj in temperatures)
                    {
                        roundedTemperature = tempObj; 
                        // Matches at one decimal place and then keeps the table's exact value,
                        // e.g. a request of 20.0 against a stored 20.04 °C writes 20.04 °C. A
                        // request that matches nothing is written unchanged.
                        if (Math.Round(currentTemperature, 1) == Math.Round(roundedTemperature, 1))
                        {
                            currentTemperature = roundedTemperature;
                            break;
                        }
                    }
                    // Adding 273.15 turns Celsius into kelvins, so the 20.04 °C example is written
                    // as 293.19.
                    CElementParameters.setValue(pipingSystemTypeElement, BuiltInParameter.RBS_PIPE_FLUID_TEMPERATURE_PARAM, (currentTemperature + 273.15) /* in kelvins */);
                    break;
                }
            }
            GC.KeepAlive(this);
        }

        #region Constructors & Destructor
        /// <summary>
        /// Reads the current fluid and temperature from the system type element. A missing or
        /// unresolvable fluid id leaves m_fluid null.
        /// </summary>
        protected CRevPipeSystem(PipingSystem pipingSystem)
        {
            Element pipingSystemTypeElement = null;
            Element fluidElement;
            ElementId fluidTypeId = null;
            fluidElement = null;
            bool passedToBase = false;
            try
            {
                m_pipingSystem = pipingSystem;
                pipingSystemTypeElement = m_pipingSystem.Document.GetElement(m_pipingSystem.GetTypeId());
                fluidTypeId = null;
                CElementParameters.tryGetValue(pipingSystemTypeElement, BuiltInParameter.RBS_PIPE_FLUID_TYPE_PARAM, ref fluidTypeId);
                fluidElement = fluidTypeId == null ? null : m_pipingSystem.Document.GetElement(fluidTypeId);
                if (fluidElement != null)
                {
                    m_fluid = new CRevFluid(m_pipingSystem.Document, fluidElement.Name);
                }
                CElementParameters.tryGetValue(pipingSystemTypeElement, BuiltInParameter.RBS_PIPE_FLUID_TEMPERATURE_PARAM, ref m_currentTemperature);
                // The parameter is read in Revit internal units and converted so that
                // m_currentTemperature holds Celsius.
                m_currentTemperature = UnitUtils.ConvertFromInternalUnits(m_currentTemperature, UnitTypeId.Celsius);
                GC.KeepAlive(this);
                // Set only after every step has succeeded. If anything throws first, the finally
                // block disposes the base part and the exception still propagates.
                passedToBase = true;
            }
            finally
            {
                if (!passedToBase)
                {
                    base.Dispose(true);
                }
            }
        }

        #region Dispose-pattern
        /// <summary>
        /// Disposes the fluid wrapper this system created or was handed through currentFluid.
        /// </summary>
        private void freeNativeResources()
        {
            CRevFluid F_ = m_fluid;
            if (F_ != null)
            {
                ((IDisposable)F_).Dispose();
            }
            GC.KeepAlive(this);
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool manual_dispose)
        {
            // On the manual path the fluid wrapper is released first, and the finally block makes
            // sure the base class is disposed even if that throws. On the finalizer path only the
            // base is disposed, since the fluid wrapper may already have been finalized.
            if (manual_dispose)
            {
                try
                {
                    freeNativeResources();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

        #endregion
        #endregion
        #endregion
    }
}
