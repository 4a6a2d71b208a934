/*
 * Builds product objects from the engine's part class and adds identity properties to product
 * property groups. create picks a concrete product class for known part classes and otherwise
 * defers to the category overload; in both cases it records the part class and category on the
 * result. The init methods create the group when the caller passes null and hand it back through
 * the ref parameter. They then append string parameter properties bound to shared parameter ids,
 * with localized labels.
 */
using Autodesk.Revit.DB;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public partial class CRevProduct
    {
        /// <summary>
        /// Picks the product class by the engine's part class (the classes that set that part class
        /// in their constructor); other part classes get the category's product class.
        /// </summary>
        public static CRevProduct create(CQpd.partClassId pcId, BuiltInCategory cat)
        {
            CRevProduct product = null;
            // Several ids share a product class: the three radiator ids all give CRevRadiator, and
            // the three pipe device ids all give CRevPipeDevice.
            switch (pcId)
            {
            case CQpd.partClassId.PID_RADIATOR:
            case CQpd.partClassId.PID_WATER_RADIATOR:
            case CQpd.partClassId.PART_CLASS_RADIATOR_WATER:
                product = new CRevRadiator();
                break;
            case CQpd.partClassId.PID_SHUNT_UNIT:
                product = new CRevShuntUnit();
                break;
            case CQpd.partClassId.PCI_HSWSTAT:
                product = new CRevSubstation();
                break;
            case CQpd.partClassId.PCI_MIXING_VALVE:
                product = new CRevMixingValve();
                break;
            case CQpd.partClassId.PCI_PIPE_DEVICE:
            case CQpd.partClassId.PCI_FLOOR_HEATING_DEVICE:
            case CQpd.partClassId.PCI_HEATING_WALL_OR_CEILING:
                product = new CRevPipeDevice();
                break;
            case CQpd.partClassId.DuctFan:
                product = new CRevDuctFan();
                break;
            case CQpd.partClassId.PC_OUTDOORWELL:
                product = new CRevOutdoorWell();
                break;
            default:
                // The fallback product is also given pcId below, not a part class derived from the
                // category.
                product = create(cat);
                break;
            }
            // These are set after construction, so they replace whatever the product's constructor
            // or the category overload assigned.
            product.classification.partClassId = pcId;
            product.classification.category = cat;
            return product;
        }

        /// <summary>
        /// Adds the installation code (and its description) of the code class to the group.
        /// </summary>
        protected void initInstallationCodeProperty(CRevDocument rdoc, ref CRevProductPropertyGroup group, CQpd.partClassId codeClassId, CMrvVariableData.groupFlag codeGroup)
        {
            // A new group is made only when none is passed, and the caller gets it through the
            // ref; a passed group keeps its entries and gets these appended.
            if (group == null)
                group = new CRevProductPropertyGroup(CRevProductPropertyGroupType.Identity);
            group.add(new CRevProductStringParameterProperty(CRevString.localStr(62779, "Installation code"), CSharedParamId.InstallationCode));
            group.add(new CRevProductStringParameterProperty(CRevString.localStr(62740, "Description"), CSharedParamId.InstallationCodeDescription));
        }

        /// <summary>
        /// Adds the object's status code description to the group.
        /// </summary>
        protected void initStatusCodeProperty(CRevDocument rdoc, ref CRevProductPropertyGroup group)
        {
            if (group == null)
                group = new CRevProductPropertyGroup(CRevProductPropertyGroupType.Identity);
            group.add(new CRevProductStringParameterProperty(CRevString.localStr(74182, "Status code description"), CSharedParamId.OBJECT_STATUS_DESCRIPTION));
        }
    }
}
