/*
 * Runs a multi-product insert. Downloads run in the background. A polling loop moves downloaded
 * products to Finalized. A second loop hands finalized products, one at a time, to the
 * InsertRequested subscribers on the UI dispatcher, while a modal dialog shows progress.
 * HandleMultiInsertInsert starts all three, blocks in the dialog, and then reports whether every
 * product reached Inserted. All background work shares the one cancellation token taken from the
 * multi-insert view model, and closing the main window cancels it. The loops coordinate only by
 * polling each ProductData's InsertState and the per-variant states in VariantIDs, not by
 * signalling.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RenriRix.Data;
using RenriRix.Enums;
using RenriRix.Exceptions;
using RenriRix.Extensions;
using RenriRix.ViewModels;
using Page = System.Windows.Controls.Page;
using RenriRix.Views;
using RenriRix.Events;

namespace RenriRix.Handlers
{
    /// <summary>
    /// Created lazily as a single shared instance, whose view is registered once with the main
    /// window and reused for every multi-insert.
    /// </summary>
    public sealed class MultiInsertHandler
    {
        private static MultiInsertHandler Instance_m;
        /// <summary>
        /// Resolved through WindowManager on every access rather than cached.
        /// </summary>
        private MainWindowView MainWindowView => WindowManager.Instance.MainWindowView;
        private MainWindowViewModel MainWindowViewModel => WindowManager.Instance.MainWindowViewModel;
        private MultiInsertView MultiInsertView { get; set; }
        private MultiInsertViewModel MultiInsertViewModel { get; set; }

        /// <summary>
        /// Creation happens under instanceLock, so concurrent first calls build and initialize only
        /// one handler.
        /// </summary>
        public static MultiInsertHandler Instance
        {
            get
            {
                lock (instanceLock)
                {
                    if (Instance_m == null)
                    {
                        // Assigned before Initialize runs, because Initialize reads
                        // Instance_m.MultiInsertView.
                        Instance_m = new MultiInsertHandler();
                        Instance_m.Initialize();
                    }
                }
                return Instance_m;
            }
        }
        /// <summary>
        /// Lets callers check for the singleton without creating it the way Instance would.
        /// </summary>
        public static bool HasInstance => Instance_m != null;
        private static object instanceLock = new object();

        /// <summary>
        /// Marker state for variants that no insert has started yet; WorkOnInserts picks the next
        /// variant by searching for this value.
        /// </summary>
        private InsertState VariantsStartState = InsertState.NotStarted;
        /// <summary>
        /// Not used here except to be passed through to ResultHandler.HandleResult.
        /// </summary>
        private int HoldDownloadsWhenLeadingInsertsByCount = 4;

        /// <summary>
        /// Serializes the work check and the insert scheduling, which run from the ManageInsertWork
        /// loop.
        /// </summary>
        private object WorkOnInsertsLock { get; } = new object();

        private MultiInsertHandler()
        {
        }

        /// <summary>
        /// Subscribing to the main window's Closing event means closing that window cancels all
        /// running download, finalization and insert work.
        /// </summary>
        private void Initialize()
        {
            MultiInsertView = new MultiInsertView();
            MultiInsertViewModel = MultiInsertView.ViewModel;
            WindowManager.Instance.MainWindowViewModel.SetOrAddView(AppView.MultiInsert, Instance_m.MultiInsertView);
            WindowManager.Instance.MainWindowView.Closing += MainWindowViewClosing;
        }

        /// <summary>
        /// Launches the multi-insert, which in turn will do the downloads.
        /// </summary>
        public bool HandleMultiInsertInsert(DalneNexConnectionInfo connectionInfo, BrowseResult browseResult)
        {
            // An empty result or a missing connection returns false without starting any work or
            // showing the dialog.
            if (browseResult == null || !browseResult.HasProductDatas) return false;
            if (connectionInfo == null) return false;

            try
            {
                // The downloads and the finalization loop are already running when the
                // InsertRequested check below throws. That exception then goes to the general
                // catch, and the dialog is never shown.
                CancellationToken insertWorkCancelToken = StartHandleMultiInsertDownloadAndDataFinalizationTasks(connectionInfo, browseResult);

                if (_InsertRequested == null)
                    throw new NullReferenceException("InsertRequested cannot be null!");

                //Start the master Task which will distribute and manage the insert events.
                Instance.ManageInsertWork(browseResult, insertWorkCancelToken);
                // ManageInsertWork is not awaited, so its loop runs alongside the modal dialog.
                // ShowDialog blocks here until the window closes.
                Instance.ShowMultiInsertViewDialog(connectionInfo, browseResult);
            }
            catch (OperationCanceledException cancelEx)
            {
                ErrorHandler.HandleError(new MCCException(EnumExtensions.GetErrorCode(ResourceCode.WarningInsertCancelled), 
                                                                    ResourceHandler.GetTextResourceUI(ResourceCode.InfoMultiInsertCancelled), 
                                                                    "Multi-insert cancel handling in ProductSelectionBase.", ErrorLevel.WARNING, cancelEx));
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(ex);
            }

            browseResult.TryCheckAndMarkAsCancelledIfNeeded();
            // True only when no product is in any state other than Inserted. A product left
            // Finalized or cancelled gives false.
            return !browseResult.ProductDataSet.ProductDataList.Exists(pd => pd.InsertState != InsertState.Inserted);
        }

        private CancellationToken StartHandleMultiInsertDownloadAndDataFinalizationTasks(DalneNexConnectionInfo connectionInfo, BrowseResult browseResult)
        {
            // The 1000 ms delay holds back the download start. The token returned is the view
            // model's, and the same token goes to the finalization loop and the insert manager.
            CancellationToken dataFinalizationCancelToken = Instance.BeginHandleResultForMultiInsert(connectionInfo, browseResult, 1000);
            // The returned task is not awaited; the loop starts on the thread pool and runs
            // independently.
            Instance.FinalizeDownloadedProductDataStreamsAsync(connectionInfo, browseResult, dataFinalizationCancelToken).ConfigureAwait(false);
            return dataFinalizationCancelToken;
        }

        private void ShowMultiInsertViewDialog(DalneNexConnectionInfo connectionInfo, BrowseResult result)
        {
            ErrorHandler.LogError("Preparing Multi-Insert dialog for use...", ErrorLevel.INFO);
            // Each product is wrapped for the view, and its InsertType is copied across at this
            // moment.
            MultiInsertViewModel.Products = result.HasProductDatas ? result.ProductDataSet.ProductDataList.ConvertAll(pd => new MultiInsertProduct() { ProductData = pd, InsertType = pd.InsertType }) : null;
            foreach (var mprod in MultiInsertViewModel.Products)
                mprod.ProductData.InsertStateChanged += mprod.OnInsertStateChangingHandler;
            MainWindowViewModel.Navigate(AppView.MultiInsert, false);
            ErrorHandler.LogError("Opening Multi-Insert dialog.", ErrorLevel.INFO);
            // Blocks until the main window closes, which also fires MainWindowViewClosing and
            // cancels the token.
            MainWindowView.ShowDialog();
        }

        private CancellationToken BeginHandleResultForMultiInsert(DalneNexConnectionInfo connectionInfo, BrowseResult result, int startDelay)
        {
            CancellationToken token = MultiInsertViewModel.CancelToken;
            // Fire-and-forget; passing the token means the task never starts if cancellation has
            // already been requested.
            Task.Run(async () => 
            {
                await HandleResultForMultiInsertAsync(connectionInfo, result, startDelay, token);
            }, token);
            
            return token;
        }

        /// <summary>
        /// Each pass marks the product picked on the previous pass as Finalized, then picks the
        /// next Downloaded product. So a product picked on one pass is only finalized on the
        /// following pass, and only if the token is still live.
        /// </summary>
        private async Task FinalizeDownloadedProductDataStreamsAsync(DalneNexConnectionInfo connectionInfo, BrowseResult result, CancellationToken cancelToken)
        {
            await Task.Run(() =>
            {
                ProductData pd = null;
                do
                {
                    try
                    {
                        if (pd != null && !cancelToken.IsCancellationRequested)
                            pd.InsertState = InsertState.Finalized;
                    }
                    catch(Exception ex)
                    {
                        //ok, we tried...
                        pd.InsertState = InsertState.DownloadFailed;
                        ErrorHandler.LogError("Data finalization failed! " + ex, ErrorLevel.ERROR);
                    }

                    pd = result.ProductDataSet.ProductDataList.FirstOrDefault(p => p.InsertState == InsertState.Downloaded);
                    if (pd == null)
                    {
                        if (!cancelToken.IsCancellationRequested)
                            Thread.CurrentThread.Join(100);
                    }
                    if (cancelToken.IsCancellationRequested)
                        break;

                } while (result.ProductDataSet.ProductDataList.Exists(pd => pd.InsertState.NeedsToBeFinalized()));
            },cancelToken);
        }

        private async Task HandleResultForMultiInsertAsync(DalneNexConnectionInfo connectionInfo, BrowseResult result, int startDelay, CancellationToken cancelToken)
        {
            // Cancellation during the delay throws OperationCanceledException here, so
            // HandleResult is never reached.
            await Task.Delay(startDelay, cancelToken);
            await HandleResultForMultiInsertAsync(connectionInfo, result, cancelToken);
        }

        /// <summary>
        /// A cancellation marks the downloads cancelled and is not rethrown. Any other exception
        /// marks them failed with the friendly message and is rethrown to the caller.
        /// </summary>
        private async Task HandleResultForMultiInsertAsync(DalneNexConnectionInfo connectionInfo, BrowseResult result, CancellationToken cancelToken = new CancellationToken())
        {
            try
            {
                await Task.Run(() =>
                {
                    // Passes false, so a single failed download should not throw out of
                    // ResultHandler.
                    HandleResult(connectionInfo, result, false, cancelToken);
                });
            }
            catch (OperationCanceledException)
            {
                if (result != null && result.HasProductDatas)
                    result.MarkDownloadAsCancelled(false);
            }
            catch (Exception)
            {
                //we DO need to rethrow the exception, but we also need to mark the bucket stuff properly.
                if (result != null && result.HasProductDatas)
                    result.MarkDownloadAsFailed(true, ResourceHandler.GetTextResourceUI(ResourceCode.ErrorMultiDownloadFailed));
                throw;
            }
        }

        private void HandleResult(DalneNexConnectionInfo connectionInfo, BrowseResult result, bool throwExceptionIfADownloadFails, CancellationToken cancelToken)
        {
#pragma warning disable CS4014 // Because this call is not awaited, execution of the current method continues until the call is made
            // The call returns a task that is not awaited, so HandleResult returns once the call
            // hands back that task. Faults inside the task do not reach the catch blocks above.
            ResultHandler.HandleResult(connectionInfo, result, throwExceptionIfADownloadFails, cancelToken, HoldDownloadsWhenLeadingInsertsByCount);
#pragma warning restore CS4014 
        }

        /// <summary>
        /// Polls about every 400 ms, 200 ms before and 200 ms after each WorkOnInserts call, until
        /// the token is cancelled or no work remains. Cancellation during a delay marks the inserts
        /// cancelled. Any other exception marks them failed, using the MCCException friendly
        /// message when there is one.
        /// </summary>
        private async Task ManageInsertWork(BrowseResult result, CancellationToken cancelToken)
        {
            try
            {
                //do in a loop:
                //1. wait for the current insert to be done.
                while (!cancelToken.IsCancellationRequested && IsMoreInsertWorkIsRequired(result))
                {
                    await Task.Delay(200, cancelToken);

                    //2. when it is done, fire off another one for a downloaded file.  
                    WorkOnInserts(result, cancelToken);

                    await Task.Delay(200, cancelToken);
                }
            }
            catch (OperationCanceledException)
            {
                ErrorHandler.LogError("Managing cancellation at MultiInsertHandler.ManageInsertWork.", ErrorLevel.INFO);
                if (result != null && result.HasProductDatas)
                    result.MarkInsertAsCancelled(false);
            }
            catch (Exception ex)
            {
                ErrorHandler.LogError(ex);
                if (result != null && result.HasProductDatas)
                    result.MarkInsertAsFailed(true, ex is MCCException ? ((MCCException)ex).FriendlyMessage : null);
            }
        }

        /// <summary>
        /// Work remains when some product is not completed and either has no variants or still has
        /// a variant that is not completed. A product whose variants are all completed no longer
        /// counts, even if its own state is not completed.
        /// </summary>
        private bool IsMoreInsertWorkIsRequired(BrowseResult result)
        {
            lock (WorkOnInsertsLock)
            {
                if (result == null || !result.HasProductDatas)
                    return false;

                return result.ProductDataSet.ProductDataList.Exists(pd => !pd.InsertState.IsCompleted() &&
                                                        (
                                                            (pd.VariantIDs == null) ||
                                                            (pd.VariantIDs.Values.ToList().Exists(vis => !vis.IsCompleted()))
                                                        ));
            }
        }

        /// <summary>
        /// The single insert in flight; its Result tells WorkOnInserts which product to continue
        /// with.
        /// </summary>
        private Task<ProductData> CurrentInsertTask { get; set; }

        /// <summary>
        /// Each product takes several passes. With no variants, the first task sets Inserting, the
        /// next fires InsertRequested and marks it Inserted once VariantsToBeInserted is 0, and a
        /// later pass sees it completed and picks the next Finalized product. With variants, each
        /// later pass first marks the first NotStarted variant as Inserting.
        /// </summary>
        private void WorkOnInserts(BrowseResult result, CancellationToken cancelToken)
        {
            lock (WorkOnInsertsLock)
            {
                if (result == null || !result.HasProductDatas)
                    return;

                // A new task is started only when none exists or the previous one has finished, so
                // at most one insert runs at a time.
                if (CurrentInsertTask == null ||
                    CurrentInsertTask.IsCompleted ||
                    CurrentInsertTask.IsCanceled || CurrentInsertTask.IsFaulted)
                {
                    ProductData pd = null;
                    if (CurrentInsertTask != null &&
                        CurrentInsertTask.IsCompleted)
                    {
                        pd = CurrentInsertTask.Result;
                        if (pd != null)
                        {
                            if (pd.InsertState.IsCompleted())
                            {
                                // A completed product is dropped here so that the next Finalized
                                // product is chosen below.
                                pd = null;
                            }
                            else if (pd.VariantIDs != null && pd.VariantIDs.ContainsValue(VariantsStartState))
                            {
                                //work on more variants
                                if (string.IsNullOrEmpty(pd.VariantID) ||
                                    !pd.VariantIDs.ContainsKey(pd.VariantID) || //currently being worked on
                                    pd.VariantIDs[pd.VariantID] != InsertState.Inserting)
                                {
                                    if (pd.VariantIDs.ContainsValue(VariantsStartState))
                                    {
                                        // Picks the first variant whose state equals
                                        // VariantsStartState, records it as the product's current
                                        // variant and marks it Inserting before the task fires the
                                        // event for it.
                                        string vid = pd.VariantIDs.FirstOrDefault(kvp => kvp.Value == VariantsStartState).Key;
                                        pd.VariantID = vid;
                                        pd.VariantIDs[vid] = InsertState.Inserting;
                                    }
                                }
                            }
                        }
                    }
                    if (pd == null)
                        pd = result.ProductDataSet.ProductDataList.FirstOrDefault(pd => pd.InsertState == InsertState.Finalized);

                    if (pd != null)
                    {
                        // An unfinished product that is not dropped above is passed to a new task
                        // again, so it advances one step per pass.
                        CurrentInsertTask = GetNewInsertTask(pd, cancelToken);
                        UiDispatcherHandler.DoActionOnUiDispatcher(() =>
                        {
                            // The task body runs on the UI dispatcher, so the InsertRequested
                            // handlers run on that thread.
                            CurrentInsertTask.RunSynchronously();
                        });
                    }
                }
            }
        }

        /// <summary>
        /// The task is created unstarted, and WorkOnInserts starts it. A token cancelled before
        /// then makes it cancelled without running the body.
        /// </summary>
        private Task<ProductData> GetNewInsertTask(ProductData productData, CancellationToken cancelToken)
        {
            return new Task<ProductData>(() =>
            {
                try
                {
                    if (cancelToken.IsCancellationRequested)
                        throw new TaskCanceledException((productData.ProductCode ?? productData.ProductID) + " insert was cancelled before started!");

                    // The first run for a product only moves it to Inserting. The event fires on a
                    // later run, once the product is already Inserting.
                    if (productData.InsertState != InsertState.Inserting)
                    {
                        productData.InsertState = InsertState.Inserting;
                    }
                    else
                    {
                        InvokeOnInsertRequested(productData);
                        if (productData.VariantIDs != null && productData.VariantIDs[productData.VariantID] == InsertState.Inserting)
                        {
                            productData.VariantIDs[productData.VariantID] = InsertState.Inserted;
                        }
                        // The product becomes Inserted only after its last variant is done, when
                        // VariantsToBeInserted is 0.
                        if (productData.VariantsToBeInserted == 0 && productData.InsertState == InsertState.Inserting)
                        {
                            productData.InsertState = InsertState.Inserted;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure, including the early cancellation, turns the current variant's
                    // state and the product's state into their cancelled forms. The product is
                    // still returned, so WorkOnInserts can inspect it.
                    ErrorHandler.LogError(ex);

                    if (productData.VariantIDs != null)
                        productData.VariantIDs[productData.VariantID] = productData.VariantIDs[productData.VariantID].ToCanceledState();
                    productData.InsertState = productData.InsertState.ToCanceledState();
                }
                return productData;
            },cancelToken);
        }

        /// <summary>
        /// With no subscribers the insert is only logged as an error, and the caller still goes on
        /// to mark the variant and the product as inserted.
        /// </summary>
        private void InvokeOnInsertRequested(ProductData productData)
        {
            if (_InsertRequested != null)
            {
                InsertRequestedEventArgs isea = new InsertRequestedEventArgs(productData);
                _InsertRequested?.Invoke(this, isea);
            }
            else
            {
                ErrorHandler.LogError("There are no event handlers for InsertRequested event!", ErrorLevel.ERROR);
            }
        }


        public delegate void OnInsertRequestedHandler(object sender, InsertRequestedEventArgs args);
        private event OnInsertRequestedHandler _InsertRequested;
        /// <summary>
        /// Explicit accessors over a private event let this class test _InsertRequested for
        /// subscribers, as HandleMultiInsertInsert does before starting the inserts.
        /// </summary>
        public event OnInsertRequestedHandler InsertRequested
        {
            add
            {
                _InsertRequested += value;
            }
            remove
            {
                _InsertRequested -= value;
            }
        }

        private void MainWindowViewClosing(object sender, CancelEventArgs args)
        {
            TryCancel();
        }

        /// <summary>
        /// Returns false only if Cancel threw, after logging it. MainWindowViewClosing ignores the
        /// result, so closing the window is never blocked.
        /// </summary>
        private bool TryCancel()
        {
            bool retVal = false;
            try
            {
                Cancel();
                retVal = true;
            }
            catch (Exception ex)
            {
                ErrorHandler.LogError(ex);
            }
            return retVal;
        }

        private void Cancel()
        {
            // Cancelling through the view model affects every task holding its token, and does
            // nothing if the view model was never created.
            MultiInsertViewModel?.Cancel();
        }
    }
}
