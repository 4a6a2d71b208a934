using System;
using System.Linq;
using RenriRix.Enums;
using RenriRix.Extensions;
using RenriRix.Handlers;

namespace RenriRix.Data
{
    /// <summary>
    /// What the product browser hands back: how it closed and the products picked.
    /// </summary>
    public class BrowseResult
    {
        public BrowseResultType Type { get; set; }

        public ProductDataSet ProductDataSet { get; set; }

        /// <summary>
        /// Products are inserted while the browser stays open.
        /// </summary>
        public bool InsertDuringBrowsing { get; set; }

        public bool HasProductDatas => ProductDataSet != null && ProductDataSet.HasProductDatas();

        /// <summary>
        /// Some products were inserted and some not.
        /// </summary>
        public bool IsPartialSuccess()
        {
            return HasProductDatas
                && ProductDataSet.ProductDataList.Any(p => p.InsertState == InsertState.Inserted)
                && ProductDataSet.ProductDataList.Any(p => p.InsertState != InsertState.Inserted);
        }

        /// <summary>
        /// Products left unfinished when the multi-insert ends are cancelled at the stage they
        /// reached. False when that failed (logged).
        /// </summary>
        public bool TryCheckAndMarkAsCancelledIfNeeded()
        {
            try
            {
                if (HasProductDatas)
                {
                    MarkInsertAsCancelled(false);
                }
                return true;
            }
            catch (Exception ex)
            {
                ErrorHandler.LogError(ex);
                return false;
            }
        }

        public void MarkDownloadAsCancelled(bool showMessage)
        {
            Mark(s => s.NeedsToBeFinalized(), s => InsertState.DownloadCancelled, showMessage, ResourceCode.InfoMultiInsertCancelled, null);
        }

        public void MarkDownloadAsFailed(bool showMessage, string message)
        {
            Mark(s => s.NeedsToBeFinalized(), s => InsertState.DownloadFailed, showMessage, ResourceCode.ErrorMultiDownloadFailed, message);
        }

        public void MarkInsertAsCancelled(bool showMessage)
        {
            Mark(s => !s.IsCompleted(), s => s.ToCanceledState(), showMessage, ResourceCode.InfoMultiInsertCancelled, null);
        }

        public void MarkInsertAsFailed(bool showMessage, string message)
        {
            Mark(s => !s.IsCompleted(), s => InsertState.InsertFailed, showMessage, ResourceCode.ErrorMessage, message);
        }

        /// <summary>
        /// Moves the products in the given states on, then shows the message (the code's text
        /// when none is given) if asked to.
        /// </summary>
        private void Mark(Func<InsertState, bool> which, Func<InsertState, InsertState> to, bool showMessage, ResourceCode code, string message)
        {
            foreach (ProductData productData in ProductDataSet.ProductDataList.Where(p => which(p.InsertState)).ToList())
            {
                productData.InsertState = to(productData.InsertState);
            }
            if (showMessage)
            {
                ErrorHandler.HandleError(null, message ?? ResourceHandler.GetTextResourceUI(code), message, code.GetErrorLevel());
            }
        }
    }
}

