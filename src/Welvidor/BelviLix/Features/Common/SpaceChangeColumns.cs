namespace Welvidor.BelviLix.Features.Common
{
    /// <summary>
    /// Which space values an imported space data update changes, and whether the data comes from
    /// the database source (which has exhaust air flow but no sensible heat gain or supply air dry
    /// bulb).
    /// </summary>
    public class SpaceChangeColumns
    {
        public bool UseDB { get; set; }

        public bool ChangedSupply { get; set; }

        public bool ChangedReturn { get; set; }

        public bool ChangedExhaust { get; set; }

        public bool ChangedHeat { get; set; }

        public bool ChangedCool { get; set; }

        public bool ChangedHeatDry { get; set; }

        public bool ChangedCoolDry { get; set; }

        public bool ChangedTotSensible { get; set; }

        public bool ChangedSupplyAirDry { get; set; }

        /// <summary>
        /// Whether any value changes.
        /// </summary>
        public bool HasSome
        {
            get
            {
                return ChangedSupply || ChangedReturn || ChangedExhaust || ChangedHeat || ChangedCool
                    || ChangedHeatDry || ChangedCoolDry || ChangedTotSensible || ChangedSupplyAirDry;
            }
        }
    }
}
