using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Common.Data.Serialization;

namespace Welvidor.BelviLix
{
    public partial class CRevDocumentSynchManager
    {
        /// <summary>
        /// Adds to the element's synch data each remote parameter of the linked element that the
        /// parameter map pairs with a local one (for the linked element's part class, or for every
        /// class when the item names none); a group's device count rides along. True when any
        /// parameter was mapped.
        /// </summary>
        private bool fetchParameterMapData(CRevSynchElement synchElement, CRevSynchElement linkedElement, int groupDeviceCount)
        {
            if (parameterMap == null)
                return false;
            Element linked = linkedElement.element;
            long partClass;
            using (CRevElement revLinked = new CRevElement(linked))
                partClass = revLinked.PartTypeQpd;
            Element linkedType = linked.Document.GetElement(linked.GetTypeId());
            bool mapped = false;
            foreach (ParameterMapItem item in parameterMap.Items)
            {
                if (item.Local == null || item.Remote == null)
                    continue;
                if (item.PartClasses.Count > 0 && !item.PartClasses.Contains(partClass))
                    continue;
                Element owner = item.Remote.IsInstance ? linked : linkedType;
                if (owner == null)
                    continue;
                foreach (Parameter p in owner.Parameters)
                {
                    if (CRevParameterDataProvider.paramId(p) != item.Remote.IdentifierString)
                        continue;
                    ParameterSynchData data = new ParameterSynchData(item.Local, p);
                    if (groupDeviceCount > 0)
                    {
                        data.HasGroupDeviceCount = true;
                        data.GroupDeviceCount = groupDeviceCount;
                    }
                    synchElement.synchDataList.Add(data);
                    mapped = true;
                    break;
                }
            }
            return mapped;
        }
    }
}
