using Welvidor.WPFAPI.ViewModels;
using System;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// ViewModel object for a system item.
    /// </summary>
    public class CRevSystemItemVM : SimpleItemVM
    {
        #region ctor
        /// <summary>
        /// Public constructor.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="elementId">The system element ID.</param>
        public CRevSystemItemVM(string name, long elementId)
        {
            // The name is shown in Text1; Text2 and Text3 start empty so that ToString and the
            // display columns skip them until a code or temperature is given.
            Text1 = name;
            Text2 = string.Empty;
            Text3 = string.Empty;

            Name = name;
            Id = elementId;
        }

        /// <summary>
        /// Public constructor.
        /// </summary>
        /// <param name="name">The name of the system</param>
        /// <param name="temperature_C">The temperature in °C.</param>
        /// <param name="elementId">The system element ID.</param>
        public CRevSystemItemVM(string name, float temperature_C, long elementId)
            : this(name, elementId)
        {
            // Text3 holds the formatted temperature, and ToString appends it after " / ".
            // Convert.ToString uses the current culture, so 7.5 may show as "7,5 °C".
            Text3 = Convert.ToString(temperature_C) + " °C";
            Temperature_C = temperature_C;
        }

        /// <summary>
        /// Public constructor.
        /// </summary>
        /// <param name="name">The name of the system</param>
        /// <param name="code">The code.</param>
        /// <param name="elementId">The system element ID.</param>
        public CRevSystemItemVM(string name, string code, long elementId)
            : this(name, elementId)
        {
            // Text2 mirrors Code for display, while Code drives the prefix in ToString.
            Text2 = code;
            Code = code;
        }

        /// <summary>
        /// Public constructor.
        /// </summary>
        /// <param name="name">The name of the system</param>
        /// <param name="code">The code.</param>
        /// <param name="temperature_C">The temperature in °C.</param>
        /// <param name="elementId">The system element ID.</param>
        public CRevSystemItemVM(string name, string code, float temperature_C, long elementId)
            : this(name, code, elementId)
        {
            // Same formatting as the temperature-only constructor; this one layers the temperature
            // on top of the code constructor.
            Text3 = Convert.ToString(temperature_C) + " °C";
            Temperature_C = temperature_C;
        }
        #endregion

        #region properties
        /// <summary>
        /// The classification.
        /// </summary>
        public string Classification
        {
            get
            {
                return PropertyValue(() => this.Classification);
            }
            set
            {
                SetPropertyValue(() => this.Classification, value);
            }
        }

        /// <summary>
        /// The name of the system.
        /// </summary>
        public string Name
        {
            get
            {
                return PropertyValue(() => this.Name);
            }
            set
            {
                SetPropertyValue(() => this.Name, value);
            }
        }

        /// <summary>
        /// System abbreviation.
        /// </summary>
        public string Code
        {
            get
            {
                return PropertyValue(() => this.Code);
            }
            set
            {
                SetPropertyValue(() => this.Code, value);
            }
        }
        /// <summary>
        /// Operating temperature.
        /// </summary>
        public float Temperature_C
        {
            get
            {
                return PropertyValue(() => this.Temperature_C);
            }
            set
            {
                SetPropertyValue(() => this.Temperature_C, value);
            }
        }

        /// <summary>
        /// Specific heat.
        /// </summary>
        public float SpecificHeat_kJ_kgK
        {
            get
            {
                return PropertyValue(() => this.SpecificHeat_kJ_kgK);
            }
            set
            {
                SetPropertyValue(() => this.SpecificHeat_kJ_kgK, value);
            }
        }

        /// <summary>
        /// Density.
        /// </summary>
        public float FluidDensity_kg_m3
        {
            get
            {
                return PropertyValue(() => this.FluidDensity_kg_m3);
            }
            set
            {
                SetPropertyValue(() => this.FluidDensity_kg_m3, value);
            }
        }

        /// <summary>
        /// A string description.
        /// </summary>
        public override string Description
        {
            get
            {
                // Description follows ToString, so it changes whenever Code, Name or Text3 change.
                return ToString();
            }
        }

        /// <summary>
        /// The system type element ID that this item views.
        /// </summary>
        public long SystemTypeId
        {
            get;
            set;
        }

        /// <summary>
        /// The system type QPD number (diagrams versions) that this item views.
        /// </summary>
        public int SystemTypeQpd
        {
            get;
            set;
        }
        #endregion

        #region public methods
        /// <summary>
        /// Gets the string representation of the object.
        /// </summary>
        /// <returns>The string.</returns>
        public override string ToString()
        {
            // The result has the form "code - name / text3", and empty parts are omitted. For
            // example, code "HW", name "Heating" and 60 give "HW - Heating / 60 °C".
            string name = string.Empty;
            if (!string.IsNullOrEmpty(Code))
            {
                name += Code;
                name += " - ";
            }

            if (!string.IsNullOrEmpty(Name))
            {
                name += Name;
            }

            if (!string.IsNullOrEmpty(Text3))
            {
                name += " / ";
                name += Text3;
            }

            return name;
        }
        #endregion
    }
}
