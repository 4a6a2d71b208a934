using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevUtil
    {
        /// <summary>
        /// Makes the category visible in the active view of the document, inside the caller's
        /// transaction; modified tells whether it had to be unhidden. False when there is no
        /// active view or the category is not in the document.
        /// </summary>
        public static bool checkVisibility(Document doc, BuiltInCategory category, ref bool modified)
        {
            modified = false;
            View view = doc?.ActiveView;
            Category cat = doc?.Settings.Categories.get_Item(category);
            if (view == null || cat == null)
                return false;
            if (view.GetCategoryHidden(cat.Id))
            {
                view.SetCategoryHidden(cat.Id, false);
                modified = true;
            }
            return true;
        }
    }
}
