using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace BelviLix.Plugins.Models.Ventilation
{
    /// <summary>
    /// One row of the insert window: the product variant, the user's code and system choices, and its symbols.
    /// </summary>
    public class ProductModelNew
    {
        public bool IsSelected { get; set; }

        public string Variant { get; set; }

        public string UserCode { get; set; }

        public double Airflow { get; set; }

        public BitmapImage SymbolImage { get; set; }

        public BitmapImage AdditionalSymbolImage { get; set; }

        public BelviLixProjectSystem SelectedSystem { get; set; }

        public bool IsCoolingDevice { get; set; }

        public bool IsHeatingDevice { get; set; }

        public List<BelviLixProjectSystem> CoolingSystems { get; set; } = new List<BelviLixProjectSystem>();

        public List<BelviLixProjectSystem> HeatingSystems { get; set; } = new List<BelviLixProjectSystem>();

        public BelviLixProjectSystem SelectedCoolingSystem { get; set; }

        public BelviLixProjectSystem SelectedCoolingRetSystem { get; set; }

        public BelviLixProjectSystem SelectedHeatingSystem { get; set; }

        public BelviLixProjectSystem SelectedHeatingRetSystem { get; set; }

        /// <summary>A product that carries air is connected to a ventilation system.</summary>
        public bool EnableVentilationSystems()
        {
            return Airflow > 0;
        }
    }
}
