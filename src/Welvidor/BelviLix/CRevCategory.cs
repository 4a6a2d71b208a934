/*
 * Maps Revit built-in categories to discipline bit masks and related lookup data. Three static
 * tables (model, logical and control) are keyed by BuiltInCategory and each holds a mask. The
 * discipline queries reach initDisciplines before reading the tables. They then look a category up
 * in model, logical, control order, and the first table that holds it supplies the mask, which is
 * ANDed with the caller's mask. An instance wraps one Category with its own mask field, runs the
 * same AND test and compares by category Id, while the remaining static helpers map categories to
 * tag categories and part class ids.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;
using CQpd;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Revit category with extensions to determine discipline association.
    /// </summary>
    public partial class CRevCategory
    {
        /// <summary>
        /// Revit category.
        /// </summary>
        Category m_category;

        /// <summary>
        /// discipline bit mask of the category.
        /// </summary>
        int m_discipline;

        /// <summary>
        /// categories applicable with each design discipline.
        /// </summary>
        static readonly Dictionary<BuiltInCategory, int> sm_modelCategories = new Dictionary<BuiltInCategory, int>();
        /// <summary>
        /// logical categories for all primary disciplines.
        /// </summary>
        static readonly Dictionary<BuiltInCategory, int> sm_logicalCategories = new Dictionary<BuiltInCategory, int>();
        /// <summary>
        /// control objects for all primary disciplines.
        /// </summary>
        static readonly Dictionary<BuiltInCategory, int> sm_controlCategories = new Dictionary<BuiltInCategory, int>();
        /// <summary>
        /// In- property Revit category.
        /// </summary>
        public Category category
        {
            // Read-only accessor for the wrapped Category; Equals and GetHashCode both go through
            // it, so they see the same object as the instance members that read m_category
            // directly.
            get
            {
                Category c = m_category;
                return c;
            }
        }

        /// <summary>
        /// In- property whether category is considered logical BelviLix category for any primary discipline.
        /// </summary>
        public bool isLogical
        {
            // MarshalAs U1 gives the bool a one-byte form when it crosses interop; managed callers
            // just see a plain bool.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool b = false;
                // The category's Id is turned into a BuiltInCategory by ElemId.GetCategoryValue
                // and looked up in the logical table only. A category that also sits in the model
                // or control table still counts as logical, and m_category must be non-null or the
                // Id access throws.
                b = sm_logicalCategories.ContainsKey(ElemId.GetCategoryValue(m_category.Id));
                // GC.KeepAlive keeps this instance reachable until after the lookup has finished;
                // it does not alter b.
                GC.KeepAlive(this);
                return b;
            }
        }

        /// <summary>
        /// In- property whether category is considered control BelviLix category for any primary discipline.
        /// </summary>
        public bool isControl
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool b = false;

                // Same pattern as isLogical, but only the control table is consulted, so a
                // category can be both logical and control if it is listed in both tables.
                b = sm_controlCategories.ContainsKey(ElemId.GetCategoryValue(m_category.Id));
                GC.KeepAlive(this);
                return b;
            }
        }

        /// <summary>
        /// check whether category belongs to discipline.
        /// </summary>
        /// <param name="vdMask">discipline bit mask.</param>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool belongsToDiscipline(int vdMask)
        {
            // Any shared bit counts. With m_discipline 0b0101 and vdMask 0b0100 the AND is 4, so
            // the result is true; vdMask 0b0010 gives 0, so false. A zero vdMask or a zero
            // m_discipline always yields false.
            int mask = m_discipline & vdMask;
            if (mask != 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// check whether category is associated with the discipline.
        /// </summary>
        /// <param name="vdMask">discipline bit mask.</param>
        /// <param name="catId">category id.</param>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool belongsToDiscipline(int vdMask, BuiltInCategory catId)
        {
            // Runs before the lookup so the tables are initialized, because disciplineByCategory
            // reads them directly and does not initialize them itself.
            initDisciplines();
            // Throws InvalidOperationException when catId is in none of the three tables, so
            // callers unsure of support should check isCategorySupported first or use
            // tryBelongsToDiscipline instead.
            int discipline = disciplineByCategory(catId);
            // The uint casts leave the bit pattern unchanged, so the test matches an int AND; a
            // vdMask of -1 matches any category whose mask is nonzero.
            uint mask = (uint)discipline & (uint)vdMask;
            if (mask != 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// check whether category is associated with the discipline.
        /// </summary>
        /// <param name="vd">view discipline.</param>
        /// <param name="catId">category id.</param>
        /// <param name="belongs">result buffer. Set to true if category is part of discipline.</param>
        /// <returns>true if vd or catId is a valid BelviLix defined value. False otherwise.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool tryBelongsToDiscipline(ViewDiscipline vd, BuiltInCategory catId, ref bool belongs)
        {
            // Discipline is expected to be valid.
            if (isDisciplineValid(vd) == false)
                return false;
            // catId is BelviLix supported.
            if (isCategorySupported(catId) == false)
                return false;

            // The earlier support check guarantees that one of the three branches below runs, so
            // tmp stays 0 only when the matching table's mask shares no bit with vd.
            int tmp = 0;
            // Tables are tried in model, logical, control order, and the first one holding catId
            // supplies the mask, so a category listed in more than one table is judged by the
            // earliest. The ViewDiscipline value itself is ANDed as the mask.
            if (sm_modelCategories.ContainsKey(catId))
                tmp = sm_modelCategories[catId] & (int)vd;
            else if (sm_logicalCategories.ContainsKey(catId))
                tmp = sm_logicalCategories[catId] & (int)vd;
            else if (sm_controlCategories.ContainsKey(catId))
                tmp = sm_controlCategories[catId] & (int)vd;

            // belongs is written only on this path; on either early false return above it keeps
            // whatever value the caller passed in.
            if (tmp != 0)
                belongs = true;
            else
                belongs = false;
            // true here only means both inputs were valid, not that the category belongs; the
            // caller reads belongs for that answer.
            return true;
        }

        /// <summary>
        ///  check whether category is supported by BelviLix.
        /// </summary>
        /// <param name="bc">category id.</param>
        /// <returns>true if BelviLix supports bc category. False otherwise.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool isCategorySupported(BuiltInCategory bc)
        {
            // Starts table initialization, which tryBelongsToDiscipline and
            // disciplineMaskByCategory rely on, because they read the tables right after calling
            // this.
            initDisciplines();
            // Membership in any one of the three tables is enough, and the stored mask is not
            // checked, so a category listed with mask 0 still counts as supported.
            if (sm_modelCategories.ContainsKey(bc))
                return true;
            else if (sm_logicalCategories.ContainsKey(bc))
                return true;
            else if (sm_controlCategories.ContainsKey(bc))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns allowed part classes by category.
        /// </summary>
        /// <param name="cat">[in] category.</param>
        /// <returns>Returns allowed part classes list of partclasses.</returns>
        public static List<int> allowedPartClassesByCategory(BuiltInCategory cat)
        {
            List<int> retVal = null;
            retVal = new List<int>();
            // Each part class is kept when allowedCategoriesByPartClass lists cat, so the result
            // follows the part class table order, and an unmatched cat gives an empty list,
            // not null.
            var partClasses = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(sm_partClassCategories.Keys, k => (partClassId)k));
            // The keys are copied into an array before the loop, so the iteration runs over a
            // fixed snapshot of the part class table.
            int pcl_cnt = partClasses.Length;
            for (int i = 0; i < pcl_cnt; ++i)
            {
                partClassId partClass = partClasses[i];
                // The category list of each part class is fetched and scanned linearly with
                // Contains, so the cost grows with the number of part classes times the list
                // lengths.
                List<BuiltInCategory> revCategories=allowedCategoriesByPartClass(partClass);
                // Each key is visited once, so a part class id appears at most once in the result,
                // stored as an int.
                if (revCategories.Contains(cat))
                    retVal.Add((int)partClass);
            }
            return retVal;
        }

        /// <summary>
        /// Returns allowed qpd part classes.
        /// </summary>
        /// <param name="checkCall">[in] checkCall.</param>
        /// <returns>allowed qpd part classes.</returns>
        public static List<int> allowedQpdPartClasses( /*[in]*/ qpdPartClassCheckCall checkCall)
        {
            List<int> retVal = null;
            retVal = new List<int>();
            // Only APIThirdParty skips the block below; every other checkCall value gets these
            // eight ids at the front of the list.
            if (checkCall != qpdPartClassCheckCall.APIThirdParty)
            {
                // Ids 330, 510 and 1302 added here are added again in the common list below. A
                // non-third-party call therefore returns 67 entries with those three twice,
                // against 59 for APIThirdParty. The list is neither sorted nor deduplicated, so
                // callers see exactly the order of the Add calls.
                retVal.Add(330);
                retVal.Add(320);
                retVal.Add(1301);
                retVal.Add(1303);
                retVal.Add(510);
                retVal.Add(1302);
                retVal.Add(371);
                retVal.Add(333);
            }
            // Common ids added for every checkCall value, APIThirdParty included.
            retVal.Add(201);
            retVal.Add(202);
            retVal.Add(207);
            retVal.Add(208);
            retVal.Add(204);
            retVal.Add(203);
            retVal.Add(206);
            retVal.Add(205);
            retVal.Add(211);
            retVal.Add(210);
            retVal.Add(401);
            retVal.Add(402);
            retVal.Add(130);
            retVal.Add(308);
            retVal.Add(301);
            retVal.Add(302);
            retVal.Add(421);
            retVal.Add(319);
            retVal.Add(317);
            retVal.Add(330);
            retVal.Add(306);
            retVal.Add(305);
            retVal.Add(303);
            retVal.Add(1302);
            retVal.Add(304);
            retVal.Add(307);
            retVal.Add(352);
            retVal.Add(422);
            retVal.Add(1300);
            retVal.Add(313);
            retVal.Add(318);
            retVal.Add(309);
            retVal.Add(351);
            retVal.Add(353);
            retVal.Add(310);
            retVal.Add(501);
            retVal.Add(502);
            retVal.Add(505);
            retVal.Add(509);
            retVal.Add(510);
            retVal.Add(503);
            retVal.Add(507);
            retVal.Add(506);
            retVal.Add(504);
            retVal.Add(508);
            retVal.Add(601);
            retVal.Add(602);
            retVal.Add(603);
            retVal.Add(604);
            retVal.Add(609);
            retVal.Add(605);
            retVal.Add(606);
            retVal.Add(607);
            retVal.Add(608);
            retVal.Add(650);
            retVal.Add(651);
            retVal.Add(654);
            retVal.Add(652);
            retVal.Add(653);
            // A fresh list is built on each call, so a caller may change it without affecting
            // later calls.
            return retVal;
        }

        /// <summary>
        /// Returns discipline mask by BuiltInCategory.
        /// </summary>
        /// <param name="cat">[in] BuiltInCategory.</param>
        /// <returns>discipline category.</returns>
        public static int disciplineMaskByCategory(BuiltInCategory cat)
        {
            // 0 is returned for unsupported categories, so unlike disciplineByCategory this never
            // throws for an unknown category. A supported category whose mask is 0 looks the same
            // to the caller as an unsupported one.
            int retVal = 0;
            // isCategorySupported also runs initDisciplines, so the tables are ready before the
            // lookups below read them.
            if (isCategorySupported(cat))
            {
                // Same model, logical, control priority as the other lookups, so the first table
                // holding cat decides the mask.
                if (sm_modelCategories.ContainsKey(cat))
                {
                    retVal = sm_modelCategories[cat];
                }
                else if (sm_logicalCategories.ContainsKey(cat))
                {
                    retVal = sm_logicalCategories[cat];
                }
                else
                {
                    // Reaching this branch means cat is in neither of the first two tables, and
                    // the support check guarantees it is in the control table, so the indexer does
                    // not throw.
                    retVal = sm_controlCategories[cat];
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns tag category.
        /// </summary>
        /// <param name="cat">[in] category.</param>
        /// <returns>tag category.</returns>
        public static BuiltInCategory tagCategory(BuiltInCategory cat)
        {
            BuiltInCategory retVal;
            // Each listed source category maps to exactly one tag category, and a few sources
            // share a tag. Anything not listed, including the tag categories themselves, falls to
            // the default.
            switch (cat)
            {
                case BuiltInCategory.OST_DuctCurves:
                    retVal = BuiltInCategory.OST_DuctTags;
                    break;
                case BuiltInCategory.OST_FlexDuctCurves:
                    retVal = BuiltInCategory.OST_FlexDuctTags;
                    break;
                case BuiltInCategory.OST_PipeCurves:
                    retVal = BuiltInCategory.OST_PipeTags;
                    break;
                case BuiltInCategory.OST_FlexPipeCurves:
                    retVal = BuiltInCategory.OST_FlexPipeTags;
                    break;
                case BuiltInCategory.OST_DuctFitting:
                    retVal = BuiltInCategory.OST_DuctFittingTags;
                    break;
                case BuiltInCategory.OST_PipeFitting:
                    retVal = BuiltInCategory.OST_PipeFittingTags;
                    break;
                case BuiltInCategory.OST_DuctAccessory:
                    retVal = BuiltInCategory.OST_DuctAccessoryTags;
                    break;
                case BuiltInCategory.OST_PipeAccessory:
                    retVal = BuiltInCategory.OST_PipeAccessoryTags;
                    break;
                case BuiltInCategory.OST_MechanicalEquipment:
                    retVal = BuiltInCategory.OST_MechanicalEquipmentTags;
                    break;
                case BuiltInCategory.OST_PlumbingFixtures:
                    retVal = BuiltInCategory.OST_PlumbingFixtureTags;
                    break;
                case BuiltInCategory.OST_Sprinklers:
                    retVal = BuiltInCategory.OST_SprinklerTags;
                    break;
                case BuiltInCategory.OST_ElectricalCircuit:
                    retVal = BuiltInCategory.OST_ElectricalCircuitTags;
                    break;
                case BuiltInCategory.OST_ElectricalFixtures:
                    retVal = BuiltInCategory.OST_ElectricalFixtureTags;
                    break;
                case BuiltInCategory.OST_ElectricalEquipment:
                    retVal = BuiltInCategory.OST_ElectricalEquipmentTags;
                    break;
                case BuiltInCategory.OST_ConduitFitting:
                    retVal = BuiltInCategory.OST_ConduitFittingTags;
                    break;
                case BuiltInCategory.OST_Conduit:
                    retVal = BuiltInCategory.OST_ConduitTags;
                    break;
                case BuiltInCategory.OST_CableTray:
                    retVal = BuiltInCategory.OST_CableTrayTags;
                    break;
                case BuiltInCategory.OST_CableTrayFitting:
                    retVal = BuiltInCategory.OST_CableTrayFittingTags;
                    break;
                case BuiltInCategory.OST_Rooms:
                    retVal = BuiltInCategory.OST_RoomTags;
                    break;
                case BuiltInCategory.OST_GenericModel:
                    retVal = BuiltInCategory.OST_GenericModelTags;
                    break;
                case BuiltInCategory.OST_Walls:
                    retVal = BuiltInCategory.OST_WallTags;
                    break;
                case BuiltInCategory.OST_Floors:
                    retVal = BuiltInCategory.OST_FloorTags;
                    break;
                case BuiltInCategory.OST_Areas:
                    retVal = BuiltInCategory.OST_AreaTags;
                    break;
                case BuiltInCategory.OST_Stairs:
                    retVal = BuiltInCategory.OST_StairsTags;
                    break;
                case BuiltInCategory.OST_DuctTerminal:
                    retVal = BuiltInCategory.OST_DuctTerminalTags;
                    break;
                case BuiltInCategory.OST_Wire:
                    retVal = BuiltInCategory.OST_WireTags;
                    break;
                // Placeholder ducts share the duct tag category and placeholder pipes the pipe tag
                // category, so the result does not tell them apart from real ducts and pipes.
                case BuiltInCategory.OST_PlaceHolderDucts:
                    retVal = BuiltInCategory.OST_DuctTags;
                    break;
                case BuiltInCategory.OST_PlaceHolderPipes:
                    retVal = BuiltInCategory.OST_PipeTags;
                    break;
                case BuiltInCategory.OST_DuctLinings:
                    retVal = BuiltInCategory.OST_DuctLiningsTags;
                    break;
                case BuiltInCategory.OST_DuctInsulations:
                    retVal = BuiltInCategory.OST_DuctInsulationsTags;
                    break;
                case BuiltInCategory.OST_PipeInsulations:
                    retVal = BuiltInCategory.OST_PipeInsulationsTags;
                    break;
                case BuiltInCategory.OST_LightingDevices:
                    retVal = BuiltInCategory.OST_LightingDeviceTags;
                    break;
                case BuiltInCategory.OST_FireAlarmDevices:
                    retVal = BuiltInCategory.OST_FireAlarmDeviceTags;
                    break;
                case BuiltInCategory.OST_DataDevices:
                    retVal = BuiltInCategory.OST_DataDeviceTags;
                    break;
                case BuiltInCategory.OST_CommunicationDevices:
                    retVal = BuiltInCategory.OST_CommunicationDeviceTags;
                    break;
                case BuiltInCategory.OST_SecurityDevices:
                    retVal = BuiltInCategory.OST_SecurityDeviceTags;
                    break;
                case BuiltInCategory.OST_NurseCallDevices:
                    retVal = BuiltInCategory.OST_NurseCallDeviceTags;
                    break;
                case BuiltInCategory.OST_TelephoneDevices:
                    retVal = BuiltInCategory.OST_TelephoneDeviceTags;
                    break;
                // Some cases are written as casts of raw integer values rather than named members;
                // they are matched and returned as exactly those integers.
                case (BuiltInCategory)(-2008107):
                    retVal = (BuiltInCategory)(-2008115);
                    break;
                case BuiltInCategory.OST_MEPSpaces:
                    retVal = BuiltInCategory.OST_MEPSpaceTags;
                    break;
                case BuiltInCategory.OST_Mass:
                    retVal = BuiltInCategory.OST_MassTags;
                    break;
                case BuiltInCategory.OST_DetailComponents:
                    retVal = BuiltInCategory.OST_DetailComponentTags;
                    break;
                case BuiltInCategory.OST_Planting:
                    retVal = BuiltInCategory.OST_PlantingTags;
                    break;
                case BuiltInCategory.OST_FurnitureSystems:
                    retVal = BuiltInCategory.OST_FurnitureSystemTags;
                    break;
                case BuiltInCategory.OST_Furniture:
                    retVal = BuiltInCategory.OST_FurnitureTags;
                    break;
                case BuiltInCategory.OST_Casework:
                    retVal = BuiltInCategory.OST_CaseworkTags;
                    break;
                case BuiltInCategory.OST_LightingFixtures:
                    retVal = BuiltInCategory.OST_LightingFixtureTags;
                    break;
                case BuiltInCategory.OST_Parking:
                    retVal = BuiltInCategory.OST_ParkingTags;
                    break;
                case BuiltInCategory.OST_Site:
                    retVal = BuiltInCategory.OST_SiteTags;
                    break;
                case BuiltInCategory.OST_SpecialityEquipment:
                    retVal = BuiltInCategory.OST_SpecialityEquipmentTags;
                    break;
                case BuiltInCategory.OST_StructuralColumns:
                    retVal = BuiltInCategory.OST_StructuralColumnTags;
                    break;
                case BuiltInCategory.OST_StructuralFraming:
                    retVal = BuiltInCategory.OST_StructuralFramingTags;
                    break;
                case BuiltInCategory.OST_StructuralFoundation:
                    retVal = BuiltInCategory.OST_StructuralFoundationTags;
                    break;
                case BuiltInCategory.OST_StructuralStiffener:
                    retVal = BuiltInCategory.OST_StructuralStiffenerTags;
                    break;
                case BuiltInCategory.OST_Parts:
                    retVal = BuiltInCategory.OST_PartTags;
                    break;
                case BuiltInCategory.OST_Assemblies:
                    retVal = BuiltInCategory.OST_AssemblyTags;
                    break;
                case BuiltInCategory.OST_CurtainWallPanels:
                    retVal = BuiltInCategory.OST_CurtainWallPanelTags;
                    break;
                case BuiltInCategory.OST_CurtaSystem:
                    retVal = BuiltInCategory.OST_CurtaSystemTags;
                    break;
                case BuiltInCategory.OST_StairsRailing:
                    retVal = BuiltInCategory.OST_StairsRailingTags;
                    break;
                case BuiltInCategory.OST_Ceilings:
                    retVal = BuiltInCategory.OST_CeilingTags;
                    break;
                case BuiltInCategory.OST_Roofs:
                    retVal = BuiltInCategory.OST_RoofTags;
                    break;
                case BuiltInCategory.OST_Doors:
                    retVal = BuiltInCategory.OST_DoorTags;
                    break;
                case BuiltInCategory.OST_Windows:
                    retVal = BuiltInCategory.OST_WindowTags;
                    break;
                case BuiltInCategory.OST_Rebar:
                    retVal = BuiltInCategory.OST_RebarTags;
                    break;
                case BuiltInCategory.OST_AreaRein:
                    retVal = BuiltInCategory.OST_AreaReinTags;
                    break;
                case BuiltInCategory.OST_PathRein:
                    retVal = BuiltInCategory.OST_PathReinTags;
                    break;
                case BuiltInCategory.OST_StructConnections:
                    retVal = BuiltInCategory.OST_StructConnectionTags;
                    break;
                case BuiltInCategory.OST_RevisionClouds:
                    retVal = BuiltInCategory.OST_RevisionCloudTags;
                    break;
                // A further block of raw-value cases, each mapping one integer to one other in the
                // same way as the named cases.
                case (BuiltInCategory)(-2009600):
                    retVal = (BuiltInCategory)(-2005030);
                    break;
                case (BuiltInCategory)(-2009643):
                    retVal = (BuiltInCategory)(-2009656);
                    break;
                case (BuiltInCategory)(-2009642):
                    retVal = (BuiltInCategory)(-2009655);
                    break;
                case (BuiltInCategory)(-2009641):
                    retVal = (BuiltInCategory)(-2009654);
                    break;
                case (BuiltInCategory)(-2009640):
                    retVal = (BuiltInCategory)(-2009653);
                    break;
                case (BuiltInCategory)(-2009639):
                    retVal = (BuiltInCategory)(-2009652);
                    break;
                case (BuiltInCategory)(-2009636):
                    retVal = (BuiltInCategory)(-2009651);
                    break;
                case (BuiltInCategory)(-2009633):
                    retVal = (BuiltInCategory)(-2009650);
                    break;
                case (BuiltInCategory)(-2009630):
                    retVal = (BuiltInCategory)(-2009649);
                    break;
                case (BuiltInCategory)(-2005207):
                    retVal = (BuiltInCategory)(-2005255);
                    break;
                case (BuiltInCategory)(-2005206):
                    retVal = (BuiltInCategory)(-2005254);
                    break;
                case (BuiltInCategory)(-2005205):
                    retVal = (BuiltInCategory)(-2005253);
                    break;
                case (BuiltInCategory)(-2005203):
                    retVal = (BuiltInCategory)(-2005252);
                    break;
                case (BuiltInCategory)(-2005202):
                    retVal = (BuiltInCategory)(-2005251);
                    break;
                case (BuiltInCategory)(-2005201):
                    retVal = (BuiltInCategory)(-2005250);
                    break;
                case (BuiltInCategory)(-2001268):
                    retVal = (BuiltInCategory)(-2001269);
                    break;
                case (BuiltInCategory)(-2001265):
                    retVal = (BuiltInCategory)(-2001267);
                    break;
                case (BuiltInCategory)(-2000905):
                    retVal = (BuiltInCategory)(-2000917);
                    break;
                case (BuiltInCategory)(-2000700):
                    retVal = (BuiltInCategory)(-2005027);
                    break;
                case (BuiltInCategory)(-2000310):
                    retVal = (BuiltInCategory)(-2005024);
                    break;
                // The default returns INVALID rather than throwing, so callers must check for
                // INVALID before using the result.
                default:
                    retVal = BuiltInCategory.INVALID;
                    break;
            }
            // Every switch path, the default included, assigns retVal, so it is always set when it
            // reaches this return.
            return retVal;
        }

        /// <summary>
        /// Determines whether Object and Current BelviLix CRevCategory are equal.
        /// </summary>
        /// <param name="other">[in] Object.</param>
        /// <returns>true if equal.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Equals(object other)
        {
            CRevCategory c = null;
            // as yields null both for a null argument and for an object of another type, and both
            // cases return false.
            c = other as CRevCategory;
            if (c == null)
            {
                return false;
            }
            else
            {
                bool retVal;
                // Equality is by category Id only, so two wrappers around different Category
                // objects with the same Id are equal and m_discipline is not compared. Both
                // wrapped categories must be non-null or the Id access throws.
                retVal = category.Id.Equals(c.category.Id);
                GC.KeepAlive(this);
                return retVal;
            }
        }

        /// <summary>
        /// Returns hash code.
        /// </summary>
        /// <returns>hash code.</returns>
        public override int GetHashCode()
        {
            int retVal;
            // The hash is taken from the Category object itself through the category getter, not
            // from its Id.
            retVal = category.GetHashCode();
            GC.KeepAlive(this);
            return retVal;
        }

        /// <summary>initialize design disciplines.</summary>
        static void initDisciplines()
        {
            // The three steps run in model, logical, control order on every call, and each lookup
            // that reaches initDisciplines goes through all three.
            initModelCategories();
            initLogicalCategories();
            initControlCategories();
        }

        /// <summary>
        /// check whether discipline is BelviLix defined.
        /// </summary>
        /// <param name="vd">view discipline.</param>
        /// <returns>true if vd is BelviLix defined discipline. False otherwise.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        private static bool isDisciplineValid(ViewDiscipline vd)
        {
            // Only the five single disciplines listed pass. Any other ViewDiscipline value, such
            // as Coordination, returns false, and that makes tryBelongsToDiscipline return false
            // without setting belongs.
            switch (vd)
            {
                case ViewDiscipline.Architectural:
                case ViewDiscipline.Structural:
                case ViewDiscipline.Mechanical:
                case ViewDiscipline.Electrical:
                case ViewDiscipline.Plumbing:
                    // The accepted cases fall through to this break and then reach the true return
                    // below.
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Returns discipline mask by category.
        /// </summary>
        /// <param name="cat">category to query.</param>
        /// <returns>disciplines mask of the category.</returns>
        private static int disciplineByCategory(BuiltInCategory cat)
        {
            // Same model, logical, control priority as the other lookups. It does not run
            // initDisciplines itself, so its caller belongsToDiscipline runs that first. A
            // category absent from all three tables throws InvalidOperationException with the enum
            // name in its message.
            if (sm_modelCategories.ContainsKey(cat))
                return sm_modelCategories[cat];
            else if (sm_logicalCategories.ContainsKey(cat))
                return sm_logicalCategories[cat];
            else if (sm_controlCategories.ContainsKey(cat))
                return sm_controlCategories[cat];
            else
                throw new InvalidOperationException("Category not found: " + cat);
        }
    }
}
