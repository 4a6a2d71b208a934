using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Interfaces;

namespace Welvidor.BelviLix;

public partial class CRevProductSearch
{
    /// <summary>
    /// The source project's products of the part class whose property values fall in every
    /// filter's range, each as a product family of its own (of the active product's category
    /// when that is of the part class).
    /// </summary>
    public unsafe List<IRevProductFamily> find(CQpd.partClassId partClassId)
    {
        List<IRevProductFamily> found = new List<IRevProductFamily>();
        CMrvProject* project = m_productSource.mrv;
        CRevProductClassification active = m_productSource.activeProduct?.classification;
        BuiltInCategory category = active != null && active.partClassId == partClassId ? active.category : BuiltInCategory.INVALID;
        foreach (string[] item in mrvModule.prj_products(project, (int)partClassId))
        {
            string familyId = item[0], productId = item[1], familyName = item[2];
            bool passes = true;
            foreach (Tuple<int, int, double, double> filter in m_filters)
            {
                double value = mrvModule.prj_product_value(project, productId, filter.Item1, filter.Item2);
                if (double.IsNaN(value) || value < filter.Item3 || value > filter.Item4)
                {
                    passes = false;
                    break;
                }
            }
            if (!passes)
                continue;
            CRevProduct product = CRevProduct.create(partClassId, category);
            if (product.fetchMrvData(project, partClassId, familyId, productId, familyName))
                found.Add(CRevProductFamily.create(product));
        }
        return found;
    }
}
