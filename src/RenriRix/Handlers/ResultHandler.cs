/*
 * Each product's InsertState is the only link to the insert side. A product counted as Downloaded
 * or Finalized holds the next download back until its state is changed elsewhere or the token is
 * cancelled.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RenriRix.Data;
using RenriRix.Enums;

namespace RenriRix.Handlers
{
    /// <summary>
    /// Downloads the browsed products one after another (NotStarted, Downloading, then Downloaded
    /// or DownloadFailed), holding while too many downloaded products still wait for their insert.
    /// </summary>
    public static class ResultHandler
    {
        public static async Task HandleResult(DalneNexConnectionInfo connectionInfo, BrowseResult result, bool throwExceptionIfADownloadFails, CancellationToken cancelToken, int holdDownloadsWhenLeadingInsertsByCount)
        {
            // ToList fixes the set of NotStarted products before any states start changing.
            foreach (ProductData productData in result.ProductDataSet.ProductDataList.Where(p => p.InsertState == InsertState.NotStarted).ToList())
            {
                // With a limit of 3 and three products Downloaded or Finalized, this polls every
                // 100 ms until one of them leaves those states.
                while (result.ProductDataSet.ProductDataList.Count(p => p.InsertState is InsertState.Downloaded or InsertState.Finalized) >= holdDownloadsWhenLeadingInsertsByCount)
                {
                    await Task.Delay(100, cancelToken);
                }
                cancelToken.ThrowIfCancellationRequested();
                productData.InsertState = InsertState.Downloading;
                try
                {
                    ProductDataHandler.HandleProductDataStreams(productData, connectionInfo, null);
                    productData.InsertState = InsertState.Downloaded;
                }
                catch (Exception ex)
                {
                    // The state is set before any rethrow, and a rethrow leaves every later
                    // product NotStarted.
                    productData.InsertState = InsertState.DownloadFailed;
                    if (throwExceptionIfADownloadFails)
                    {
                        throw;
                    }
                    // Otherwise the error is logged and the next product downloads.
                    ErrorHandler.LogError(ex);
                }
            }
        }
    }
}
