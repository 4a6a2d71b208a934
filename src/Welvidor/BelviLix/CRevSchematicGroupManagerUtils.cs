/*
 * Sets an item's IsLinked flag from the link id that CRevSchematicUtils finds for its element.
 */
using Autodesk.Revit.DB;
using Welvidor;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
    public class CRevSchematicGroupManagerUtils
    {
        public static void getIsLinked(Element elem, ElementGroupItem item)
        {
            ObjectId linkId = CRevSchematicUtils.linkIdFromElement(elem);
            // Any non-empty UniqueId on the link id means linked; null or empty means not linked.
            if (!string.IsNullOrEmpty(linkId.UniqueId))
            {
                item.IsLinked = true;
            }
            else
            {
                item.IsLinked = false;
            }
        }
    }
}
