using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
    public partial class CRevFluid
    {
        /// <summary>
        /// The document's fluid of the given name with its tabulated temperatures (°C, to one
        /// decimal, as getViscosityAndDensity matches them).
        /// </summary>
        public CRevFluid(Document document, String fluidName)
        {
            m_name = fluidName;
            m_temperatures = new List<Double>();
            m_fluidType = ElementIterGeneric.ElementTypes<FluidType>(document, BuiltInCategory.OST_PipingFluidSegTypes)
                .FirstOrDefault(type => type.Name.Equals(fluidName));
            if (m_fluidType != null)
            {
                m_temperatures.AddRange(exactTemperatures_C.Select(temperature => Math.Round(temperature, 1)));
            }
        }

        /// <summary>The fluid's temperatures (°C, one decimal), lowest first.</summary>
        public List<Double> temperatures
        {
            get { return m_temperatures; }
        }
    }
}
