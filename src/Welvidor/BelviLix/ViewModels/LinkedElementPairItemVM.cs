using System.Collections.Generic;
using System.Linq;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// One row of the element-link list: the two linked cells.
    /// </summary>
    internal class LinkedElementPairItemVM : VMBase
    {
        public LinkedElementItemVM FirstLinkItem { get { return PropertyValue<LinkedElementItemVM>(); } set { SetPropertyValue(value); } }

        public LinkedElementItemVM SecondLinkItem { get { return PropertyValue<LinkedElementItemVM>(); } set { SetPropertyValue(value); } }

        public bool IsSelected { get { return PropertyValue<bool>(); } set { SetPropertyValue(value); } }

        /// <summary>Set once the link of the two elements has been created.</summary>
        public bool IsLinked { get { return PropertyValue<bool>(); } set { SetPropertyValue(value); } }

        /// <summary>Both elements are picked and not linked yet.</summary>
        public bool IsLinkCreationAllowed
        {
            get { return !IsLinked && FirstLinkItem?.Element != null && SecondLinkItem?.Element != null; }
        }

        public void SetCellStatus(LinkedCellStatus status)
        {
            FirstLinkItem?.SetCellStatus(status);
            SecondLinkItem?.SetCellStatus(status);
        }

        /// <summary>The row that holds the cell, or null.</summary>
        public static LinkedElementPairItemVM FindPair(List<LinkedElementPairItemVM> pairs, LinkedElementItemVM item)
        {
            return pairs.FirstOrDefault(p => p.FirstLinkItem == item || p.SecondLinkItem == item);
        }
    }
}
