using System.Collections.Generic;
using Autodesk.Revit.DB;
using CQpd;

namespace Welvidor.BelviLix
{
    public partial class CRevCategory
    {
        /// <summary>
        /// Returns the Revit categories whose elements may carry the part class, following the
        /// national classification tree: the hundreds give the discipline (1xx duct fittings,
        /// 2xx air terminals/devices/components, 3xx piping, 5xx electrical devices, 6xx tele,
        /// data and building automation, 7xx cable trays and conduits).
        /// </summary>
        public static List<BuiltInCategory> allowedCategoriesByPartClass(partClassId partClass)
        {
            int pc = (int)partClass;
            List<BuiltInCategory> cats = new List<BuiltInCategory>();
            switch (pc)
            {
                case 101: cats.Add(BuiltInCategory.OST_DuctCurves); break;
                case 130: cats.Add(BuiltInCategory.OST_DuctAccessory); cats.Add(BuiltInCategory.OST_MechanicalEquipment); break;
                case 201: case 202: case 207: case 208: cats.Add(BuiltInCategory.OST_DuctTerminal); break;
                case 210: case 401: cats.Add(BuiltInCategory.OST_MechanicalEquipment); break;
                case 203: case 204: case 205: case 206: case 211: cats.Add(BuiltInCategory.OST_DuctAccessory); break;
                case 321: case 361: cats.Add(BuiltInCategory.OST_PipeCurves); break;
                case 301: case 302: case 308: case 317: case 330: case 402: case 421: case 1301:
                    cats.Add(BuiltInCategory.OST_MechanicalEquipment); break;
                case 309: case 351: case 353: cats.Add(BuiltInCategory.OST_PlumbingFixtures); break;
                case 310: cats.Add(BuiltInCategory.OST_Sprinklers); break;
                case 701: cats.Add(BuiltInCategory.OST_CableTray); break;
                case 731: cats.Add(BuiltInCategory.OST_Conduit); break;
                case 504: cats.Add(BuiltInCategory.OST_LightingFixtures); break;
                case 502: case 505: case 506: case 507: cats.Add(BuiltInCategory.OST_ElectricalFixtures); break;
                case 501: case 508: case 509: case 510: cats.Add(BuiltInCategory.OST_ElectricalEquipment); break;
                case 503: cats.Add(BuiltInCategory.OST_LightingDevices); break;
                case 603: cats.Add(BuiltInCategory.OST_DataDevices); break;
                case 607: cats.Add(BuiltInCategory.OST_FireAlarmDevices); break;
                case 608: cats.Add(BuiltInCategory.OST_SecurityDevices); break;
                case 753: case 852: cats.Add(BuiltInCategory.OST_GenericModel); break;
                default:
                    if (pc > 101 && pc < 200) cats.Add(BuiltInCategory.OST_DuctFitting);
                    else if ((pc > 321 && pc < 330) || (pc > 361 && pc < 371)) cats.Add(BuiltInCategory.OST_PipeFitting);
                    else if ((pc >= 300 && pc < 400) || (pc >= 1300 && pc < 1400) || pc == 422) cats.Add(BuiltInCategory.OST_PipeAccessory);
                    else if (pc > 701 && pc < 730) cats.Add(BuiltInCategory.OST_CableTrayFitting);
                    else if (pc > 731 && pc < 750) cats.Add(BuiltInCategory.OST_ConduitFitting);
                    else if (pc >= 600 && pc < 700) cats.Add(BuiltInCategory.OST_CommunicationDevices);
                    break;
            }
            return cats;
        }
    }
}
