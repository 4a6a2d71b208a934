using System.Collections;
using BelviLix.Plugins.Features1.UI.Views.Behavior;
using NorroVan.Models;

namespace NorroVan.ViewModels.ViewManager
{
    /// <summary>
    /// Orders view manager rows by their level's elevation, then by name in natural order.
    /// </summary>
    public class FloorPlanComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            var a = x as ViewManagerBaseModel;
            var b = y as ViewManagerBaseModel;
            if (a == null || b == null)
            {
                return 0;
            }
            int result = (a.AssociatedLevel?.Data?.Elevation ?? 0).CompareTo(b.AssociatedLevel?.Data?.Elevation ?? 0);
            return result != 0 ? result : NaturalStringOrderComparer.CompareNatural(a.Name?.Data ?? "", b.Name?.Data ?? "");
        }
    }
}
