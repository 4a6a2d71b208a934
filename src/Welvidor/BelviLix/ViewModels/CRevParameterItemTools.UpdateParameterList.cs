using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    public partial class CRevParameterItemTools
    {
        /// <summary>
        /// Shows the model parameters that belong to the changed category when it became active and
        /// hides them when it became inactive. With no category (the first fill) every model
        /// parameter is hidden; the export's own columns always stay shown.
        /// </summary>
        public static void updateParameterList(IList<CRevParameterItemVM> pItems, CRevParameterDataProvider pDataProvider, SimpleItemVM category)
        {
            if (category != null)
                checkProviderCategories(pDataProvider, new[] { category });
            foreach (var item in pItems)
            {
                if (item.kind != CRevParameterKind.Unknown || item.parameterInstance == null)
                    continue;
                if (category == null)
                {
                    item.filterStatus = false;
                    continue;
                }
                bool ofCategory = pDataProvider.parametersById(item.paramRef)
                    .Any(p => Welvidor.RevitAPI.Element.ElementExtensions.CategoryOf64(p.Element) == category.Id);
                if (ofCategory)
                    item.filterStatus = category.IsActive;
            }
        }
    }
}
