/*
 * Builds one row for each space and one for each unmatched imported room, then compares each
 * paired row's design values with the imported ones to flag what an import would change. The
 * constructor pairs the rows and newMapping computes each row's SpaceChangeColumns.
 * GetChangedColumns ORs those into the columns worth showing. MapRoomToSpace lets a leftover room
 * be paired with a space by hand and recomputes that row. Rows where either side is null carry no
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix.Features.Common
{
    /// <summary>
    /// Pairs the model's spaces with the imported room data (by IFC GUID when GUID controlled,
    /// else by number) and tells which values the import would change.
    /// </summary>
    public class SpaceParameterUpdateModel
    {
        /// <summary>One row: a space, its imported room data (either may be null) and what differs.</summary>
        public class ModelIfcMapping
        {
            public Space Space { get; set; }
            public CRevSpaceRoomInformation Sri { get; set; }
            public SpaceChangeColumns Sc { get; set; } = new SpaceChangeColumns();
            public string Error { get; set; } = string.Empty;
            public string Note { get; set; } = string.Empty;
        }

        public SpaceParameterUpdateModel(IEnumerable<Space> spaces, IEnumerable<CRevSpaceRoomInformation> rooms, bool isGuidControlled)
        {
            IsGUIDControlled = isGuidControlled;
            // Each matched room is removed from this copy, so a room pairs with at most one space;
            // with duplicate keys the first room in input order wins.
            List<CRevSpaceRoomInformation> unpaired = rooms.ToList();
            foreach (Space space in spaces)
            {
                CRevSpaceRoomInformation sri = unpaired.FirstOrDefault(r => isGuidControlled
                    ? string.Equals(r.guid, CRevIfcGuid.toIfcGuid(space), StringComparison.Ordinal)
                    : string.Equals(r.number, space.Number, StringComparison.Ordinal));
                if (sri != null)
                    unpaired.Remove(sri);
                // A space without a match still gets a row, with null room data.
                AllSpaces.Add(newMapping(space, sri));
            }
            // Leftover rooms become rows with no space, after all the space rows.
            foreach (CRevSpaceRoomInformation sri in unpaired)
                AllSpaces.Add(newMapping(null, sri));
        }

        public bool IsGUIDControlled { get; }

        public List<ModelIfcMapping> AllSpaces { get; } = new List<ModelIfcMapping>();

        /// <summary>The columns that change in any row; UseDB when any imported room uses the DB values.</summary>
        public SpaceChangeColumns GetChangedColumns()
        {
            SpaceChangeColumns all = new SpaceChangeColumns();
            foreach (ModelIfcMapping m in AllSpaces)
            {
                // Only UseDB comes from the room data itself, so a room row with no space can
                // still set it.
                all.UseDB |= m.Sri != null && m.Sri.useDB;
                all.ChangedSupply |= m.Sc.ChangedSupply;
                all.ChangedReturn |= m.Sc.ChangedReturn;
                all.ChangedExhaust |= m.Sc.ChangedExhaust;
                all.ChangedHeat |= m.Sc.ChangedHeat;
                all.ChangedCool |= m.Sc.ChangedCool;
                all.ChangedHeatDry |= m.Sc.ChangedHeatDry;
                all.ChangedCoolDry |= m.Sc.ChangedCoolDry;
                all.ChangedTotSensible |= m.Sc.ChangedTotSensible;
                all.ChangedSupplyAirDry |= m.Sc.ChangedSupplyAirDry;
            }
            return all;
        }

        /// <summary>The name without the number it may start with ("101 Office" with number 101 gives "Office").</summary>
        public static string SanitizeName(string name, string number)
        {
            string text = (name ?? string.Empty).Trim();
            // The prefix is cut only when the text is longer than the number, so a name equal to
            // its number stays; e.g. "101 - Office" with number 101 gives "Office".
            if (!string.IsNullOrEmpty(number) && text.StartsWith(number, StringComparison.Ordinal) && text.Length > number.Length)
                text = text.Substring(number.Length).TrimStart(' ', '-', '_', ':');
            return text;
        }

        /// <summary>Gives the space row the room data of the room row, which then goes away.</summary>
        public void MapRoomToSpace(int indexSpace, int indexRoom)
        {
            ModelIfcMapping spaceRow = AllSpaces[indexSpace];
            ModelIfcMapping roomRow = AllSpaces[indexRoom];
            // A new row is built so its change columns are recomputed for the new pair; the space
            // row's previous room data is dropped.
            AllSpaces[indexSpace] = newMapping(spaceRow.Space, roomRow.Sri);
            // Removed by reference rather than by index because the row at indexSpace is now a
            // different object; rows after the removed one shift down by one.
            AllSpaces.Remove(roomRow);
        }

        private static ModelIfcMapping newMapping(Space space, CRevSpaceRoomInformation sri)
        {
            ModelIfcMapping m = new ModelIfcMapping { Space = space, Sri = sri };
            if (space == null || sri == null)
                return m;

            SpaceChangeColumns sc = m.Sc;
            sc.UseDB = sri.useDB;
            // Space values are read in Revit's internal units and converted, so the imported
            // values are compared as litres per second, watts and degrees Celsius.
            double flow(double internalValue) => UnitUtils.ConvertFromInternalUnits(internalValue, UnitTypeId.LitersPerSecond);
            double watts(double internalValue) => UnitUtils.ConvertFromInternalUnits(internalValue, UnitTypeId.Watts);
            double celsius(CSharedTypedParam param)
            {
                double value = 0.0;
                // A missing parameter reads as 0 °C, since zero Celsius goes to internal units and
                // back.
                if (!CElementParameters.tryGetValue(space, param.ID, out value))
                    value = UnitUtils.ConvertToInternalUnits(0.0, UnitTypeId.Celsius);
                return UnitUtils.ConvertFromInternalUnits(value, UnitTypeId.Celsius);
            }
            // Values differ when they differ as the grid shows them (flows with two decimals, the rest whole).
            bool differs(double a, double b, double shown) => Math.Abs(a - b) >= shown / 2;

            // e.g. a space flow of 10.004 L/s against 10.00 differs by 0.004, under the 0.005
            // threshold, so it is no change, while 10.006 counts; supply and return take the DB or
            // ESBO value as useDB says.
            sc.ChangedSupply = differs(flow(space.DesignSupplyAirflow), sri.useDB ? sri.specifiedSupplyAirflowDB : sri.specifiedSupplyAirflowESBO, 0.01);
            sc.ChangedReturn = differs(flow(space.DesignReturnAirflow), sri.useDB ? sri.specifiedReturnAirflowDB : sri.specifiedReturnAirflowESBO, 0.01);
            // Exhaust is compared only for DB data and stays false otherwise.
            sc.ChangedExhaust = sri.useDB && differs(flow(space.DesignExhaustAirflow), sri.specifiedExhaustAirflowDB, 0.01);
            sc.ChangedHeat = differs(watts(space.DesignHeatingLoad), sri.designHeatLoad, 1);
            sc.ChangedCool = differs(watts(space.DesignCoolingLoad), sri.designCoolingLoad, 1);
            sc.ChangedHeatDry = differs(celsius(CSharedTypedParam.SpaceHeatDry), sri.specifiedHeatDry, 1);
            sc.ChangedCoolDry = differs(celsius(CSharedTypedParam.SpaceCoolDry), sri.specifiedCoolDry, 1);
            // Total sensible and supply air dry bulb are compared only for non-DB data, so they
            // stay false for DB rows.
            if (!sri.useDB)
            {
                double sensible = 0.0;
                // A missing parameter counts as 0 W.
                if (!CElementParameters.tryGetValue(space, CSharedTypedParam.SpaceTotSensible.ID, out sensible))
                    sensible = 0.0;
                sc.ChangedTotSensible = differs(watts(sensible), sri.specifiedTotSensibleESBO, 1);
                sc.ChangedSupplyAirDry = differs(celsius(CSharedTypedParam.SpaceSupplyAirDry), sri.specifiedSupplyAirDryESBO, 1);
            }
            return m;
        }
    }
}
