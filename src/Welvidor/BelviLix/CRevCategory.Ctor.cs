using System;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevCategory
    {
        /// <summary>
        /// The document's category of the given id with its discipline mask; throws
        /// InvalidOperationException when the document has no such category.
        /// </summary>
        public CRevCategory(BuiltInCategory bic, Document doc)
        {
            m_category = Category.GetCategory(doc, bic);
            if (m_category == null)
            {
                throw new InvalidOperationException("Category not found: " + bic);
            }
            m_discipline = disciplineMaskByCategory(bic);
        }
    }
}
