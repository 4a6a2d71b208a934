/*
 * Group manager for schematic symbols: it stores its groups under the SchematicSymbolGroups key
 * and also refreshes each item's IsLinked flag from its element.
 */
using System;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Common.Data.Serialization;

namespace Welvidor.BelviLix
{
    public class CRevSymbolGroupManager : CRevGroupManager
    {
        public CRevSymbolGroupManager(Document doc)
            : base(doc, DataStorageNames.SchematicSymbolGroups)
        {
            GC.KeepAlive(this);
        }

        protected override void getAdditionalElementData(Element elem, ElementGroupItem dev)
        {
            CRevSchematicGroupManagerUtils.getIsLinked(elem, dev);
            GC.KeepAlive(this);
        }
    }
}
