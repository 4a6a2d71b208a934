/*
 * Accepts an element only when its category value is in the given list, and accepts every
 * reference and point.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace Welvidor.BelviLix.Features.Common.RoutingTool
{
    /// <summary>
    /// Lets the start-point pick land only on elements of the routed categories.
    /// </summary>
    public class PickPointToolFilter : ISelectionFilter
    {
        private readonly List<BuiltInCategory> allowedCategories;

        public PickPointToolFilter(List<BuiltInCategory> categories)
        {
            allowedCategories = categories;
        }

        public bool AllowElement(Element elem)
        {
            // Elements without a category are refused; the caller's list is held, not copied, so
            // later edits to it apply.
            return elem?.Category != null && allowedCategories.Contains(Welvidor.RevitAPI.Element.ElemId.GetCategoryValue(elem.Category.Id));
        }

        public bool AllowReference(Reference reference, XYZ position)
        {
            return true;
        }
    }
}
