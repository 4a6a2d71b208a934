/*
 * Group manager for schematic devices: stores its groups under the SchematicDeviceGroups key and,
 * on each refresh, also marks whether the item's element is linked.
 */
using System;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Common.Data.Serialization;

namespace Welvidor.BelviLix
{
    public class CRevDeviceGroupManager : CRevGroupManager
    {
        public CRevDeviceGroupManager(Document doc)
            : base(doc, DataStorageNames.SchematicDeviceGroups)
        {
            // GC.KeepAlive only keeps this instance reachable up to this call.
            GC.KeepAlive(this);
        }

        protected override void getAdditionalElementData(Element elem, ElementGroupItem dev)
        {
            CRevSchematicGroupManagerUtils.getIsLinked(elem, dev);
            GC.KeepAlive(this);
        }
    }
}
