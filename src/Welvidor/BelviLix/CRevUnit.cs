/*
 * Decides how a value of a given Revit spec is shown: which unit, which symbol and how many
 * decimals. It also converts values between a stored unit and Revit's internal units. CRevUnit
 * reads the project's FormatOptions for the spec through updateUnits, and each display property
 * then chooses between those options and a per-spec default table. With useOnlySupportedUnit on,
 * which init makes the default, the project unit is used only if the static sm_supportedUnits
 * table lists it for the spec, so any spec outside that table falls back to the defaults.
 * CRevUnitValueConverter adds a value held in its own unit, optional min/max limits and strings
 * formatted in the chosen UI unit through CRevUnitUtils.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Unit;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The sprinkler flag, the spec and the cached format options together decide the display
    /// properties; m_formatOptions stays null until updateUnits finds a valid spec, and while it is
    /// null uiUnit, unitSymbolType and decimalCount return the defaults.
    /// </summary>
    public class CRevUnit
    {
        // Attribuutit

        private Autodesk.Revit.DB.FormatOptions m_formatOptions;

        /// <summary>
        /// Set only in init, so describing another spec needs a new instance.
        /// </summary>
        private Autodesk.Revit.DB.ForgeTypeId m_specTypeId;

        /// <summary>
        /// When true, the project format options are honoured only if their unit is listed for this
        /// spec in sm_supportedUnits.
        /// </summary>
        private bool m_useOnlySupportedUnit;

        /// <summary>
        /// Lets an explicit default decimal count of zero take effect; without it a stored zero
        /// means no explicit count was given.
        /// </summary>
        private bool m_defaultDecimalIsSet;

        /// <summary>
        /// Set by initSprinklerUnits and cleared only by init, so it lasts for the life of the
        /// instance once set.
        /// </summary>
        private bool m_isSprinkler;

        private int m_defaultDecimalCount;

        /// <summary>
        /// Maps a spec to the units it accepts from the project settings; it is filled once by the
        /// static constructor and shared by all instances.
        /// </summary>
        private static Dictionary<Autodesk.Revit.DB.ForgeTypeId, List<Autodesk.Revit.DB.ForgeTypeId>> sm_supportedUnits;

        // Konstruktorit

        public CRevUnit(Autodesk.Revit.DB.ForgeTypeId spec, Autodesk.Revit.DB.Units units)
        {
            init(spec, units);
        }

        /// <summary>
        /// With no Units object, updateUnits reads the units of the document active in the Revit
        /// UI, so a document must be open when this constructor runs.
        /// </summary>
        public CRevUnit(Autodesk.Revit.DB.ForgeTypeId spec)
        {
            init(spec, null);
        }

        static CRevUnit()
        {
            // The static constructor runs before any static member is used, so isSupportedUnit and
            // supportedUnitsList always see the filled table.
            sm_supportedUnits = new Dictionary<Autodesk.Revit.DB.ForgeTypeId, List<Autodesk.Revit.DB.ForgeTypeId>>();
            getSupportedUnits(sm_supportedUnits);
        }

        // Ominaisuudet

        public int defaultDecimalCount
        {
            // An explicit count wins when it is positive or when defaultDecimalIsSet is true; the
            // setter does not set that flag, so assigning 0 alone still gives the per-spec value.
            // Otherwise the table below applies, for example PipingPressure 3, Flow 4, Time 0, and
            // 1 for any spec not listed, ApparentPower included. The sprinkler flag plays no part
            // in this choice.
            get
            {
                int rval;
                if (m_defaultDecimalCount > 0 || defaultDecimalIsSet)
                {
                    rval = m_defaultDecimalCount;
                }
                else
                {
                    if (specTypeId == Autodesk.Revit.DB.SpecTypeId.Length)
                    {
                        System.GC.KeepAlive(this);
                        rval = 1;
                    }
                    else if (specTypeId == Autodesk.Revit.DB.SpecTypeId.HvacPressure)
                    {
                        System.GC.KeepAlive(this);
                        rval = 1;
                    }
                    else if (specTypeId == Autodesk.Revit.DB.SpecTypeId.PipingPressure)
                    {
                        System.GC.KeepAlive(this);
                        rval = 3;
                    }
                    else if (specTypeId == Autodesk.Revit.DB.SpecTypeId.AirFlow)
                    {
                        System.GC.KeepAlive(this);
                        rval = 1;
                    }
                    else if (specTypeId == Autodesk.Revit.DB.SpecTypeId.Flow)
                    {
                        System.GC.KeepAlive(this);
                        rval = 4;
                    }
                    else if (specTypeId == Autodesk.Revit.DB.SpecTypeId.HvacPower)
                    {
                        System.GC.KeepAlive(this);
                        rval = 1;
                    }
                    else if (specTypeId == Autodesk.Revit.DB.SpecTypeId.Volume)
                    {
                        System.GC.KeepAlive(this);
                        rval = 1;
                    }
                    else if (specTypeId == Autodesk.Revit.DB.SpecTypeId.Angle)
                    {
                        System.GC.KeepAlive(this);
                        rval = 1;
                    }
                    else if (specTypeId == Autodesk.Revit.DB.SpecTypeId.Area)
                    {
                        System.GC.KeepAlive(this);
                        rval = 1;
                    }
                    else if (specTypeId == Autodesk.Revit.DB.SpecTypeId.HvacTemperature || specTypeId == Autodesk.Revit.DB.SpecTypeId.PipingTemperature)
                    {
                        System.GC.KeepAlive(this);
                        rval = 1;
                    }
                    else if (specTypeId == Autodesk.Revit.DB.SpecTypeId.ElectricalPotential)
                    {
                        System.GC.KeepAlive(this);
                        rval = 1;
                    }
                    else if (specTypeId == Autodesk.Revit.DB.SpecTypeId.Wattage)
                    {
                        System.GC.KeepAlive(this);
                        rval = 1;
                    }
                    else if (specTypeId == Autodesk.Revit.DB.SpecTypeId.Time)
                    {
                        System.GC.KeepAlive(this);
                        rval = 0;
                    }
                    else
                    {
                        rval = 1;
                    }
                }
                return rval;
            }
            set
            {
                m_defaultDecimalCount = value;
            }
        }

        public Autodesk.Revit.DB.ForgeTypeId defaultUnit
        {
            // The sprinkler flag is checked before the spec, so a sprinkler instance gets bars
            // whatever its spec. Specs not listed give null, and the converter constructors
            // without an explicit unit store that null as their internal unit.
            get
            {
                Autodesk.Revit.DB.ForgeTypeId rval;
                if (m_isSprinkler)
                {
                    Autodesk.Revit.DB.ForgeTypeId sprinklerUnits = Autodesk.Revit.DB.UnitTypeId.Bars;
                    System.GC.KeepAlive(this);
                    rval = sprinklerUnits;
                }
                else if (specTypeId == Autodesk.Revit.DB.SpecTypeId.Length)
                {
                    Autodesk.Revit.DB.ForgeTypeId lengthUnits = Autodesk.Revit.DB.UnitTypeId.Millimeters;
                    System.GC.KeepAlive(this);
                    rval = lengthUnits;
                }
                else if (specTypeId == Autodesk.Revit.DB.SpecTypeId.HvacPressure)
                {
                    Autodesk.Revit.DB.ForgeTypeId hvacPressUnits = Autodesk.Revit.DB.UnitTypeId.Pascals;
                    System.GC.KeepAlive(this);
                    rval = hvacPressUnits;
                }
                else if (specTypeId == Autodesk.Revit.DB.SpecTypeId.PipingPressure)
                {
                    Autodesk.Revit.DB.ForgeTypeId pipePressUnits = Autodesk.Revit.DB.UnitTypeId.Kilopascals;
                    System.GC.KeepAlive(this);
                    rval = pipePressUnits;
                }
                else if (specTypeId == Autodesk.Revit.DB.SpecTypeId.AirFlow || specTypeId == Autodesk.Revit.DB.SpecTypeId.Flow)
                {
                    Autodesk.Revit.DB.ForgeTypeId flowUnits = Autodesk.Revit.DB.UnitTypeId.LitersPerSecond;
                    System.GC.KeepAlive(this);
                    rval = flowUnits;
                }
                else if (specTypeId == Autodesk.Revit.DB.SpecTypeId.HvacPower)
                {
                    Autodesk.Revit.DB.ForgeTypeId hvacPowerUnits = Autodesk.Revit.DB.UnitTypeId.Watts;
                    System.GC.KeepAlive(this);
                    rval = hvacPowerUnits;
                }
                else if (specTypeId == Autodesk.Revit.DB.SpecTypeId.Volume)
                {
                    Autodesk.Revit.DB.ForgeTypeId volumeUnits = Autodesk.Revit.DB.UnitTypeId.Liters;
                    System.GC.KeepAlive(this);
                    rval = volumeUnits;
                }
                else if (specTypeId == Autodesk.Revit.DB.SpecTypeId.Angle)
                {
                    Autodesk.Revit.DB.ForgeTypeId angleUnits = Autodesk.Revit.DB.UnitTypeId.Degrees;
                    System.GC.KeepAlive(this);
                    rval = angleUnits;
                }
                else if (specTypeId == Autodesk.Revit.DB.SpecTypeId.Area)
                {
                    Autodesk.Revit.DB.ForgeTypeId areaUnits = Autodesk.Revit.DB.UnitTypeId.SquareMeters;
                    System.GC.KeepAlive(this);
                    rval = areaUnits;
                }
                else if (specTypeId == Autodesk.Revit.DB.SpecTypeId.HvacTemperature || specTypeId == Autodesk.Revit.DB.SpecTypeId.PipingTemperature)
                {
                    Autodesk.Revit.DB.ForgeTypeId tempUnits = Autodesk.Revit.DB.UnitTypeId.Celsius;
                    System.GC.KeepAlive(this);
                    rval = tempUnits;
                }
                else if (specTypeId == Autodesk.Revit.DB.SpecTypeId.ElectricalPotential)
                {
                    Autodesk.Revit.DB.ForgeTypeId electricPotentialUnits = Autodesk.Revit.DB.UnitTypeId.Volts;
                    System.GC.KeepAlive(this);
                    rval = electricPotentialUnits;
                }
                else if (specTypeId == Autodesk.Revit.DB.SpecTypeId.Wattage)
                {
                    Autodesk.Revit.DB.ForgeTypeId wattageUnits = Autodesk.Revit.DB.UnitTypeId.Watts;
                    System.GC.KeepAlive(this);
                    rval = wattageUnits;
                }
                else if (specTypeId == Autodesk.Revit.DB.SpecTypeId.ApparentPower)
                {
                    Autodesk.Revit.DB.ForgeTypeId apparentPowerUnits = Autodesk.Revit.DB.UnitTypeId.VoltAmperes;
                    System.GC.KeepAlive(this);
                    rval = apparentPowerUnits;
                }
                else if (specTypeId == Autodesk.Revit.DB.SpecTypeId.Time)
                {
                    Autodesk.Revit.DB.ForgeTypeId timeUnits = Autodesk.Revit.DB.UnitTypeId.Seconds;
                    System.GC.KeepAlive(this);
                    rval = timeUnits;
                }
                else
                {
                    System.GC.KeepAlive(this);
                    rval = null;
                }
                return rval;
            }
        }

        public Autodesk.Revit.DB.ForgeTypeId defaultUnitSymbolType
        {
            // Follows defaultUnit branch for branch and returns the symbol of the same unit; a
            // spec added to one of these properties but not the other would show a symbol that
            // disagrees with the unit.
            get
            {
                Autodesk.Revit.DB.ForgeTypeId rval;
                if (m_isSprinkler)
                {
                    Autodesk.Revit.DB.ForgeTypeId sprinklerUnits = Autodesk.Revit.DB.SymbolTypeId.Bar;
                    System.GC.KeepAlive(this);
                    rval = sprinklerUnits;
                }
                else if (specTypeId == Autodesk.Revit.DB.SpecTypeId.Length)
                {
                    Autodesk.Revit.DB.ForgeTypeId lengthUnits = Autodesk.Revit.DB.SymbolTypeId.Mm;
                    System.GC.KeepAlive(this);
                    rval = lengthUnits;
                }
                else if (specTypeId == Autodesk.Revit.DB.SpecTypeId.HvacPressure)
                {
                    Autodesk.Revit.DB.ForgeTypeId hvacPressUnits = Autodesk.Revit.DB.SymbolTypeId.Pa;
                    System.GC.KeepAlive(this);
                    rval = hvacPressUnits;
                }
                else if (specTypeId == Autodesk.Revit.DB.SpecTypeId.PipingPressure)
                {
                    Autodesk.Revit.DB.ForgeTypeId pipePressUnits = Autodesk.Revit.DB.SymbolTypeId.KPa;
                    System.GC.KeepAlive(this);
                    rval = pipePressUnits;
                }
                else if (specTypeId == Autodesk.Revit.DB.SpecTypeId.AirFlow || specTypeId == Autodesk.Revit.DB.SpecTypeId.Flow)
                {
                    Autodesk.Revit.DB.ForgeTypeId flowUnits = Autodesk.Revit.DB.SymbolTypeId.LPerS;
                    System.GC.KeepAlive(this);
                    rval = flowUnits;
                }
                else if (specTypeId == Autodesk.Revit.DB.SpecTypeId.HvacPower)
                {
                    Autodesk.Revit.DB.ForgeTypeId hvacPowerUnits = Autodesk.Revit.DB.SymbolTypeId.Watt;
                    System.GC.KeepAlive(this);
                    rval = hvacPowerUnits;
                }
                else if (specTypeId == Autodesk.Revit.DB.SpecTypeId.Volume)
                {
                    Autodesk.Revit.DB.ForgeTypeId volumeUnits = Autodesk.Revit.DB.SymbolTypeId.Liter;
                    System.GC.KeepAlive(this);
                    rval = volumeUnits;
                }
                else if (specTypeId == Autodesk.Revit.DB.SpecTypeId.Angle)
                {
                    Autodesk.Revit.DB.ForgeTypeId angleUnits = Autodesk.Revit.DB.SymbolTypeId.Degree;
                    System.GC.KeepAlive(this);
                    rval = angleUnits;
                }
                else if (specTypeId == Autodesk.Revit.DB.SpecTypeId.Area)
                {
                    Autodesk.Revit.DB.ForgeTypeId areaUnits = Autodesk.Revit.DB.SymbolTypeId.MSup2;
                    System.GC.KeepAlive(this);
                    rval = areaUnits;
                }
                else if (specTypeId == Autodesk.Revit.DB.SpecTypeId.HvacTemperature || specTypeId == Autodesk.Revit.DB.SpecTypeId.PipingTemperature)
                {
                    Autodesk.Revit.DB.ForgeTypeId tempUnits = Autodesk.Revit.DB.SymbolTypeId.DegreeC;
                    System.GC.KeepAlive(this);
                    rval = tempUnits;
                }
                else if (specTypeId == Autodesk.Revit.DB.SpecTypeId.ElectricalPotential)
                {
                    Autodesk.Revit.DB.ForgeTypeId electricPotentialUnits = Autodesk.Revit.DB.SymbolTypeId.Volt;
                    System.GC.KeepAlive(this);
                    rval = electricPotentialUnits;
                }
                else if (specTypeId == Autodesk.Revit.DB.SpecTypeId.Wattage)
                {
                    Autodesk.Revit.DB.ForgeTypeId wattageUnits = Autodesk.Revit.DB.SymbolTypeId.Watt;
                    System.GC.KeepAlive(this);
                    rval = wattageUnits;
                }
                else if (specTypeId == Autodesk.Revit.DB.SpecTypeId.ApparentPower)
                {
                    Autodesk.Revit.DB.ForgeTypeId apparentPowerUnits = Autodesk.Revit.DB.SymbolTypeId.Va;
                    System.GC.KeepAlive(this);
                    rval = apparentPowerUnits;
                }
                else if (specTypeId == Autodesk.Revit.DB.SpecTypeId.Time)
                {
                    Autodesk.Revit.DB.ForgeTypeId timeUnits = Autodesk.Revit.DB.SymbolTypeId.Second;
                    System.GC.KeepAlive(this);
                    rval = timeUnits;
                }
                else
                {
                    System.GC.KeepAlive(this);
                    rval = null;
                }
                return rval;
            }
        }

        public bool useOnlySupportedUnit
        {
            get
            {
                bool v = m_useOnlySupportedUnit;
                return v;
            }
            set
            {
                m_useOnlySupportedUnit = value;
            }
        }

        public bool defaultDecimalIsSet
        {
            get
            {
                bool value = m_defaultDecimalIsSet;
                return value;
            }
            set
            {
                m_defaultDecimalIsSet = value;
            }
        }

        public bool isSupportedUnitType
        {
            // True only for the five specs returned by unitTypesList, which are the same five
            // specs that sm_supportedUnits has entries for.
            get
            {
                bool rval = false;
                foreach (Autodesk.Revit.DB.ForgeTypeId t in unitTypesList())
                {
                    if (t == specTypeId)
                    {
                        System.GC.KeepAlive(this);
                        rval = true;
                        break;
                    }
                }
                return rval;
            }
        }

        public Autodesk.Revit.DB.ForgeTypeId uiUnit
        {
            // The && binds tighter than ||, so the default unit is used when no options are
            // loaded, or when support is required and the project unit is not listed. For example,
            // with the defaults a Length spec has no table entry and always shows millimeters,
            // while an AirFlow spec set to cubic meters per hour in the project keeps that unit.
            get
            {
                Autodesk.Revit.DB.ForgeTypeId rval;
                if (useOnlySupportedUnit && hasSupportedUnit() == false || m_formatOptions == null)
                {
                    System.GC.KeepAlive(this);
                    rval = defaultUnit;
                }
                else
                {
                    Autodesk.Revit.DB.ForgeTypeId v0 = FormatHelpers.GetUnitTypeId(m_formatOptions);
                    System.GC.KeepAlive(this);
                    rval = v0;
                }
                return rval;
            }
        }

        /// <summary>
        /// Decimals shown: those of the project's format accuracy when the UI unit comes from the
        /// format options, else the default count.
        /// </summary>
        public unsafe int decimalCount
        {
            get
            {
                int count = defaultDecimalCount;
                // This test matches the one in uiUnit, so the decimals follow the project accuracy
                // exactly when the unit does; if getDecimalCount finds no count, the default count
                // stays.
                if (m_formatOptions != null && !(useOnlySupportedUnit && hasSupportedUnit() == false))
                {
                    int n = 0;
                    // Example: an accuracy of 0.01 gives 2 decimals and an accuracy of 1 gives 0.
                    if (getDecimalCount(m_formatOptions.Accuracy, &n))
                    {
                        count = n;
                    }
                }
                return count;
            }
        }

        public string unitSymbolLabel
        {
            get
            {
                System.String label = null;
                {
                    label = "";
                    // The label is looked up for uiUnit, so it follows the same choice between the
                    // project unit and the default unit.
                    CRevUnitUtils.getUnitLabel(this.uiUnit, ref label);
                    System.GC.KeepAlive(this);
                }
                return label;
            }
        }

        public Autodesk.Revit.DB.ForgeTypeId unitSymbolType
        {
            get
            {
                Autodesk.Revit.DB.ForgeTypeId rval;
                // hasSupportedUnitSymbolType only forwards to hasSupportedUnit, so the symbol is
                // chosen by the same rule as uiUnit and the two stay matched.
                if (useOnlySupportedUnit && hasSupportedUnitSymbolType() == false || m_formatOptions == null)
                {
                    System.GC.KeepAlive(this);
                    rval = defaultUnitSymbolType;
                }
                else
                {
                    Autodesk.Revit.DB.ForgeTypeId v0 = FormatHelpers.GetSymbolTypeId(m_formatOptions);
                    System.GC.KeepAlive(this);
                    rval = v0;
                }
                return rval;
            }
        }

        public Autodesk.Revit.DB.ForgeTypeId specTypeId
        {
            get
            {
                Autodesk.Revit.DB.ForgeTypeId rval;
                {
                    rval = m_specTypeId;
                }
                return rval;
            }
        }

        // Funktiot

        public void initSprinklerUnits()
        {
            // Only the default unit and symbol change; a converter built earlier keeps the
            // internal unit it took from defaultUnit in its constructor.
            m_isSprinkler = true;
        }

        /// <summary>
        /// Returns false for any spec that has no table entry, so while useOnlySupportedUnit is
        /// set, such specs always show their defaults.
        /// </summary>
        public static bool isSupportedUnit(Autodesk.Revit.DB.ForgeTypeId spec, Autodesk.Revit.DB.ForgeTypeId unit)
        {
            List<Autodesk.Revit.DB.ForgeTypeId> units = null;
            if (sm_supportedUnits != null &&
                sm_supportedUnits.TryGetValue(spec, out units) && units != null)
            {
                foreach (Autodesk.Revit.DB.ForgeTypeId value in units)
                {
                    if (unit == value)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Refreshes m_formatOptions from the given units, or from the active document's units when
        /// none are given, and returns the Units actually used so a caller can reuse them. The
        /// cached options change only here, so this must be called again after the project units
        /// change.
        /// </summary>
        public Autodesk.Revit.DB.Units updateUnits(Autodesk.Revit.DB.Units units)
        {
            if (units == null)
            {
                units = GalbeFenModule.activeAddIn.UIApp.ActiveUIDocument.Document.GetUnits();
            }
            // An invalid spec leaves m_formatOptions null, which sends every display property to
            // its default.
            if (UnitHelpers.IsValidSpec(m_specTypeId))
            {
                m_formatOptions = FormatHelpers.GetFormatOptions(units, m_specTypeId);
            }
            else
            {
                m_formatOptions = null;
            }
            return units;
        }

        /// <summary>
        /// For a listed spec this returns the shared table list itself, so changing it changes what
        /// isSupportedUnit accepts for every instance; a spec not listed gets a new empty list.
        /// </summary>
        public static List<Autodesk.Revit.DB.ForgeTypeId> supportedUnitsList(Autodesk.Revit.DB.ForgeTypeId spec)
        {
            List<Autodesk.Revit.DB.ForgeTypeId> supportedUnits = null;
            List<Autodesk.Revit.DB.ForgeTypeId> rval;
            if (sm_supportedUnits != null &&
                sm_supportedUnits.TryGetValue(spec, out supportedUnits))
            {
                rval = supportedUnits;
            }
            else
            {
                rval = new List<Autodesk.Revit.DB.ForgeTypeId>();
            }
            return rval;
        }

        /// <summary>
        /// Builds a new list on each call, so a caller may change it. Its five specs must match the
        /// keys added in getSupportedUnits if isSupportedUnitType is to mean that a table entry
        /// exists.
        /// </summary>
        public static List<Autodesk.Revit.DB.ForgeTypeId> unitTypesList()
        {
            {
                Autodesk.Revit.DB.ForgeTypeId[] x;
                Autodesk.Revit.DB.ForgeTypeId[] y;
                y = new Autodesk.Revit.DB.ForgeTypeId[] { Autodesk.Revit.DB.SpecTypeId.AirFlow, Autodesk.Revit.DB.SpecTypeId.HvacPressure, Autodesk.Revit.DB.SpecTypeId.Flow, Autodesk.Revit.DB.SpecTypeId.PipingPressure, Autodesk.Revit.DB.SpecTypeId.HvacPower }
                ;
                x = y;
                List<Autodesk.Revit.DB.ForgeTypeId> unitTypeList = new List<Autodesk.Revit.DB.ForgeTypeId>(x);
                return unitTypeList;
            }
        }

        // Metodit

        private void init(Autodesk.Revit.DB.ForgeTypeId spec, Autodesk.Revit.DB.Units units)
        {
            // Resets all per-instance state; updateUnits comes last because it reads m_specTypeId.
            m_defaultDecimalCount = 0;
            m_isSprinkler = false;
            m_specTypeId = spec;
            m_formatOptions = null;
            this.useOnlySupportedUnit = true;
            this.defaultDecimalIsSet = false;
            updateUnits(units);
        }

        private bool hasSupportedUnit()
        {
            bool rval;
            // With no format options loaded this is false, and uiUnit and decimalCount use their
            // defaults in that case anyway.
            if (m_formatOptions != null)
            {
                bool v0 = isSupportedUnit(m_specTypeId, FormatHelpers.GetUnitTypeId(m_formatOptions));
                System.GC.KeepAlive(this);
                rval = v0;
            }
            else
            {
                System.GC.KeepAlive(this);
                rval = false;
            }
            return rval;
        }

        private bool hasSupportedUnitSymbolType()
        {
            bool v0 = this.hasSupportedUnit();
            return v0;
        }

        /// <summary>
        /// Multiplies accuracy by 10 until it exceeds 0.99999, counting the steps; the tolerance
        /// absorbs floating-point drift that leaves a scaled value just under 1. Example: 0.05
        /// becomes 0.5 and then 5, giving 2. After 10 steps it returns false and leaves
        /// *decimalCount unchanged, which happens for zero, negative values or accuracies below
        /// about 1e-9.
        /// </summary>
        private unsafe static bool getDecimalCount(double accuracy, int* decimalCount)
        {
            int n;
            n = 0;
            while (n < 10)
            {
                if (accuracy > 0.99999)
                {
                    *decimalCount = n;
                    return true;
                }
                accuracy = accuracy * 10.0;
                n++;
            }
            return false;
        }

        /// <summary>
        /// Adds one entry per spec, and Dictionary.Add throws on a duplicate key, so each spec may
        /// appear only once; the order inside each list does not affect isSupportedUnit.
        /// </summary>
        private static void getSupportedUnits(Dictionary<Autodesk.Revit.DB.ForgeTypeId, List<Autodesk.Revit.DB.ForgeTypeId>> supportedUnits)
        {
            Autodesk.Revit.DB.ForgeTypeId[] ductAirFlowUnits = { UnitTypeId.LitersPerSecond, UnitTypeId.CubicMetersPerHour, UnitTypeId.CubicMetersPerSecond };
            supportedUnits.Add(SpecTypeId.AirFlow, new List<Autodesk.Revit.DB.ForgeTypeId>(ductAirFlowUnits));
            Autodesk.Revit.DB.ForgeTypeId[] ductHvacPressureUnits = { UnitTypeId.Pascals, UnitTypeId.Kilopascals, UnitTypeId.Bars };
            supportedUnits.Add(SpecTypeId.HvacPressure, new List<Autodesk.Revit.DB.ForgeTypeId>(ductHvacPressureUnits));
            Autodesk.Revit.DB.ForgeTypeId[] pipeFlowUnits = { UnitTypeId.LitersPerSecond, UnitTypeId.LitersPerMinute, UnitTypeId.CubicMetersPerHour, UnitTypeId.CubicMetersPerSecond };
            supportedUnits.Add(SpecTypeId.Flow, new List<Autodesk.Revit.DB.ForgeTypeId>(pipeFlowUnits));
            Autodesk.Revit.DB.ForgeTypeId[] pipePressUnits = { UnitTypeId.Kilopascals, UnitTypeId.Pascals, UnitTypeId.Bars };
            supportedUnits.Add(SpecTypeId.PipingPressure, new List<Autodesk.Revit.DB.ForgeTypeId>(pipePressUnits));
            Autodesk.Revit.DB.ForgeTypeId[] electricalPowerUnits = { UnitTypeId.Watts, UnitTypeId.Kilowatts };
            supportedUnits.Add(SpecTypeId.HvacPower, new List<Autodesk.Revit.DB.ForgeTypeId>(electricalPowerUnits));
        }
    }

    public partial class CRevUnitValueConverter : CRevUnit
    {
        // Attribuutit

        protected Autodesk.Revit.DB.ForgeTypeId m_internalUnit;

        /// <summary>
        /// Expressed in m_internalUnit, not in Revit's internal units; revitValue converts between
        /// the two.
        /// </summary>
        protected double m_internalValue;

        /// <summary>
        /// Limits in the same unit as m_internalValue; the shorter constructors set both to -1,
        /// which minMaxSet reads as no limits.
        /// </summary>
        protected double m_min;

        protected double m_max;

        // Konstruktor

        public CRevUnitValueConverter(Autodesk.Revit.DB.ForgeTypeId spec, double value, Autodesk.Revit.DB.Units units, double internalMinValue, double internalMaxValue)
            : base(spec, units)
        {
            // defaultUnit is read after the base constructor has run init, so it matches the spec
            // but not a later initSprinklerUnits call; for a spec without a default unit it is
            // null.
            m_internalUnit = this.defaultUnit;
            m_internalValue = value;
            m_min = internalMinValue;
            m_max = internalMaxValue;
        }

        /// <summary>
        /// Same as the first constructor, except that the value and the limits are in the given
        /// unit instead of the spec's default unit.
        /// </summary>
        public CRevUnitValueConverter(Autodesk.Revit.DB.ForgeTypeId spec, Autodesk.Revit.DB.ForgeTypeId internalUnit, double value, Autodesk.Revit.DB.Units units,
            double internalMinValue, double internalMaxValue)
            : base(spec, units)
        {
            m_internalUnit = internalUnit;
            m_internalValue = value;
            m_min = internalMinValue;
            m_max = internalMaxValue;
        }

        public CRevUnitValueConverter(Autodesk.Revit.DB.ForgeTypeId spec, double value, Autodesk.Revit.DB.Units units)
            : base(spec, units)
        {
            m_internalUnit = this.defaultUnit;
            m_internalValue = value;
            // Equal limits of -1 make minMaxSet false.
            m_min = -1.0;
            m_max = -1.0;
        }

        public CRevUnitValueConverter(Autodesk.Revit.DB.ForgeTypeId spec, Autodesk.Revit.DB.ForgeTypeId internaUnit, double value, Autodesk.Revit.DB.Units units)
            : base(spec, units)
        {
            m_internalUnit = internaUnit;
            m_internalValue = value;
            m_min = -1.0;
            m_max = -1.0;
        }

        // Ominaisuudet

        public Autodesk.Revit.DB.ForgeTypeId internalUnit
        {
            get
            {
                Autodesk.Revit.DB.ForgeTypeId rval;
                {
                    rval = m_internalUnit;
                }
                return rval;
            }
        }

        public double roundedUiValue
        {
            get
            {
                double rval;
                {
                    // Math.Round rounds a midpoint to the even digit by default, so 2.25 rounded
                    // to one decimal gives 2.2.
                    double v0 = System.Math.Round(this.uiValue, this.decimalCount);
                    System.GC.KeepAlive(this);
                    rval = v0;
                }
                return rval;
            }
        }

        public string uiValueStr
        {
            get
            {
                System.String value = null;
                {
                    value = "";
                    // Converts from the stored unit to uiUnit with decimalCount decimals; the
                    // false argument is the only one that differs from uiValueUnitStr.
                    CRevUnitUtils.valueToString(m_internalUnit, m_internalValue, uiUnit, decimalCount, false, ref value);
                    System.GC.KeepAlive(this);
                }
                return value;
            }
        }

        public string uiValueUnitStr
        {
            get
            {
                System.String value = null;
                {
                    value = "";
                    // Same call as uiValueStr, but with the flag set to true.
                    CRevUnitUtils.valueToString(m_internalUnit, m_internalValue, uiUnit, decimalCount, true, ref value);
                    System.GC.KeepAlive(this);
                }
                return value;
            }
        }

        public double revitValue
        {
            get
            {
                double rval;
                {
                    // Example: for a Length spec whose stored unit is millimeters, an
                    // internalValue of 1000 gives about 3.2808, because Revit's internal length
                    // unit is the foot. The setter converts back into the stored unit, so a round
                    // trip keeps the value up to floating-point error.
                    double v0 = Autodesk.Revit.DB.UnitUtils.ConvertToInternalUnits(internalValue, internalUnit);
                    System.GC.KeepAlive(this);
                    rval = v0;
                }
                return rval;
            }
            set
            {
                {
                    this.internalValue = Autodesk.Revit.DB.UnitUtils.ConvertFromInternalUnits(value, internalUnit);
                    System.GC.KeepAlive(this);
                }
            }
        }

        public double internalValue
        {
            get
            {
                double value;
                {
                    value = m_internalValue;
                }
                return value;
            }
            set
            {
                {
                    m_internalValue = value;
                }
            }
        }

        public double minValue
        {
            get
            {
                double value;
                {
                    value = m_min;
                }
                return value;
            }
            set
            {
                {
                    m_min = value;
                }
            }
        }

        public double maxValue
        {
            get
            {
                double value;
                {
                    value = m_max;
                }
                return value;
            }
            set
            {
                {
                    m_max = value;
                }
            }
        }

        public bool minMaxSet
        {
            get
            {
                bool v;
                {
                    // Strict comparison, so equal limits count as not set, including the -1/-1
                    // pair from the shorter constructors.
                    v = (m_min < m_max);
                }
                return v;
            }
        }
    }
}
