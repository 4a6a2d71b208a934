/*
 * Describes a generic air handling unit as plain serializable data: whole-number overall
 * dimensions, four air connections and shared component details. GenericAHUData creates one
 * GenericAHUConnectionData per system, each tagged with its own system value, and one
 * GenericAHUCommonData, all with defaults. Each connection holds its shape, size, side position,
 * pressure drop and flow, plus pairs of flags and text for optional parts. Fields marked
 * NonSerialized are left out when the data is serialized.
 */
using System;

namespace SelvaLin
{
    public class GAHUPredefined
    {
        public static string AHULengthStr = "MC Length";
        public static string AHUWidthStr = "MC Width";
        public static string AHUHeightStr = "MC Height";
    }

    [Serializable()]
    public class GenericAHUConnectionData
    {
        /// <summary>
        /// A new connection starts rectangular, with all sizes, flow and pressure drop at zero.
        /// Every optional part is off with empty text, side row and column are -1, and the side is
        /// Unknow.
        /// </summary>
        public GenericAHUConnectionData(AHUSystemEnum systemType)
        {
            IfCanModified = true;
            IsRectangular = true;
            Width = 0.0;
            Height = 0.0;
            Diameter = 0.0;
            AHUSideRow = -1;
            AHUSideColumn = -1;
            Pressuedrop = 0.0;
            Flow = 0.0;
            IfZoneHeader = false;
            ZoneHeader = "";
            IfFilterSection = false;
            FilterSection = "";
            IfSilencer = false;
            Silencer = "";
            IfDamper = false;
            Damper = "";
            IfOther = false;
            Other = "";
            SystemEnum = systemType;
            IfCanModified = true;
            AHUSide = AHUSideEnum.Unknow;
        }

        public AHUSystemEnum SystemEnum;

        public bool IsRectangular;
        public double Width;
        public double Height;
        public double Diameter;
        public AHUSideEnum AHUSide;
        public int AHUSideRow;
        public int AHUSideColumn;

        public double Pressuedrop;
        public double Flow;

        public bool IfZoneHeader;
        public string ZoneHeader;

        public bool IfFilterSection;
        public string FilterSection;

        public bool IfSilencer;
        public string Silencer;

        public bool IfDamper;
        public string Damper;

        public bool IfOther;
        public string Other;

        /// <summary>
        /// Serialization that honors NonSerialized skips this flag, and that kind of
        /// deserialization runs no constructor. A restored connection therefore holds false here,
        /// not true.
        /// </summary>
        [NonSerialized]
        public bool IfCanModified;
    };

    [Serializable()]
    public class GenericAHUCommonData
    {
        public GenericAHUCommonData()
        {
            IfHeatExchanger = false;
            HeatExchanger = "";
            IfHeater = false;
            Heater = "";
            IfCooling = false;
            Cooling = "";
            IfInspection = false;
            Inspection = "";
            IfControlSystem = false;
            ControlSystem = "";
            Other = "";
        }

        public bool IfHeatExchanger;
        public string HeatExchanger;
        public bool IfHeater;
        public string Heater;
        public bool IfCooling;
        public string Cooling;
        public bool IfInspection;
        public string Inspection;
        public bool IfControlSystem;
        public string ControlSystem;
        public string Other;
    }

    [Serializable()]
    public class GenericAHUData
    {
        /// <summary>
        /// The default size is 3000 by 1000 by 1500, with all four connections enabled and flow in
        /// liters per second. PartClassId, ClassificationGuid, UnitName and Description keep their
        /// type defaults.
        /// </summary>
        public GenericAHUData()
        {
            RevitID = -1;
            Length = 3000;
            Width = 1000;
            Height = 1500;

            OutdoorAirConnection = new GenericAHUConnectionData(AHUSystemEnum.OutdoorAir);
            SupplyAirConnection = new GenericAHUConnectionData(AHUSystemEnum.SupplyAir);
            ExtractAirConnection = new GenericAHUConnectionData(AHUSystemEnum.ExtractAir);
            ExhaustAirConnection = new GenericAHUConnectionData(AHUSystemEnum.ExhaustAir);
            AHUCommonData = new GenericAHUCommonData();

            FlowUnit = FlowUnitEnum.LitersPerSecond;
            IfOutdoorAir = true;
            IfSupplyAir = true;
            IfExtractAir = true;
            IfExhaustAir = true;
            FlowUnit = FlowUnitEnum.LitersPerSecond;
        }

        /// <summary>
        /// This starts at -1 but, being NonSerialized, comes back as 0 after deserialization that
        /// skips it.
        /// </summary>
        [NonSerialized]
        public long RevitID;

        public string UnitName;
        public string Description;

        public int Length;
        public int Width;
        public int Height;

        public bool IfOutdoorAir;
        public bool IfSupplyAir;
        public bool IfExtractAir;
        public bool IfExhaustAir;

        public FlowUnitEnum FlowUnit;

        public GenericAHUConnectionData OutdoorAirConnection;
        public GenericAHUConnectionData SupplyAirConnection;
        public GenericAHUConnectionData ExtractAirConnection;
        public GenericAHUConnectionData ExhaustAirConnection;
        public GenericAHUCommonData AHUCommonData;

        public int PartClassId;
        public string ClassificationGuid;
    }

    /// <summary>
    /// There is no constructor, so Position is 0 and both sizes are 0.0 until they are assigned.
    /// </summary>
    public class GenericAHUExistPositionData
    {
        public int Position;
        public double Width;
        public double Height;
    }

}
