/*
 * Builds lists of Revit built-in categories used to select MEP and electrical elements. Each
 * property getter creates a new list on every read, so callers may change the result without
 * affecting later reads or other properties. Some groups are fixed literal lists. The mep groups
 * are gathered from per-discipline category lookups and then filtered. disciplineCategories
 * assembles a list from a discipline bit set plus include flags, and two overloads forward to it
 * with some flags fixed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;

using Autodesk.Revit.DB;

using Welvidor.RevitAPI;

namespace Welvidor.BelviLix
{
   public class CRevCategoryGroupUtils
   {
      /// <summary>
      /// Holds the 6 electricalDataDevices categories first, then the 4 electricalDevices
      /// categories, 10 in all. Appending to the electricalDataDevices result is harmless because
      /// that getter builds a new list each time.
      /// </summary>
      public static List<BuiltInCategory> allElectricalDevices
      {
         get
         {
            List<BuiltInCategory> categories = null;
            categories = electricalDataDevices;
            categories.AddRange(electricalDevices);

            return categories;
         }
      }
      public static List<BuiltInCategory> electricalDataDevices
      {
         get
         {
            List<BuiltInCategory> categories = null;
            categories = new List<BuiltInCategory>();
            categories.Add(BuiltInCategory.OST_TelephoneDevices);
            categories.Add(BuiltInCategory.OST_CommunicationDevices);
            categories.Add(BuiltInCategory.OST_DataDevices);
            categories.Add(BuiltInCategory.OST_FireAlarmDevices);
            categories.Add(BuiltInCategory.OST_SecurityDevices);
            categories.Add(BuiltInCategory.OST_NurseCallDevices);

            return categories;
         }
      }
      public static List<BuiltInCategory> electricalDevices
      {
         get
         {
            List<BuiltInCategory> categories = null;
            categories = new List<BuiltInCategory>();
            categories.Add(BuiltInCategory.OST_LightingFixtures);
            categories.Add(BuiltInCategory.OST_LightingDevices);
            categories.Add(BuiltInCategory.OST_ElectricalFixtures);
            categories.Add(BuiltInCategory.OST_ElectricalEquipment);

            return categories;
         }
      }
      /// <summary>
      /// Holds linear run categories only: pipes, flexible pipes, ducts, flexible ducts, cable
      /// trays and conduits. Fittings and accessories are not included.
      /// </summary>
      public static List<BuiltInCategory> curves
      {
         get
         {
            List<BuiltInCategory> categories = null;
            categories = new List<BuiltInCategory>();
            categories.Add(BuiltInCategory.OST_PipeCurves);
            categories.Add(BuiltInCategory.OST_FlexPipeCurves); 
            categories.Add(BuiltInCategory.OST_DuctCurves);
            categories.Add(BuiltInCategory.OST_FlexDuctCurves);
            categories.Add(BuiltInCategory.OST_CableTray);
            categories.Add(BuiltInCategory.OST_Conduit);

            return categories;
         }
      }

      /// <summary>
      /// Takes the union of model and logical categories for the mechanical, plumbing and
      /// electrical disciplines, then removes six categories.
      /// </summary>
      public static List<BuiltInCategory> mep
      {
         get
         {
            List<BuiltInCategory> categories = null;
            categories = new List<BuiltInCategory>();
            categories.AddRange(CRevCategory.modelCategories(ViewDiscipline.Mechanical));
            categories.AddRange(CRevCategory.modelCategories(ViewDiscipline.Plumbing));
            categories.AddRange(CRevCategory.modelCategories(ViewDiscipline.Electrical));
            categories.AddRange(CRevCategory.logicalCategories(ViewDiscipline.Mechanical));
            categories.AddRange(CRevCategory.logicalCategories(ViewDiscipline.Plumbing));
            categories.AddRange(CRevCategory.logicalCategories(ViewDiscipline.Electrical));

            // Duplicates must be dropped before the removals. List.Remove deletes only the first
            // match, so a category returned by two disciplines would otherwise survive one Remove
            // call.
            categories = new List<BuiltInCategory>(categories.Distinct());
            categories.Remove(BuiltInCategory.OST_Lines);
            categories.Remove(BuiltInCategory.OST_Mass);
            categories.Remove(BuiltInCategory.OST_Parts);
            categories.Remove(BuiltInCategory.OST_RasterImages);
            categories.Remove(BuiltInCategory.OST_Areas);
            categories.Remove(BuiltInCategory.OST_Rooms);
            return categories;
         }
      }

      /// <summary>
      /// Uses the same sources as mep but model categories only. Its longer exclusion list also
      /// drops spaces, generic models and HVAC zones.
      /// </summary>
      public static List<BuiltInCategory> mepParts
      {
         get
         {
            List<BuiltInCategory> categories = null;
            categories = new List<BuiltInCategory>();
            categories.AddRange(CRevCategory.modelCategories(ViewDiscipline.Mechanical));
            categories.AddRange(CRevCategory.modelCategories(ViewDiscipline.Plumbing));
            categories.AddRange(CRevCategory.modelCategories(ViewDiscipline.Electrical));

            categories = new List<BuiltInCategory>(categories.Distinct());
            categories.Remove(BuiltInCategory.OST_MEPSpaces);
            categories.Remove(BuiltInCategory.OST_GenericModel);
            categories.Remove(BuiltInCategory.OST_Lines);
            categories.Remove(BuiltInCategory.OST_Mass);
            categories.Remove(BuiltInCategory.OST_Parts);
            categories.Remove(BuiltInCategory.OST_RasterImages);
            categories.Remove(BuiltInCategory.OST_Areas);
            categories.Remove(BuiltInCategory.OST_Rooms);
            categories.Remove(BuiltInCategory.OST_HVAC_Zones);
            return categories;
         }
      }

      /// <summary>
      /// Builds a category list from a discipline bit set: each set discipline bit adds its own
      /// categories, and the include flags widen each discipline's set. The result is not
      /// deduplicated, so OST_MechanicalEquipment can appear more than once. For example,
      /// ventilation plus plumbing with incDevices true yields it twice, and adding the generic bit
      /// makes it three times. disciplineNone yields an empty list, never null.
      /// </summary>
      public static List<BuiltInCategory> disciplineCategories(mrvDiscipline.disciplineId discipline, bool incInsu,
                                                               bool incDevices,bool incFlex,bool incAccessories,bool incWires)
      {
         List<BuiltInCategory> categories = null;
         categories = new List<BuiltInCategory>();

         if ((discipline != mrvDiscipline.disciplineId.disciplineNone))
         {
            if ((discipline & mrvDiscipline.disciplineId.disciplineVentilation) != 0)
            {
               categories.Add(BuiltInCategory.OST_DuctCurves);
               categories.Add(BuiltInCategory.OST_DuctFitting);
               if (incAccessories == true)
                  categories.Add(BuiltInCategory.OST_DuctAccessory);
               if (incDevices == true)
               {
                  categories.Add(BuiltInCategory.OST_DuctTerminal);
                  categories.Add(BuiltInCategory.OST_MechanicalEquipment);
               }
               if (incInsu == true)
               {
                  categories.Add(BuiltInCategory.OST_DuctInsulations);
                  categories.Add(BuiltInCategory.OST_DuctCurvesInsulation);
               }
               if (incFlex == true)
                  categories.Add(BuiltInCategory.OST_FlexDuctCurves);
            }
            if ((discipline & mrvDiscipline.disciplineId.disciplinePlumbing) != 0)
            {
               categories.Add(BuiltInCategory.OST_PipeCurves);
               categories.Add(BuiltInCategory.OST_PipeFitting);
               if (incAccessories == true)
                  categories.Add(BuiltInCategory.OST_PipeAccessory);
               if (incDevices == true)
               {
                  categories.Add(BuiltInCategory.OST_MechanicalEquipment);
                  categories.Add(BuiltInCategory.OST_PlumbingFixtures);
                  categories.Add(BuiltInCategory.OST_Sprinklers);
               }
               if (incInsu == true)
               {
                  categories.Add(BuiltInCategory.OST_PipeInsulations);
                  categories.Add(BuiltInCategory.OST_PipeCurvesInsulation);
               }
               if (incFlex == true)
                  categories.Add(BuiltInCategory.OST_FlexPipeCurves);
            }
            // Electrical ignores incInsu, incFlex and incAccessories. Cable tray, conduit and
            // their fittings are added whatever the flags are.
            if ((discipline & mrvDiscipline.disciplineId.disciplineElectrical) != 0)
            {
               if (incDevices == true)
               {
                  categories.Add(BuiltInCategory.OST_CommunicationDevices);
                  categories.Add(BuiltInCategory.OST_DataDevices);
                  categories.Add(BuiltInCategory.OST_ElectricalEquipment);
                  categories.Add(BuiltInCategory.OST_ElectricalFixtures);
                  categories.Add(BuiltInCategory.OST_FireAlarmDevices);
                  categories.Add(BuiltInCategory.OST_LightingDevices);
                  categories.Add(BuiltInCategory.OST_LightingFixtures);
                  categories.Add(BuiltInCategory.OST_NurseCallDevices);
                  categories.Add(BuiltInCategory.OST_SecurityDevices);
                  categories.Add(BuiltInCategory.OST_TelephoneDevices);
               }
               if (incWires == true)
                  categories.Add(BuiltInCategory.OST_Wire);

               categories.Add(BuiltInCategory.OST_CableTray);
               categories.Add(BuiltInCategory.OST_CableTrayFitting);
               categories.Add(BuiltInCategory.OST_Conduit);
               categories.Add(BuiltInCategory.OST_ConduitFitting);
            }
            if ((discipline & mrvDiscipline.disciplineId.disciplineStructural) != 0)
            {
               categories.Add(BuiltInCategory.OST_DetailComponents);
            }
            // Generic adds mechanical equipment even when incDevices is false.
            if ((discipline & mrvDiscipline.disciplineId.disciplineGeneric) != 0)
            {
               categories.Add(BuiltInCategory.OST_MechanicalEquipment);
            }
         }
         return categories;
      }
      /// <summary>
      /// Forwards with accessories and wires always included.
      /// </summary>
      public static List<BuiltInCategory> disciplineCategories(mrvDiscipline.disciplineId discipline,bool incInsu,bool incDevices,bool incFlex)
      {
         List<BuiltInCategory> categories=disciplineCategories(discipline,incInsu,incDevices,incFlex,true,true);
         return categories;
      }
      /// <summary>
      /// Covers electrical only, without insulation or flexible runs, and always holds OST_Wire
      /// because the forwarded overload includes wires. With incDevices false the list is Wire,
      /// CableTray, CableTrayFitting, Conduit, ConduitFitting (5 entries). With true, the 10 device
      /// categories come first, giving 15.
      /// </summary>
      public static List<BuiltInCategory> electricalCategories(bool incDevices)
      {
         List<BuiltInCategory> categories= disciplineCategories(mrvDiscipline.disciplineId.disciplineElectrical,false,incDevices,false);
         return categories;
      }
      /// <summary>
      /// Fixed list of 25 categories covering runs, fittings, accessories, fabrication parts and
      /// several electrical, plumbing and mechanical equipment and device categories. Unlike
      /// disciplineCategories, it has no insulation or wire categories.
      /// </summary>
      public static List<BuiltInCategory> mepForPfv
      {
         get
         {
            List<BuiltInCategory> categories = null;
            categories = new List<BuiltInCategory>();
            categories.Add(BuiltInCategory.OST_DuctCurves);
            categories.Add(BuiltInCategory.OST_PipeCurves);
            categories.Add(BuiltInCategory.OST_FlexDuctCurves);
            categories.Add(BuiltInCategory.OST_FlexPipeCurves);
            categories.Add(BuiltInCategory.OST_CableTray);
            categories.Add(BuiltInCategory.OST_Conduit);
            categories.Add(BuiltInCategory.OST_DuctAccessory);
            categories.Add(BuiltInCategory.OST_DuctFitting);
            categories.Add(BuiltInCategory.OST_PipeAccessory);
            categories.Add(BuiltInCategory.OST_PipeFitting);
            categories.Add(BuiltInCategory.OST_CableTrayFitting);
            categories.Add(BuiltInCategory.OST_ConduitFitting);
            categories.Add(BuiltInCategory.OST_FabricationDuctwork);
            categories.Add(BuiltInCategory.OST_FabricationPipework);
            categories.Add(BuiltInCategory.OST_FabricationContainment);
            categories.Add(BuiltInCategory.OST_ElectricalFixtures);
            categories.Add(BuiltInCategory.OST_ElectricalEquipment);
            categories.Add(BuiltInCategory.OST_LightingFixtures);
            categories.Add(BuiltInCategory.OST_TelephoneDevices);
            categories.Add(BuiltInCategory.OST_CommunicationDevices);
            categories.Add(BuiltInCategory.OST_DataDevices);
            categories.Add(BuiltInCategory.OST_FireAlarmDevices);
            categories.Add(BuiltInCategory.OST_SecurityDevices);
            categories.Add(BuiltInCategory.OST_PlumbingFixtures);
            categories.Add(BuiltInCategory.OST_MechanicalEquipment);

            return categories;
         }
      }
   }
}
