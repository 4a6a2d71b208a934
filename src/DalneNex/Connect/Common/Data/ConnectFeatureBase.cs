/*
 * Abstract base for a connect feature. Subclasses supply the feature info, the product selection
 * and three operation stages (pre, main and post), each with a Start and a Try variant. The base
 * routes a per-instance invoke event and a static creation event that is shared by every feature,
 * and subclasses raise both through the protected Invoke helpers.
 * InsertProductWithoutClosingHandler hands a browse result to the product selection and inserts
 * its products with insert-during-browsing switched off. It wraps the outcome in an InsertResult,
 * logging a failure instead of throwing it.
 */
using System;
using System.Linq;

using DalneNex.Connect.Common.Interfaces;
using DalneNex.Connect.Common.Handlers;
using DalneNex.Connect.Common.Installer;
using DalneNex.Connect.Common.Product;
using DalneNex.Connect.Common.Enums;
using RenriRix.Data;
using RenriRix.Data.Cloud;
using RenriRix.Enums;

namespace DalneNex.Connect.Common.Data
{
    public abstract class ConnectFeatureBase : IConnectFeature
    {
        public abstract ConnectFeatureInfo Info { get; set; }
        /// <summary>
        /// Reads through Info, so it throws NullReferenceException if Info returns null.
        /// </summary>
        public bool IsEnabled => Info.IsEnabled;
        public event FeatureInvokeHandler OnFeatureInvoked
        {
            add { this.OnFeatureInvoked_m += value; }
            remove { this.OnFeatureInvoked_m -= value; }
        }
        private event FeatureInvokeHandler OnFeatureInvoked_m;

        public delegate void FeatureCreatedHandler(IConnectFeature sender);
        /// <summary>
        /// Static event: a handler added here is told about every feature created by any subclass,
        /// and it stays referenced until it is removed.
        /// </summary>
        public static event FeatureCreatedHandler OnFeatureCreated
        {
            add { ConnectFeatureBase.OnFeatureCreated_m += value; }
            remove { ConnectFeatureBase.OnFeatureCreated_m -= value; }
        }
        private static event FeatureCreatedHandler OnFeatureCreated_m;

        public bool IsStandAlone { get; set; } = false;

        public bool HideBrowserDuringStartPreOperation { get; protected set; } = false;

        protected void InvokeOnFeatureCreated()
        {
            OnFeatureCreated_m?.Invoke(this);
        }

        protected void InvokeOnFeatureInvoked(FeatureInvokeEventArgs args)
        {
            OnFeatureInvoked_m?.Invoke(this, args);
        }

        public abstract ProductSelectionBase GetProductSelectionBase();

        /// <summary>
        /// Returns null, not an exception, when the selection is null or is not a T.
        /// </summary>
        public T GetProductSelection<T>() where T : ProductSelectionBase
        {
            return GetProductSelectionBase() as T;
        }


        /// <summary>
        /// The base calls none of these stages itself, so the order in which they run is up to the
        /// caller.
        /// </summary>
        public abstract bool StartPreOperation(params object[] parameters);
        public abstract bool TryStartPreOperation(params object[] parameters);
        public abstract bool StartOperation(params object[] parameters);
        public abstract bool TryStartOperation(params object[] parameters);
        public abstract bool StartPostOperation(params object[] parameters);
        public abstract bool TryStartPostOperation(params object[] parameters);

        protected InsertResult InsertProductWithoutClosingHandler(BrowseResult result)
        {
            bool success;
            ProductData productData = null;
            try
            {
                var psb = GetProductSelectionBase();
                psb.BrowseResult = result;
                // InsertDuringBrowsing is off only for the InsertProducts call and is restored
                // afterwards, and BrowseResult is cleared after use. If InsertProducts or First
                // throws, the jump to catch skips both restores.
                bool oldFlag = result.InsertDuringBrowsing;
                result.InsertDuringBrowsing = false;
                // The && short-circuits, so InsertProducts is not called when there is no product
                // data. First on the next line then throws on an empty set, and the catch logs it
                // and reports failure with null product data.
                success = result.HasProductDatas && psb.InsertProducts();
                productData = result.ProductDataSet.First();
                result.InsertDuringBrowsing = oldFlag;
                psb.BrowseResult = null;
            }
            catch (Exception e)
            {
                success = false;
                ErrorUtils.LogError(StaticInstaller.ConnectModuleMetaData.ModuleKey, "Failed to insert the product!", e, ConnectErrorLevel.ERROR, ConnectErrorCode.ErrorFeatureInsertFailed);
            }
            // State uses the product data's own InsertState when there is one, else Inserted or
            // InsertFailed from success. DatasetResult falls back to UnknownError when no product
            // data was read.
            return new InsertResult(productData)
            {
                Success = success,
                State = productData?.InsertState ?? (success ? InsertState.Inserted : InsertState.InsertFailed),
                DatasetResult = productData?.InsertToDatasetResult ?? BelviLixApiResultType.UnknownError,
                DeveloperMessage = null,
            };
        }
    }
}
