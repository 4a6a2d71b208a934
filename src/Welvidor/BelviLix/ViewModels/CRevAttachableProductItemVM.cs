/*
 * Provides a product item view model that can carry a list of attached product items, built
 * through factories that reject sprinkler-classified parts. Callers change the list that
 * attachedProductItems returns and then call refreshAttachments so bound views re-read the list
 * and hasAttachments.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Welvidor.BelviLix.Interfaces;
using partClassId = global::CQpd.partClassId;


namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Sprinkler parts are turned away here because CRevProductItemVM.create routes them to
    /// CRevSprinklerProductItemVM, which this class does not derive from.
    /// </summary>
    [DefaultMember("Item")]
    public class CRevAttachableProductItemVM : CRevProductItemVM
    {
        /// <summary>
        /// Owned by this item and never replaced, so every caller shares the same list instance.
        /// </summary>
        private readonly List<CRevProductItemVM> m_attachedItems = new List<CRevProductItemVM>();


        public static CRevAttachableProductItemVM create(IRevProduct prItem)
        {
            if (prItem.classification.partClassId == partClassId.pcpSprinkler)
            {
                throw new ArgumentOutOfRangeException("CQpd::pcpSprinkler not supported");
            }
            return new CRevAttachableProductItemVM(prItem);
        }

        public static CRevAttachableProductItemVM create(IRevProductFamily prItem, IRevPropertyObject prObject)
        {
            if (prItem.classification.partClassId == partClassId.pcpSprinkler)
            {
                throw new ArgumentOutOfRangeException("CQpd::pcpSprinkler not supported");
            }
            return new CRevAttachableProductItemVM(prItem, prObject);
        }


        /// <summary>
        /// Returns the live list rather than a copy, and adding to it raises no notification on its
        /// own.
        /// </summary>
        public List<CRevProductItemVM> attachedProductItems
        {
            get
            {
                var val = m_attachedItems;
                return val;
            }
        }

        public bool hasAttachments
        {
            get
            {
                // True as soon as one item is attached, e.g. Count 1 gives true and Count 0 gives
                // false.
                bool val = m_attachedItems.Count > 0;
                GC.KeepAlive(this);
                return val;
            }
        }

        /// <summary>
        /// Needed after any change to the attached list, because neither property notifies by
        /// itself.
        /// </summary>
        public void refreshAttachments()
        {
            NotifyPropertyChanged("attachedProductItems");
            NotifyPropertyChanged("hasAttachments");
        }


        /// <summary>
        /// The constructors are protected so that instances come only from the create methods and
        /// their sprinkler check.
        /// </summary>
        protected CRevAttachableProductItemVM(IRevProduct prItem) : base(prItem)
        {
        }

        protected CRevAttachableProductItemVM(IRevProductFamily prItem, IRevPropertyObject prObject) : base(prItem, prObject)
        {

        }
    }
}
