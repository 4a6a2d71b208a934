/*
 * Fetches ETIM classification data for a product from a REST service and writes the group and
 * class codes and descriptions into the type parameters of the product's family.
 * CreateEtimProjectProduct finds the family in the current document. UpdateDataAsync builds the
 * request URL and awaits the reply, then passes the first result to HandleETIMDataResponse, which
 * calls UpdateEtimClassificationParameters inside a Revit transaction. Each outcome is reported
 * through the message handler by SetResultMessage. The public IsCancelled flag is checked again
 * before any work is done and before the commit, so setting it stops updates that have not yet
 * been made.
 */
using Welvidor.BelviLix.Common.Utility.Services;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Welvidor.BelviLix.Interop.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Welvidor.BelviLix.Common.Data.Etim
{
    public class EtimDataManager
    {
        /// <summary>
        /// Template with "{qpdId}" and "{productClass}" placeholders that UpdateDataAsync replaces
        /// with the request's encoded id and class name.
        /// </summary>
        private readonly string urlResource = "/products/qpdid/{" + EtimDataReq.QPDID + "}/productclass/{" + EtimDataReq.PCLASS + "}";
        /// <summary>
        /// Passed unchanged to ExecuteRequestAsync as the request timeout.
        /// </summary>
        private readonly int timeout = 120000;
        private Autodesk.Revit.UI.UIDocument uiDocument = null;
        private IMessageHandler resultHandler = null;
        private string apiURL = null;

        public EtimDataManager(Autodesk.Revit.UI.UIDocument uiDoc, IMessageHandler results, string serverUrl)
        {
            this.uiDocument = uiDoc;
            this.IsCancelled = false;
            this.resultHandler = results;
            this.apiURL = serverUrl;
        }

        public bool IsCancelled { get; set; }

        /// <summary>
        /// Returns null when rfaName is empty, when no family with that name is in the document, or
        /// when the family has no symbols. Only a family with at least one symbol yields a product,
        /// since the update later writes to every symbol.
        /// </summary>
        public EtimProduct CreateEtimProjectProduct(string productId, string familyQpdId, string rfaName, short sizingMode, int partClass)
        {
            using (new MTraceFunc(MethodInfo.GetCurrentMethod()))
            {
                EtimProduct etimProduct = null;
                if (!string.IsNullOrEmpty(rfaName))
                {
                    Autodesk.Revit.DB.Family family = ElementIter.Family(uiDocument.Document, rfaName);
                    if (family != null)
                    {
                        List<Autodesk.Revit.DB.FamilySymbol> symbols = family.Symbols();
                        if (symbols.Count > 0)
                        {
                            MTrace.WriteLine(MTrace.Note, "checkInitialStatus: The product was found from the project: " + rfaName);
                            etimProduct = new EtimProduct(family, productId, familyQpdId, rfaName, sizingMode, partClass);
                        }
                        else
                        {
                            MTrace.WriteLine(MTrace.Note, "checkInitialStatus: Symbol not found from the project: " + rfaName);
                        }
                    }
                    else
                    {
                        MTrace.WriteLine(MTrace.Note, "checkInitialStatus: Family not found from the project: " + rfaName);
                    }
                }
                return etimProduct;
            }
        }

        /// <summary>
        /// Declared async void, so callers cannot await it. They learn that it has finished through
        /// waitFinishHandle, which HandleETIMDataResponse or one of the catch blocks sets.
        /// </summary>
        public async void UpdateDataAsync(EtimProduct product, EventWaitHandle waitFinishHandle)
        {
            using (new MTraceFunc(MethodInfo.GetCurrentMethod()))
            {
                MTrace.WriteLine(MTrace.Note, $"UpdateDataAsync: Product ({product.ProductId}, {product.QpdFamilyId}, {product.PartClass}), URL {this.apiURL}");

                try
                {
                    EtimDataReq req = new EtimDataReq(product.ProductId, product.QpdFamilyId, product.PartClass);
                    
                    // Example: product id "ABC", no family id and part class 5 give
                    // "/products/qpdid/QUJD/productclass/C;5".
                    string url = urlResource.Replace("{" + EtimDataReq.QPDID + "}", req.EncodedProductQpdId).Replace("{" + EtimDataReq.PCLASS + "}", req.ProductClassName);

                    var result = await AsyncHttpRestClient<EtimDataRes>.ExecuteRequestAsync(apiURL, url, timeout);

                    // Exceptions thrown while the reply is being applied, including those from the
                    // Revit transaction, are also caught by the handlers below.
                    bool ret = HandleETIMDataResponse(product, result, waitFinishHandle);

                    return;
                }
                catch (HttpRespException e)
                {
                    SetResultMessage(product?.ApiElement, EtimUpdateStatus.DataFetchFailed);
                    waitFinishHandle?.Set();
                    MTrace.WriteLine(MTrace.Error, "UpdateDataAsync: HttpRespException " + e.Message);
                    return;
                }
                catch (TaskCanceledException)
                {
                    SetResultMessage(product?.ApiElement, EtimUpdateStatus.Timeout);
                    waitFinishHandle?.Set();
                    MTrace.WriteLine(MTrace.Error, "UpdateDataAsync: Task was cancelled (timeout)");
                    return;
                }
                catch (System.Exception e)
                {
                    SetResultMessage(product?.ApiElement, EtimUpdateStatus.DataFetchFailed);
                    waitFinishHandle?.Set();
                    MTrace.WriteLine(MTrace.Error, "UpdateDataAsync: Exception " + e.Message);
                    return;
                }
            }
        }

        /// <summary>
        /// Only the first element of the reply list is used. An empty or null list is reported as
        /// NoEtimData. When the operation has been cancelled nothing is reported and the handle is
        /// left alone.
        /// </summary>
        private bool HandleETIMDataResponse(EtimProduct product, List<EtimDataRes> content, EventWaitHandle waitFinishHandle)
        {
            using (new MTraceFunc(MethodInfo.GetCurrentMethod()))
            {
                bool ret = false;
                if (!this.IsCancelled)
                {
                    if (content != null && content.Count > 0)
                    {
                        MTrace.WriteLine(MTrace.Note, "handleETIMDataResponse, response content found");
                        EtimDataRes result = content[0];

                        UpdateEtimClassificationParameters(product?.ApiElement, result);
                        ret = true;
                    }
                    else
                    {
                        MTrace.WriteLine(MTrace.Note, "handleETIMDataResponse error: No data.");
                        SetResultMessage(product?.ApiElement, EtimUpdateStatus.NoEtimData);
                    }
                    waitFinishHandle?.Set();
                }
                else
                {
                    MTrace.WriteLine(MTrace.Note, "handleETIMDataResponse: All operations has been cancelled. No actions.");
                }
                return ret;
            }
        }

        /// <summary>
        /// Returns true only when the transaction commits. Every symbol gets a status, and the
        /// statuses are reported together at the end, so a cancellation or a failed commit can
        /// still rewrite them before the user sees them.
        /// </summary>
        private bool UpdateEtimClassificationParameters(Autodesk.Revit.DB.Family family, EtimDataRes etimData)
        {
            using (new MTraceFunc(MethodInfo.GetCurrentMethod()))
            {
                bool result = false;
                Dictionary<Autodesk.Revit.DB.Element, EtimUpdateStatus> resultDict = new Dictionary<Autodesk.Revit.DB.Element, EtimUpdateStatus>();
                // Nothing happens, not even reporting, when the operation is cancelled, the family
                // has been deleted or made invalid, or no data was received.
                if (!IsCancelled && family?.IsValidObject == true && etimData != null)
                {
                    using (Autodesk.Revit.DB.Transaction travAbort = new Autodesk.Revit.DB.Transaction(family.Document, "Update ETIM classification"))
                    {
                        travAbort.Start();

                        // Because ETIM-7.0 data fetching is based on QPD-id only, this action applies to all family types 
                        List<Autodesk.Revit.DB.FamilySymbol> symbols = family.Symbols();
                        foreach (Autodesk.Revit.DB.FamilySymbol symbol in symbols)
                        {
                            // Checked before writing because in a shared model an element may be
                            // owned by another user. Such symbols are reported as NoPermission.
                            if (uiDocument.Document.PermissionToEditElement(symbol.Id))
                            {
                                // The four setValue results are OR-ed together, so one successful
                                // write is enough to count the type as updated.
                                bool typeUpdateStatus = false;
                                typeUpdateStatus |= symbol.setValue(RevitCommonUtils.CSharedParamId.PID_EtimGroupCode, etimData.GroupCode);
                                typeUpdateStatus |= symbol.setValue(RevitCommonUtils.CSharedParamId.PID_EtimGroupDescription, etimData.GroupDescription);
                                typeUpdateStatus |= symbol.setValue(RevitCommonUtils.CSharedParamId.PID_EtimClassCode, etimData.ClassCode);
                                typeUpdateStatus |= symbol.setValue(RevitCommonUtils.CSharedParamId.PID_EtimClassDescription, etimData.ClassDescription);
                                string debugText = etimData.GroupCode + "-" + etimData.GroupDescription + "-" + etimData.ClassCode + "-" + etimData.ClassDescription;
                                MTrace.WriteLine(MTrace.Note, $"UpdateEtimClassificationParameters update status for {family.Name}: {typeUpdateStatus}, values: {debugText}");

                                // An empty reply takes precedence: if all four values are empty
                                // the symbol is reported as NoEtimData, even when the writes
                                // succeeded.
                                if (string.IsNullOrEmpty(etimData.GroupCode) && string.IsNullOrEmpty(etimData.GroupDescription) 
                                        && string.IsNullOrEmpty(etimData.ClassCode) && string.IsNullOrEmpty(etimData.ClassDescription))
                                {
                                    MTrace.WriteLine(MTrace.Note, "UpdateEtimClassificationParameters " + family.Name + ": No Etim Data");
                                    resultDict.Add(symbol, EtimUpdateStatus.NoEtimData);
                                }
                                else if (typeUpdateStatus)
                                {
                                    MTrace.WriteLine(MTrace.Note, "UpdateEtimClassificationParameters " + family.Name + ": Successfully updated");
                                    resultDict.Add(symbol, EtimUpdateStatus.Success);
                                }
                                else
                                {
                                    MTrace.WriteLine(MTrace.Note, "UpdateEtimClassificationParameters " + family.Name + ": Failed");
                                    resultDict.Add(symbol, EtimUpdateStatus.Failed);
                                }
                            }
                            else
                            {
                                resultDict.Add(symbol, EtimUpdateStatus.NoPermission);
                            }
                        }

                        Autodesk.Revit.DB.TransactionStatus transResult = Autodesk.Revit.DB.TransactionStatus.Uninitialized;
                        // Leaving the using block without a commit makes Revit roll the
                        // transaction back, so no values are kept. The statuses are cleared so
                        // that nothing is reported.
                        if (IsCancelled)
                        {
                            resultDict.Clear();
                            MTrace.WriteLine(MTrace.Note, "UpdateEtimClassificationParameters " + family.Name + ": Commit cancelled");
                        }
                        else
                        {
                            transResult = travAbort.Commit();
                            result = transResult == Autodesk.Revit.DB.TransactionStatus.Committed;
                            // If the commit fails after symbols were marked Success, those
                            // statuses would be wrong. They are replaced by one Failed entry for
                            // the whole family.
                            if (!result && resultDict.ContainsValue(EtimUpdateStatus.Success))
                            {
                                resultDict.Clear();
                                resultDict.Add(family, EtimUpdateStatus.Failed);
                            }
                        }

                        SetResultMessage(resultDict);
                    }
                }
                MTrace.WriteLine(MTrace.Note, $"UpdateClassificationParameters: Family {family.Name}, result {result}");
                return result;
            }
        }

        /// <summary>
        /// Success has no case of its own and uses the default id, message and type set above. No
        /// message is sent when resultHandler is null.
        /// </summary>
        private void SetResultMessage(Autodesk.Revit.DB.Element elem, EtimUpdateStatus status)
        {
            int id = 73702;
            string message = "ETIM classification parameters updated successfully";
            COperationResult.ResultType type = COperationResult.ResultType.SUCCESS;

            switch (status)
            {
                case EtimUpdateStatus.Failed:
                    id = 73704;
                    message = "ETIM-7.0 classification parameter update failed";
                    type = COperationResult.ResultType.ERROR;
                    break;
                case EtimUpdateStatus.NoEtimData:
                    id = 73706;
                    message = "No ETIM-7.0 classification data";
                    type = COperationResult.ResultType.WARNING;
                    break;
                case EtimUpdateStatus.Timeout:
                    id = 73708;
                    message = "ETIM-7.0 classification data fetch failed. Fetch timeout";
                    type = COperationResult.ResultType.ERROR;
                    break;
                case EtimUpdateStatus.NoPermission:
                    id = 62734;
                    message = "No permission to update the element";
                    type = COperationResult.ResultType.ERROR;
                    break;
                case EtimUpdateStatus.DataFetchFailed:
                    id = 73710;
                    message = "ETIM-7.0 classification data fetch failed.";
                    type = COperationResult.ResultType.ERROR;
                    break;
            }
            resultHandler?.AddMessage(id, message, type, elem);
        }

        /// <summary>
        /// Sends one message for each element, keeping each element's own status.
        /// </summary>
        private void SetResultMessage(Dictionary<Autodesk.Revit.DB.Element, EtimUpdateStatus> resultDict)
        {
            foreach (var item in resultDict)
            {
                Autodesk.Revit.DB.Element elem = item.Key;
                EtimUpdateStatus status = item.Value;

                SetResultMessage(elem, status);
            }
        }
    }
}
