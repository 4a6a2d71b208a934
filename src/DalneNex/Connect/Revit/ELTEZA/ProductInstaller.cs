/*
 * Inserts ELTEZA provision products into the open Revit document. Install deserializes products
 * from the data set's custom JSON and writes each embedded family stream to one of four fixed
 * temporary .rfa paths, chosen by the product code. It then registers those families and the
 * parameter names on the products and passes everything to RevitProvisionProductsService. The
 * outcome is reported in a message box. Missing products or a family-handling failure shows an
 * error and throws, while a failed insert only shows an error.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BelviLix.Plugins.Extensions;
using BelviLix.Plugins.Models.Provision;
using BelviLix.Plugins.Revit.ProvisionForVoid;
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Revit.ELTEZA.Commands;
using RenriRix.Data;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using FamilyType = BelviLix.Plugins.Models.Provision.FamilyType;

namespace DalneNex.Connect.Revit.ELTEZA
{
    public class ProductInstaller
    {
        /// <summary>
        /// These initializers read MCCApp.AllSettings, so the settings must be loaded before any
        /// instance is created. All four files share the same manufacturer temp folder.
        /// </summary>
        public string CircularFamilyFile { get; set; } = Path.Combine(GenericUtils.GetSelectionToolTempPath(MCCApp.AllSettings.ManufacturerName), "ELTEZA_Circular.rfa");

        public string RectangularFamilyFile { get; set; } = Path.Combine(GenericUtils.GetSelectionToolTempPath(MCCApp.AllSettings.ManufacturerName), "ELTEZA_Rectangular.rfa");

        public string CircularResFamilyFile { get; set; } = Path.Combine(GenericUtils.GetSelectionToolTempPath(MCCApp.AllSettings.ManufacturerName), "ELTEZA_Circular_Res.rfa");

        public string RectangularResFamilyFile { get; set; } = Path.Combine(GenericUtils.GetSelectionToolTempPath(MCCApp.AllSettings.ManufacturerName), "ELTEZA_Rectangular_Res.rfa");
        public ProductInstaller(UIDocument revitUiDocument, string appName, ProductDataSet productDataSet, ProvisionForVoids provisionForVoids)
        {
            RevitUiDoc = revitUiDocument;
            AppName = appName;
            ProductDataSet = productDataSet;
            ProvisionForVoids = provisionForVoids;
        }

        public ProvisionForVoids ProvisionForVoids { get; set; }
        public UIDocument RevitUiDoc { get; set; }

        public string AppName { get; set; }

        public ProductDataSet ProductDataSet { get; set; }

        /// <summary>
        /// Returns true whenever it does not throw, including when the insert service reports
        /// failure. That outcome reaches the user only through the message box.
        /// </summary>
        public bool Install(Type commandType)
        {
            string messageString;
            string customData = ProductDataSet.CustomData;
            // Checked before deserializing, because there is nothing to parse without custom data.
            if (string.IsNullOrEmpty(customData))
            {
                messageString = "No products for insert operation.";
                MessageBox.Show(messageString, AppName, MessageBoxButton.OK, MessageBoxImage.Error);
                throw new Exception(messageString);
            }

            // Both a null result and an empty collection lead to the same error and exception.
            var products =  JsonConvert.DeserializeObject<ProvisionProducts>(customData);
            if (products == null || !products.Any())
            {
                messageString = "No products for insert operation.";
                MessageBox.Show(messageString, AppName, MessageBoxButton.OK, MessageBoxImage.Error);
                throw new Exception(messageString);
            }

            // Families must be written and registered before the insert service runs, since
            // FamilyInfo tells it which .rfa files to load.
            if (!HandleFamilyFiles(ref products))
            {
                messageString = "Revit family handling failure.";
                MessageBox.Show(messageString, AppName, MessageBoxButton.OK, MessageBoxImage.Error);
                throw new Exception(messageString);
            }
            SetProductsData(ref products);

            List<string> specificKeys = new List<string>();
            // Only the InsertForVoid command passes the voids' unique ids as specific keys. Any
            // other command passes an empty list.
            if (commandType == typeof(InsertForVoid))
            {
                specificKeys.AddRange(ProvisionForVoids.Select(p => p.UniqueId));
            }

            var productsInsertService = new RevitProvisionProductsService(RevitUiDoc, products, specificKeys);
            int processedProductsCount;
            string productDetail;
            // The processed count comes back through an out parameter even on failure, and is used
            // for the message wording.
            var insertResult = productsInsertService.AddProducts(ProvisionForVoids, MCCApp.AllSettings.ElementKey, out processedProductsCount, out productDetail);
            if (insertResult)
            {
                // For example, a count of 1 gives "1 product inserted to project." and a count of
                // 3 gives "3 products inserted to project."
                string productWord = processedProductsCount == 1 ? " product" : " products";
                messageString = processedProductsCount + productWord + " inserted to project.";
                MessageBox.Show(messageString, AppName, MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                string productWord = processedProductsCount == 1 ? "Product" : "Products";
                messageString = productWord + " insert failed.";
                MessageBox.Show(messageString, AppName, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return true;
        }

        /// <summary>
        /// Returns false when no product carries an RFA stream, when a product code matches no
        /// shape, when a write fails, or when any exception occurs.
        /// </summary>
        private bool HandleFamilyFiles(ref ProvisionProducts products)
        {
            List<ProductData> rfaStreamProducts;
            try
            {
                rfaStreamProducts = ProductDataSet.ProductDataList.Where(productData => productData.HasRfaStream).ToList();

                if (!rfaStreamProducts.Any())
                    return false;

                // Clears any file left at the four fixed paths before new streams are written.
                if(!string.IsNullOrEmpty(CircularFamilyFile)) if(File.Exists(CircularFamilyFile)) File.Delete(CircularFamilyFile);

                if(!string.IsNullOrEmpty(CircularResFamilyFile)) if (File.Exists(CircularResFamilyFile)) File.Delete(CircularResFamilyFile);

                if(!string.IsNullOrEmpty(RectangularFamilyFile)) if (File.Exists(RectangularFamilyFile)) File.Delete(RectangularFamilyFile);

                if(!string.IsNullOrEmpty(RectangularResFamilyFile)) if (File.Exists(RectangularResFamilyFile)) File.Delete(RectangularResFamilyFile);

                // Replaces any family list already present on the deserialized products.
                products.FamilyInfo = new List<BelviLix.Plugins.Models.Provision.FamilyInfo>();

                foreach (var productData in rfaStreamProducts)
                {
                    string filename = string.Empty;
                    // The lowercased code is matched by substring. For example, a code containing
                    // "Circ" and "Res" selects CircularRes. A code containing both "circ" and
                    // "rec" falls into a circular branch, because those branches are tested first.
                    // Two products of the same shape each add an entry and write to the same path,
                    // so the later stream overwrites the earlier one.
                    string productFormCode = productData.ProductCode.ToLower();

                    if (productFormCode.Contains("circ") && !productFormCode.Contains("res"))
                    {
                        filename = CircularFamilyFile;
                        products.FamilyInfo.Add(new BelviLix.Plugins.Models.Provision.FamilyInfo()
                        {
                            FilePath = filename,
                            Name = "ELTEZA - Circular",
                            Type = FamilyType.Round,
                        });
                    }

                    else if (productFormCode.Contains("circ") && productFormCode.Contains("res"))
                    {
                        filename = CircularResFamilyFile;
                        products.FamilyInfo.Add(new BelviLix.Plugins.Models.Provision.FamilyInfo()
                        {
                            FilePath = filename,
                            Name = "ELTEZA - CircularRes",
                            Type = FamilyType.RoundRes,
                        });
                    }

                    else if (productFormCode.Contains("rec") && !productFormCode.Contains("res"))
                    {
                        filename = RectangularFamilyFile;
                        products.FamilyInfo.Add(new BelviLix.Plugins.Models.Provision.FamilyInfo()
                        {
                            FilePath = filename,
                            Name = "ELTEZA - Rectangular",
                            Type = FamilyType.Rectangular,
                        });
                    }

                    else if (productFormCode.Contains("rec") && productFormCode.Contains("res"))
                    {
                        filename = RectangularResFamilyFile;
                        products.FamilyInfo.Add(new BelviLix.Plugins.Models.Provision.FamilyInfo()
                        {
                            FilePath = filename,
                            Name = "ELTEZA - RectangularRes",
                            Type = FamilyType.RectangularRes,
                        });
                    }

                    // A code matching no shape fails the whole method, even if earlier products
                    // were already written.
                    if (string.IsNullOrEmpty(filename))
                        return false;
                    
                    // WriteToFile reports success as a bool rather than throwing, so its result is
                    // checked explicitly.
                    var writeResult = productData.RfaStream.WriteToFile(filename);
                    if (!writeResult)
                        return false;
                }
            }
            catch
            {
                // Any exception, whether from a file delete, a null product code or a write,
                // becomes a false result. The caller then shows the family-handling error.
                return false;
            }

            return true;
        }
        /// <summary>
        /// Pairs each product field key with the Revit parameter name from ParameterNames, for
        /// example "VolumeL" with the volume parameter. The insert service receives these names
        /// through the products.
        /// </summary>
        private void SetProductsData(ref ProvisionProducts products)
        {
            products.ParameterNames.Add("ProductCode", ParameterNames.ProductCode);
            products.ParameterNames.Add("ProductDetail", ParameterNames.ProductDetail);
            products.ParameterNames.Add("VolumeL", ParameterNames.Volume);
            products.ParameterNames.Add("LengthM", ParameterNames.Length);
            products.ParameterNames.Add("AreaSqM", ParameterNames.Area);
            products.ParameterNames.Add("Amount", ParameterNames.Amount);
        }
    }
}
