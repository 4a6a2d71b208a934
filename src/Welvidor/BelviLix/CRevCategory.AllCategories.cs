using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
    public partial class CRevCategory
    {
        /// <summary>The Revit category's name.</summary>
        public string name
        {
            get { return m_category.Name; }
        }

        /// <summary>
        /// Every model category BelviLix supports that the document has, by category id value.
        /// </summary>
        public static Dictionary<long, CRevCategory> allCategories(Document doc)
        {
            Dictionary<long, CRevCategory> all = new Dictionary<long, CRevCategory>();
            foreach (BuiltInCategory bic in modelCategories())
            {
                if (Category.GetCategory(doc, bic) == null)
                    continue;
                CRevCategory cat = new CRevCategory(bic, doc);
                all[ElemId.GetValue(cat.category.Id)] = cat;
            }
            return all;
        }
    }
}
