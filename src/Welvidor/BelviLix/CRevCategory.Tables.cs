/*
 * Maps part classes and Revit categories to the disciplines they belong to. It uses
 * view-discipline bit masks, shared by static lookup tables. The part-class table is built once,
 * when the type is first initialised. The model, logical and control tables are filled lazily, so
 * each fill runs only while its table is empty. The public lookup hands out copies, and the
 * discipline queries elsewhere in the class test these masks with a bitwise AND.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using CQpd;

namespace Welvidor.BelviLix
{
    public partial class CRevCategory
    {
        /// <summary>
        /// These masks work only while each ViewDiscipline value is its own bit: a category stored
        /// as M | P, such as OST_PipeCurves, then matches a Mechanical or a Plumbing query but not
        /// an Electrical one.
        /// </summary>
        const int M = (int)ViewDiscipline.Mechanical;
        const int P = (int)ViewDiscipline.Plumbing;
        const int E = (int)ViewDiscipline.Electrical;
        const int A = (int)ViewDiscipline.Architectural;
        const int S = (int)ViewDiscipline.Structural;
        /// <summary>
        /// The union of the five disciplines; a category stored with it matches a query for any one
        /// of them or any mix of them.
        /// </summary>
        const int ALL = M | P | E | A | S;

        /// <summary>
        /// Revit categories of each part class, as the classification tree groups them
        /// (ducts, duct fittings, air terminals, devices, components, insulation, pipes, …).
        /// </summary>
        static readonly Dictionary<int, BuiltInCategory[]> sm_partClassCategories = buildPartClassCategories();

        /// <summary>
        /// Each add call gives one array instance to every class id it lists, so those ids share
        /// it. A class id named in two calls keeps the later call's array.
        /// </summary>
        static Dictionary<int, BuiltInCategory[]> buildPartClassCategories()
        {
            var table = new Dictionary<int, BuiltInCategory[]>();
            void add(BuiltInCategory[] cats, params int[] partClasses)
            {
                foreach (int pc in partClasses)
                    table[pc] = cats;
            }
            add([BuiltInCategory.OST_DuctCurves, BuiltInCategory.OST_FlexDuctCurves], 101);
            add([BuiltInCategory.OST_DuctFitting], 102, 103, 104, 105, 106, 107, 108, 110, 111, 112, 130);
            add([BuiltInCategory.OST_DuctTerminal], 201, 202, 207, 208);
            add([BuiltInCategory.OST_DuctAccessory], 203, 204, 205, 206, 211);
            add([BuiltInCategory.OST_MechanicalEquipment], 210, 401, 402, 301, 302, 317, 330, 308, 1301, 353, 421);
            // Insulation sits under negative class ids; they are plain dictionary keys and are
            // found only when the caller passes the same signed value.
            add([BuiltInCategory.OST_DuctInsulations], -2);
            add([BuiltInCategory.OST_PipeCurves, BuiltInCategory.OST_FlexPipeCurves], 321, 361);
            add([BuiltInCategory.OST_PipeFitting], 322, 323, 324, 325, 326, 327, 328, 329, 362, 363, 364, 365, 366, 367, 368, 370);
            add([BuiltInCategory.OST_PlumbingFixtures], 309, 351);
            add([BuiltInCategory.OST_Sprinklers], 310);
            add([BuiltInCategory.OST_PipeAccessory], 303, 1302, 304, 305, 306, 320, 1303, 307, 318, 352, 422, 1300, 319);
            add([BuiltInCategory.OST_PipeInsulations], -3, -4);
            add([BuiltInCategory.OST_CableTray], 701);
            add([BuiltInCategory.OST_CableTrayFitting], 702, 703, 704, 705, 706, 707);
            add([BuiltInCategory.OST_Conduit], 731);
            add([BuiltInCategory.OST_ConduitFitting], 732, 733, 734, 735, 736);
            add([BuiltInCategory.OST_ElectricalEquipment], 508, 506, 601, 602, 650);
            add([BuiltInCategory.OST_ElectricalFixtures], 501, 502, 505, 507, 509, 510, 651, 652, 653, 654);
            add([BuiltInCategory.OST_LightingDevices], 503);
            add([BuiltInCategory.OST_LightingFixtures], 504);
            add([BuiltInCategory.OST_DataDevices], 603, 604);
            add([BuiltInCategory.OST_CommunicationDevices], 605, 606, 609);
            add([BuiltInCategory.OST_FireAlarmDevices], 607);
            add([BuiltInCategory.OST_SecurityDevices], 608);
            add([BuiltInCategory.OST_GenericModel], 753, 852);
            return table;
        }

        /// <summary>Revit categories an element of the part class may have; empty for an unknown class.</summary>
        public static List<BuiltInCategory> allowedCategoriesByPartClass(partClassId partClass)
        {
            // Copies the shared array into a new list, so a caller that edits its result changes
            // neither the table nor the other class ids that share the array.
            return sm_partClassCategories.TryGetValue((int)partClass, out BuiltInCategory[] cats)
                ? new List<BuiltInCategory>(cats)
                : new List<BuiltInCategory>();
        }

        /// <summary>
        /// Assigns rather than OR-ing, so a category passed to two fills ends with only the second
        /// mask.
        /// </summary>
        static void fill(Dictionary<BuiltInCategory, int> table, int mask, params BuiltInCategory[] cats)
        {
            foreach (BuiltInCategory c in cats)
                table[c] = mask;
        }

        /// <summary>Model categories and the disciplines (bit mask) they are designed in.</summary>
        static void initModelCategories()
        {
            // Fills only while the table is empty, so repeated calls leave it unchanged; any entry
            // already present, from whatever source, makes the whole fill skip.
            if (sm_modelCategories.Count > 0)
                return;
            fill(sm_modelCategories, M, BuiltInCategory.OST_DuctCurves, BuiltInCategory.OST_FlexDuctCurves,
                BuiltInCategory.OST_DuctFitting, BuiltInCategory.OST_DuctAccessory, BuiltInCategory.OST_DuctTerminal,
                BuiltInCategory.OST_DuctInsulations, BuiltInCategory.OST_DuctLinings, BuiltInCategory.OST_PlaceHolderDucts);
            fill(sm_modelCategories, M | P, BuiltInCategory.OST_MechanicalEquipment, BuiltInCategory.OST_PipeCurves,
                BuiltInCategory.OST_FlexPipeCurves, BuiltInCategory.OST_PipeFitting, BuiltInCategory.OST_PipeAccessory,
                BuiltInCategory.OST_PipeInsulations, BuiltInCategory.OST_PlaceHolderPipes);
            fill(sm_modelCategories, P, BuiltInCategory.OST_PlumbingFixtures, BuiltInCategory.OST_Sprinklers);
            fill(sm_modelCategories, E, BuiltInCategory.OST_CableTray, BuiltInCategory.OST_CableTrayFitting,
                BuiltInCategory.OST_Conduit, BuiltInCategory.OST_ConduitFitting, BuiltInCategory.OST_ElectricalEquipment,
                BuiltInCategory.OST_ElectricalFixtures, BuiltInCategory.OST_LightingFixtures, BuiltInCategory.OST_LightingDevices,
                BuiltInCategory.OST_FireAlarmDevices, BuiltInCategory.OST_DataDevices, BuiltInCategory.OST_CommunicationDevices,
                BuiltInCategory.OST_SecurityDevices, BuiltInCategory.OST_NurseCallDevices, BuiltInCategory.OST_TelephoneDevices,
                BuiltInCategory.OST_Wire);
            // Spaces carry the three MEP bits only, so Architectural or Structural queries never
            // return them.
            fill(sm_modelCategories, M | P | E, BuiltInCategory.OST_MEPSpaces);
            // These shared categories carry every bit and so appear in the list of any supported
            // discipline.
            fill(sm_modelCategories, ALL, BuiltInCategory.OST_GenericModel, BuiltInCategory.OST_Lines, BuiltInCategory.OST_Mass,
                BuiltInCategory.OST_Parts, BuiltInCategory.OST_RasterImages, BuiltInCategory.OST_DetailComponents);
            fill(sm_modelCategories, A | S, BuiltInCategory.OST_Walls, BuiltInCategory.OST_Floors);
            fill(sm_modelCategories, A, BuiltInCategory.OST_Ceilings, BuiltInCategory.OST_Roofs, BuiltInCategory.OST_Doors,
                BuiltInCategory.OST_Windows, BuiltInCategory.OST_Stairs, BuiltInCategory.OST_StairsRailing,
                BuiltInCategory.OST_Furniture, BuiltInCategory.OST_Casework, BuiltInCategory.OST_CurtainWallPanels,
                BuiltInCategory.OST_SpecialityEquipment);
            fill(sm_modelCategories, S, BuiltInCategory.OST_StructuralColumns, BuiltInCategory.OST_StructuralFraming,
                BuiltInCategory.OST_StructuralFoundation);
        }

        /// <summary>Logical categories (systems, circuits, zones, rooms) and their disciplines.</summary>
        static void initLogicalCategories()
        {
            // Same empty-table guard as the model categories; rooms and areas below carry all five
            // bits.
            if (sm_logicalCategories.Count > 0)
                return;
            fill(sm_logicalCategories, M, BuiltInCategory.OST_DuctSystem, BuiltInCategory.OST_HVAC_Zones);
            fill(sm_logicalCategories, M | P, BuiltInCategory.OST_PipingSystem);
            fill(sm_logicalCategories, E, BuiltInCategory.OST_ElectricalCircuit, BuiltInCategory.OST_SwitchSystem);
            fill(sm_logicalCategories, ALL, BuiltInCategory.OST_Rooms, BuiltInCategory.OST_Areas);
        }

        /// <summary>Control objects (levels, grids, reference planes) shared by every discipline.</summary>
        static void initControlCategories()
        {
            // Same guard. Levels, grids and reference lines carry all five bits, so no discipline
            // mask filters them out.
            if (sm_controlCategories.Count > 0)
                return;
            fill(sm_controlCategories, ALL, BuiltInCategory.OST_Levels, BuiltInCategory.OST_Grids, BuiltInCategory.OST_CLines);
        }
    }
}
