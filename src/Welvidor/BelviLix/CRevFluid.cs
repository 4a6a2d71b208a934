/*
 * Wraps a Revit piping fluid type and exposes its temperature table in Celsius. The static helpers
 * build one wrapper, by name, for each FluidType element of the piping fluid category, either in
 * one document or across a whole DocumentSet. getViscosityAndDensity skips the wrappers and reads
 * density and viscosity straight from the document for a fluid name and a temperature. Manual
 * disposal hands cleanup to freeNativeResources, while the finalizer path does nothing here.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;
using Autodesk.Revit.DB.Plumbing;
using Diagnostics = System.Diagnostics.Debug;

namespace Welvidor.BelviLix
{
    public partial class CRevFluid : IDisposable
    {
        #region MEMBERS

        protected readonly List<Double> m_temperatures;

        protected String m_name;
        protected FluidType m_fluidType;
        protected unsafe CMrvFluidType* m_mrvFluidType;

        #endregion

        #region ACCESS

        /// <summary>
        /// Builds a new list on every read by walking the Revit temperature set of m_fluidType, so
        /// edits to the returned list never reach the element.
        /// </summary>
        public List<Double> exactTemperatures_C
        {
            get
            {
                List<Double> temperatures = null;
                FluidTemperatureSetIterator iter = null;
                FluidTemperature temperature = null;

                temperatures = new List<Double>();
                iter = m_fluidType.GetFluidTemperatureSetIterator();
                while (iter.MoveNext())
                {
                    temperature = iter.Current;
                    // Temperatures are stored in Revit internal units and are converted to degrees
                    // Celsius here.
                    temperatures.Add(UnitUtils.ConvertFromInternalUnits(temperature.Temperature, UnitTypeId.Celsius));
                }
                // Sorts ascending so callers get the table lowest first, whatever order the
                // iterator yields.
                temperatures.Sort();
                // Keeps this wrapper reachable until the Revit data has been read, so it cannot be
                // finalized mid-loop.
                GC.KeepAlive(this);
                return temperatures;
            }
        }

        public String name
        {
            get
            {
                String S_ = m_name;
                return S_;
            }
            set
            {
                m_name = value;
            }
        }

        public unsafe CMrvFluidType* mrvFluidType
        {
            get
            {
                CMrvFluidType* C_ = m_mrvFluidType;
                return C_;
            }
        }

        public FluidType fluidType
        {
            get
            {
                FluidType F_ = m_fluidType;
                return F_;
            }
        }

        #endregion

        #region P_INVOKE

        #endregion

        #region OPERATIONS

        /// <summary>
        /// Concatenates the per-document results in enumeration order. An empty set gives an empty
        /// list, never null.
        /// </summary>
        public static List<CRevFluid> getAllFluidTypes(DocumentSet documents)
        {
            List<CRevFluid> fluids = null;
            System.Collections.IEnumerator docIterator = null;
            Document doc = null;
            List<CRevFluid> fluidTypes = null;

            fluids = new List<CRevFluid>();
            // The enumerator is held explicitly so the finally block can dispose it even if a
            // document lookup throws.
            docIterator = documents.GetEnumerator();
            try
            {
                while (docIterator.MoveNext())
                {
                    doc = (Document)docIterator.Current;
                    fluidTypes = getAllFluidTypes(doc);
                    // Skips documents that yield no fluids, so only non-empty results are
                    // appended.
                    if ((fluidTypes != null) && (fluidTypes.Count > 0))
                        fluids.AddRange(fluidTypes);
                }
            }
            finally
            {
                // The non-generic IEnumerator is not itself IDisposable, so disposal happens only
                // when the concrete enumerator supports it.
                IDisposable disposableIterator = docIterator as IDisposable;
                if (disposableIterator != null)
                    disposableIterator.Dispose();
            }
            return fluids;
        }

        /// <summary>
        /// Returns one new wrapper per FluidType element found, in collector order. A document
        /// without fluid types gives an empty list.
        /// </summary>
        public static List<CRevFluid> getAllFluidTypes(Document document)
        {
            List<CRevFluid> fluidTypes = null;
            CRevFluid fluidType;
            FluidType rvtFluidType = null;
            List<FluidType> rvtFluidTypes = null;

            fluidType = null;
            fluidTypes = new List<CRevFluid>();
            rvtFluidTypes = ElementIterGeneric.ElementTypes<FluidType>(document, BuiltInCategory.OST_PipingFluidSegTypes);
            foreach (var fluidType1 in rvtFluidTypes)
            {
                rvtFluidType = fluidType1;
                // Each wrapper is built from the document and the element name, so two fluid types
                // sharing a name get wrappers built from the same name.
                fluidType = new CRevFluid(document, rvtFluidType.Name);
                fluidTypes.Add(fluidType);
            }
            return fluidTypes;
        }

        /// <summary>
        /// Writes results only through the pointers. If the fluid name or temperature is not found,
        /// both targets keep whatever the caller put there.
        /// </summary>
        public static unsafe void getViscosityAndDensity(Document document, String fluidName, Double temperature, Double* viscosity, Double* density)
        {
            List<FluidType> fluidTypes = null;
            FluidType fluidType = null;
            Element e = null;
            FluidTemperatureSetIterator iter = null;
            FluidTemperature fluidTemp = null;
            Double roundedTemp;
            fluidTypes = ElementIterGeneric.ElementTypes<FluidType>(document, BuiltInCategory.OST_PipingFluidSegTypes);
            foreach (var t in fluidTypes)
            {
                fluidType = t;
                e = fluidType;
                // Only the first fluid type whose name matches exactly (case-sensitive) is
                // searched, and the outer break ends the search there even when no temperature
                // matched.
                if (e.Name.Equals(fluidName))
                {
                    iter = fluidType.GetFluidTemperatureSetIterator();
                    while (iter.MoveNext())
                    {
                        fluidTemp = iter.Current;
                        // Rounds the stored Celsius value to one decimal before the exact
                        // comparison, e.g. a stored 20.04 °C becomes 20.0 and matches a request of
                        // 20.0, but a request of 20.04 does not.
                        roundedTemp = Math.Round(UnitUtils.ConvertFromInternalUnits(fluidTemp.Temperature, UnitTypeId.Celsius), 1);
                        if (roundedTemp == temperature)
                        {
                            *density = UnitUtils.ConvertFromInternalUnits(fluidTemp.Density, UnitTypeId.KilogramsPerCubicMeter);
                            *viscosity = UnitUtils.ConvertFromInternalUnits(fluidTemp.Viscosity, UnitTypeId.PascalSeconds) * 1e6;
                            // Viscosity is converted to Pa·s and then scaled by 1e6, so 0.001002
                            // Pa·s is reported as 1002 (micropascal-seconds), and density is
                            // reported in kg/m³.
                            break;
                        }
                    }
                    break;
                }
            }
        }
        #region Dispose-pattern
        /// <summary>
        /// Resources are released only on an explicit Dispose. The finalizer path (false) leaves
        /// them alone.
        /// </summary>
        protected virtual void Dispose(bool manual_dispose)
        {
            if (manual_dispose)
            {
                freeNativeResources();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Suppresses finalization because cleanup has already run.
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
        #endregion
        #endregion
    }
}
