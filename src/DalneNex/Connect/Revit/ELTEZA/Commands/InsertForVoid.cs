using System;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BelviLix.Plugins.Revit.ProvisionForVoid;
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Data;
using Newtonsoft.Json;
using RenriRix;
using RenriRix.Data;
using RenriRix.Handlers;

namespace DalneNex.Connect.Revit.ELTEZA.Commands
{
    /// <summary>
    /// The ELTEZA button: the selection tool picks the products for the selected provisions for
    /// voids, their packages are downloaded and unpacked, and ProductInstaller places them.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class InsertForVoid : IExternalCommand
    {
        private const string Platform = "revit";

        public static ConnectFeatureInfo FeatureInfo { get; } = new ConnectFeatureInfo { Key = "ELTEZA.InsertForVoid", ModuleKey = "ELTEZA" };

        /// <summary>
        /// The document source chosen last in this session, and whether to ask again.
        /// </summary>
        private static DocumentSelection documentSelection = DocumentSelection.Current;

        private static bool showDocumentSelection = true;

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIDocument uiDocument = commandData.Application.ActiveUIDocument;
            // The voids may be in a linked document: with links in the model the user says where.
            if (showDocumentSelection && new FilteredElementCollector(uiDocument.Document).OfClass(typeof(RevitLinkInstance)).Any())
            {
                using DocumentSelectionForm form = new DocumentSelectionForm(MCCApp.AllSettings.AppName, showDocumentSelection);
                if (form.ShowDialog() != DialogResult.OK)
                {
                    return Result.Cancelled;
                }
                documentSelection = form.DocumentSelection;
                showDocumentSelection = form.ShowDialogAgain;
            }
            try
            {
                ProvisionForVoids provisionForVoids = documentSelection == DocumentSelection.Linked ? ProvisionForVoids.FromLinkedSelection(uiDocument) : ProvisionForVoids.FromSelection(uiDocument);
                if (provisionForVoids.Count == 0)
                {
                    message = "Select the provisions for voids to insert products for.";
                    return Result.Cancelled;
                }
                DalneNexConnectionInfo info = new DalneNexConnectionInfo { LandingPageKey = MCCApp.AllSettings.AppName, FeatureKey = FeatureInfo.Key, Platform = Platform };
                ProductDataSet productDataSet = SelectProducts(info, provisionForVoids);
                foreach (ProductData productData in productDataSet.ProductDataList)
                {
                    ProductDataHandler.HandleProductDataStreams(productData, info, null);
                }
                new ProductInstaller(uiDocument, MCCApp.AllSettings.AppName, productDataSet, provisionForVoids).Install(GetType());
                return Result.Succeeded;
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return Result.Cancelled;
            }
            catch (Exception ex)
            {
                ErrorHandler.LogError(ex);
                message = ex.Message;
                return Result.Failed;
            }
        }

        /// <summary>
        /// The selection tool (DalneNex's product API) answers the voids with the products for them
        /// and the product list as custom data.
        /// </summary>
        private static ProductDataSet SelectProducts(DalneNexConnectionInfo info, ProvisionForVoids provisionForVoids)
        {
            using WebClient client = new WebClient { Proxy = ConfigManager.Proxy.ActiveWebProxy };
            client.Headers.Add("Content-Type", "application/json");
            string url = ConfigManager.Endpoint.GetUrl(DalneNexUrl.QpdApi) + "api/connect/selectiontool/" + info.FeatureKey;
            return JsonConvert.DeserializeObject<ProductDataSet>(client.UploadString(url, JsonConvert.SerializeObject(provisionForVoids)));
        }
    }
}
