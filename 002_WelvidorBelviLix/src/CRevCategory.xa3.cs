using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using CQpd;

namespace Welvidor.BelviLix
{
    public partial class CRevCategory
    {
        /// <summary>
        /// The Revit categories a part class may be modelled in: those whose family category is
        /// the one the part class is made in. A part class without a family category gives an
        /// empty list.
        /// </summary>
        public static List<BuiltInCategory> allowedCategoriesByPartClass(partClassId partClass)
        {
            List<BuiltInCategory> categories = new List<BuiltInCategory>();
            rfaCategoryId rfaCategory = rfaCategoryId.fromPartClass(partClass);
            if (rfaCategory == 0)
                return categories;

            foreach (BuiltInCategory category in Enum.GetValues(typeof(BuiltInCategory)))
            {
                if (CRevUtil.getRfaCategoryId(category) == rfaCategory && !categories.Contains(category))
                    categories.Add(category);
            }
            return categories;
        }
    }
}
