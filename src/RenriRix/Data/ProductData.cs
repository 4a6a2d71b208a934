using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RenriRix.Enums;
using RenriRix.Extensions;
using RenriRix.Interfaces;

namespace RenriRix.Data
{
    /// <summary>
    /// One product picked for insert: its cloud references, the downloaded content streams and the
    /// choices made about them.
    /// </summary>
    public class ProductData : IProductData
    {
        public string ProductID { get; set; }

        public string VariantID { get; set; }

        public string ProductCode { get; set; }

        public string ProductName { get; set; }

        public string VariantName { get; set; }

        public string ProductReference { get; set; }

        public string VariantReference { get; set; }

        public string ManufacturerReference { get; set; }

        public string AttachmentReference { get; set; }

        public string FirstRfaAttachmentRef { get; set; }

        public bool HasZipAvailableOnCloud { get; set; }

        /// <summary>
        /// The platform the ZIP is asked for; the download URL ends with it.
        /// </summary>
        public string TargetPlatform { get; set; }

        public string DalneNexTokenSchema { get; set; }

        public string DalneNexToken { get; set; }

        public string QpdRfaFileName { get; set; }

        public string QmodelId_2013 { get; set; }

        /// <summary>
        /// Null until decided: no preference.
        /// </summary>
        public bool? UseRfa { get; set; }

        private InsertState insertState;

        /// <summary>
        /// Each change raises InsertStateChanged (the multi-insert dialog's rows follow it).
        /// </summary>
        public InsertState InsertState
        {
            get => insertState;
            set
            {
                insertState = value;
                InsertStateChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler InsertStateChanged;

        /// <summary>
        /// The product's variants to insert one after another, by variant ID, with the state of
        /// each; null when the product is inserted as one.
        /// </summary>
        public Dictionary<string, InsertState> VariantIDs { get; set; }

        public int VariantsToBeInserted => VariantIDs?.Count(v => !v.Value.IsCompleted()) ?? 0;

        /// <summary>
        /// The content the insert uses, known once the download has decided UseRfa.
        /// </summary>
        public ContentType InsertType => UseRfa == null ? ContentType.Unknown : UseRfa.Value ? ContentType.RFA : HasMrvStream ? ContentType.MRV : ContentType.QPD;

        public Stream QpdStream { get; set; }

        public Stream MrvStream { get; set; }

        public Stream RfaStream { get; set; }

        public bool HasQpdStream => QpdStream != null && QpdStream.Length > 0;

        public bool HasMrvStream => MrvStream != null && MrvStream.Length > 0;

        public bool HasRfaStream => RfaStream != null && RfaStream.Length > 0;

        /// <summary>
        /// The stream the insert will use is there.
        /// </summary>
        public bool HasDataStream => UseRfa == true ? HasRfaStream : HasQpdStream || HasMrvStream;

        public bool IsMissingProductCloudData() => string.IsNullOrEmpty(ProductName);

        public bool IsMissingVariantCloudData() => string.IsNullOrEmpty(VariantName);

        /// <summary>
        /// Takes the cloud's data for this product or, when the reference is the variant's, for the
        /// variant.
        /// </summary>
        public void FillCloudData(ProductDataCloud cloudData)
        {
            if (cloudData.Reference == VariantReference && !string.IsNullOrEmpty(VariantReference))
            {
                VariantName = cloudData.Name;
            }
            else
            {
                ProductName = cloudData.Name;
            }
            if (string.IsNullOrEmpty(ProductCode))
            {
                ProductCode = cloudData.ProductCode;
            }
        }

        public string ToShortProductInfoString()
        {
            return $"{ProductCode ?? ProductID} (product {ProductReference}, variant {VariantReference})";
        }
    }
}
