using System.Collections.Generic;

namespace BelviLix.Plugins.Application.ViewModels
{
    /// <summary>The values of an air device package to insert: codes, height level, air flows and systems.</summary>
    public class AirDevicePackageViewModel
    {
        public string UserCode { get; set; }

        public int HeightLevel { get; set; }

        public int AirFlow { get; set; }

        public List<BelviLixProjectSystem> Systems { get; set; } = new List<BelviLixProjectSystem>();

        public BelviLixProjectSystem SelectedSystem { get; set; }

        public int OutdoorAirFlow { get; set; }

        public List<BelviLixProjectSystem> OutdoorSystems { get; set; } = new List<BelviLixProjectSystem>();

        public BelviLixProjectSystem SelectedOutdoorSystem { get; set; }

        public string UserCodeInlet { get; set; }

        /// <summary>False with the message when the user code or the system is missing.</summary>
        public bool Validate(ref string message)
        {
            if (string.IsNullOrEmpty(UserCode))
            {
                message = "User code must be set.";
                return false;
            }

            if (SelectedSystem == null)
            {
                message = "Ventilation system must be selected.";
                return false;
            }

            return true;
        }
    }
}
