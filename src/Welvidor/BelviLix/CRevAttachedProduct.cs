/*
 * Holds a pointer to a native CAttachedProduct and releases it through CAttachedProduct.@delete
 * when disposed. Dispose(bool) frees the pointer whichever way it is called, and the public
 * Dispose also suppresses finalization. attachedProductInfo reports the product only while the
 * pointer is set, taking class and code from m_productFamily. The parameterless constructor sets
 * no field.
 */
namespace Welvidor.BelviLix
{
    using Welvidor;
    using Welvidor.RevitCommonUtils;
    using Autodesk.Revit.DB;
    using System;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Collections.Generic;

    public partial class CRevAttachedProduct : IRevAttachedProductInfoProvider, IDisposable
    {
        protected CRevDocument m_rDoc;
        protected unsafe CMrvProject* m_sourcePrj;
        protected CRevProductFamily m_productFamily;
        /// <summary>
        /// This object owns the native product: freeUnmanaged deletes it and clears the field,
        /// while attachmentData hands out the raw pointer and keeps ownership.
        /// </summary>
        protected unsafe CAttachedProduct* m_attachedProduct;
        protected FamilyInstance m_referenceInstance;

        public CRevAttachedProduct()
        {
        }

        private void disposeManaged()
        {
            this.freeUnmanaged();
        }

        /// <summary>
        /// The pointer is set to null after the delete, so a second Dispose does nothing.
        /// </summary>
        private unsafe void freeUnmanaged()
        {
            if (this.m_attachedProduct != null)
            {
                CAttachedProduct* productPtr = this.m_attachedProduct;
                CAttachedProduct.@delete(productPtr, 1);
                this.m_attachedProduct = null;
            }
            GC.KeepAlive(this);
        }

        public CRevProductFamily productFamily =>
            this.m_productFamily;

        public FamilyInstance referenceInstance =>
            this.m_referenceInstance;

        public unsafe CMrvProject* sourcePrj =>
            this.m_sourcePrj;

        public unsafe CAttachedProduct* attachmentData =>
            this.m_attachedProduct;

        /// <summary>
        /// Returns an empty list when no native product is attached. Otherwise it returns one
        /// entry: group text from CRevString.localStr, the name of the family's part class id as
        /// the class, and the family code. productFamily must be set whenever m_attachedProduct is.
        /// </summary>
        public virtual unsafe List<CRevAttachedProductInfo> attachedProductInfo
        {
            get
            {
                List<CRevAttachedProductInfo> list = new List<CRevAttachedProductInfo>();
                if (this.m_attachedProduct != null)
                {
                    string partClassName = CRevUtil.getPartClassName((int) this.productFamily.classification.partClassId);
                    CRevAttachedProductInfo item = new CRevAttachedProductInfo(CRevString.localStr(0x112a8, "Attached product"), partClassName, this.productFamily.code);
                    list.Add(item);
                }
                GC.KeepAlive(this);
                return list;
            }
        }

        /// <summary>
        /// Both branches release the native pointer; disposing only adds the step through
        /// disposeManaged.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.disposeManaged();
            }
            else
            {
                this.freeUnmanaged();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
