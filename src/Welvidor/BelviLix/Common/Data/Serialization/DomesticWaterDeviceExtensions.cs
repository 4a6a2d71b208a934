/*
 * Resolves a stored device to its Revit element: by unique id when one is stored, otherwise by the
 * numeric element id.
 */
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Common.Data.Serialization;
public static class DomesticWaterDeviceExtensions
{
    public static Autodesk.Revit.DB.Element FetchElement(this DomesticWaterDevice dwd, Document doc)
    { 
        if(string.IsNullOrEmpty(dwd.ElementUniqueId))
            return doc.GetElement( RevitAPI.Element.ElemId.Create(dwd.ElementWeakId));

        return doc.GetElement(dwd.ElementUniqueId);
    }
}
