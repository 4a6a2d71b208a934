/*
 * Supplies the electrical product options view model and the reset for the shared cache of option
 * view models. The view model passes ProductOptions.ELECTRICAL to its base and fills only the RFA
 * host type of a CRevProduct, based on the base LevelBased flag. It reports nothing from a browse
 * item, and setProductData returns true without changing the product. The factory keeps a single
 * static cache keyed by option kind, shared by every factory instance.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using QProductBrowse.Interfaces;
using Welvidor.BelviLix.Interfaces;


namespace Welvidor.BelviLix.ViewModels
{ 
    [System.Reflection.DefaultMember("Item")]
    class CRevElectricalOptionsVM : CRevProductOptionsVM, IRevProductDataControl
    {
        public CRevElectricalOptionsVM() : 
            base(ProductOptions.ELECTRICAL)
        {
        }
        /// <summary>
        /// Always returns false and ignores productItem.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool getProductData(IProductItem productItem)
        {
            bool flag = false;
            return flag;
        }
        /// <summary>
        /// Sets rfaHostType to 100 when LevelBased is true and to 200 otherwise, then returns true.
        /// A null product throws ArgumentNullException before anything is set.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool getProductData(CRevProduct product)
        {
            CRevProduct cRevProduct = product;
            if (cRevProduct == null)
            {
                throw new ArgumentNullException("product");
            }
            cRevProduct.rfaHostType = (short)(base.LevelBased ? 100 : 200);
            GC.KeepAlive(this);
            bool flag = true;
            return flag;
        }
        /// <summary>
        /// Returns true without reading or changing product, even when it is null.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool setProductData(CRevProduct product)
        {
            bool flag = true;
            return flag;
        }
    }
    partial class CRevProductOptionVMFactory
    {
        public CRevProductOptionVMFactory()
        {
        }
        /// <summary>
        /// Static, so every factory instance sees the same dictionary; entries stay until
        /// uninitializeOptionVms clears it.
        /// </summary>
        private static Dictionary<ProductOptions, CRevProductOptionsVM> sm_optionVmCache = new Dictionary<ProductOptions, CRevProductOptionsVM>();

        /// <summary>
        /// Drops the cached option view models when the product dialog closes, so the next dialog
        /// starts with fresh ones.
        /// </summary>
        public static void uninitializeOptionVms()
        {
            sm_optionVmCache.Clear();
        }
    }
}
