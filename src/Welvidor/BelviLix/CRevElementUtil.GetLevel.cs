using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevElementUtil
    {
        /// <summary>
        /// The building storey of the element. A nested instance whose owner is among the exported
        /// ids (allElemIds) is placed on its owner's storey.
        /// </summary>
        public static Level getLevel(CRevElement elem, ISet<long> allElemIds)
        {
            FamilyInstance fi = elem.ApiElement as FamilyInstance;
            if (fi != null && fi.SuperComponent != null && allElemIds != null && allElemIds.Contains(fi.SuperComponent.Id.Value))
                return getLevel(new CRevElement(fi.SuperComponent), allElemIds);
            return elem.buildingStoreyLevel;
        }
    }
}
