using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using BelviLix.Plugins.Models.Provision;

namespace BelviLix.Plugins.Revit.ProvisionForVoid
{
    /// <summary>
    /// Places each product at its provision for void, from the family file of its form, fills the
    /// product's parameters and marks the new element with the void's unique id (under the
    /// module's element key), replacing an element placed for that void before.
    /// </summary>
    public class RevitProvisionProductsService
    {
        private readonly UIDocument uiDocument;

        private readonly ProvisionProducts products;

        private readonly List<string> specificKeys;

        /// <param name="specificKeys">Unique ids of the voids to insert for; empty: all.</param>
        public RevitProvisionProductsService(UIDocument uiDocument, ProvisionProducts products, List<string> specificKeys)
        {
            this.uiDocument = uiDocument;
            this.products = products;
            this.specificKeys = specificKeys;
        }

        /// <summary>
        /// True when every product for the voids was placed. The count is of the products placed,
        /// the detail lists their product details.
        /// </summary>
        public bool AddProducts(ProvisionForVoids provisionForVoids, string elementKey, out int processedProductsCount, out string productDetail)
        {
            Document document = uiDocument.Document;
            List<ProvisionProduct> toInsert = products.Where(p => provisionForVoids.Any(v => v.UniqueId == p.UniqueId) && (specificKeys.Count == 0 || specificKeys.Contains(p.UniqueId))).ToList();
            List<string> details = new List<string>();
            processedProductsCount = 0;
            using (Transaction transaction = new Transaction(document, "Insert products for voids"))
            {
                transaction.Start();
                foreach (ProvisionProduct product in toInsert)
                {
                    FamilyInfo familyInfo = products.FamilyInfo.FirstOrDefault(f => f.Type == product.FamilyType);
                    FamilySymbol symbol = familyInfo == null ? null : GetSymbol(document, familyInfo);
                    if (symbol == null)
                    {
                        continue;
                    }
                    RemovePreviousInsert(document, elementKey, product.UniqueId);
                    symbol.Activate();
                    FamilyInstance instance = document.Create.NewFamilyInstance(provisionForVoids.First(v => v.UniqueId == product.UniqueId).Location, symbol, StructuralType.NonStructural);
                    foreach (KeyValuePair<string, string> name in products.ParameterNames)
                    {
                        SetParameter(instance, name.Value, typeof(ProvisionProduct).GetProperty(name.Key)?.GetValue(product));
                    }
                    SetParameter(instance, elementKey, product.UniqueId);
                    details.Add(product.ProductDetail);
                    processedProductsCount++;
                }
                transaction.Commit();
            }
            productDetail = string.Join(Environment.NewLine, details.Where(d => !string.IsNullOrEmpty(d)));
            return toInsert.Count > 0 && processedProductsCount == toInsert.Count;
        }

        /// <summary>
        /// Loads the family file; a family already in the project is taken by its name (the file's).
        /// The type is the one named in the family info, else the family's first.
        /// </summary>
        private static FamilySymbol GetSymbol(Document document, FamilyInfo familyInfo)
        {
            if (!document.LoadFamily(familyInfo.FilePath, out Family family))
            {
                string familyName = System.IO.Path.GetFileNameWithoutExtension(familyInfo.FilePath);
                family = new FilteredElementCollector(document).OfClass(typeof(Family)).Cast<Family>().FirstOrDefault(f => f.Name == familyName);
            }
            List<FamilySymbol> symbols = family?.GetFamilySymbolIds().Select(document.GetElement).OfType<FamilySymbol>().ToList() ?? new List<FamilySymbol>();
            return symbols.FirstOrDefault(s => s.Name == familyInfo.Name) ?? symbols.FirstOrDefault();
        }

        private static void RemovePreviousInsert(Document document, string elementKey, string uniqueId)
        {
            if (string.IsNullOrEmpty(elementKey))
            {
                return;
            }
            List<ElementId> previous = new FilteredElementCollector(document).OfClass(typeof(FamilyInstance)).Where(e => e.LookupParameter(elementKey)?.AsString() == uniqueId).Select(e => e.Id).ToList();
            if (previous.Count > 0)
            {
                document.Delete(previous);
            }
        }

        private static void SetParameter(Element element, string parameterName, object value)
        {
            Parameter parameter = string.IsNullOrEmpty(parameterName) ? null : element.LookupParameter(parameterName);
            if (parameter == null || parameter.IsReadOnly || value == null)
            {
                return;
            }
            switch (parameter.StorageType)
            {
                case StorageType.Double:
                    parameter.Set(Convert.ToDouble(value));
                    break;
                case StorageType.Integer:
                    parameter.Set(Convert.ToInt32(value));
                    break;
                default:
                    parameter.Set(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
                    break;
            }
        }
    }
}
