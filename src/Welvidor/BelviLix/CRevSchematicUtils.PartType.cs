using Autodesk.Revit.DB;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public partial class CRevSchematicUtils
    {
        /// <summary>
        /// The part class of a schematic link end: for a schematic symbol the part class stored
        /// on it when it was linked, for a model element its product's part class; 0 when unknown.
        /// </summary>
        public static int partType(Autodesk.Revit.DB.Element elem)
        {
            if (elem == null || !elem.IsValidObject)
                return 0;

            if (isSchemaObject(elem))
            {
                int schemaPartType = 0;
                if (CElementParameters.tryGetValue(elem, CRevSharedParam.BELVILIX_SCHEMA_PART_TYPE, ref schemaPartType))
                    return schemaPartType;
                return 0;
            }

            return new CRevElement(elem).PartTypeQpd;
        }
    }
}
