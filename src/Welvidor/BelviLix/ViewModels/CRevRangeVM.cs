using System.Collections.Generic;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Range selector of a tool window: the range chosen among the offered ones and, for a range
    /// that takes items (levels), the list of items to tick.
    /// </summary>
    public class CRevRangeVM : VMBase
    {
        private readonly RangeType m_offered;
        private RangeType m_disabled = RangeType.None;
        private readonly Dictionary<RangeType, List<SimpleItemVM>> m_items = new Dictionary<RangeType, List<SimpleItemVM>>();

        public CRevRangeVM(RangeType offeredRanges)
        {
            m_offered = offeredRanges;
            RangeListItems = new CRevMultiSelListCollectionView<SimpleItemVM>(new List<SimpleItemVM>());
        }

        /// <summary>True when the range is offered and enabled.</summary>
        public bool IsRangeEnabled(RangeType range)
        {
            return (m_offered & range) == range && (m_disabled & range) == RangeType.None;
        }

        [RestorableProperty]
        public RangeType Range
        {
            get { return PropertyValue<RangeType>(nameof(Range)); }
            set
            {
                SetPropertyValue(nameof(Range), value);
                List<SimpleItemVM> items;
                RangeListItems = new CRevMultiSelListCollectionView<SimpleItemVM>(m_items.TryGetValue(value, out items) ? items : new List<SimpleItemVM>());
                RangeListEnabled = items != null;
            }
        }

        /// <summary>The range as the number it is saved as.</summary>
        public int RangeInt
        {
            get { return (int)Range; }
            set { Range = (RangeType)value; }
        }

        /// <summary>Items of the chosen range (levels); empty for a range that takes none.</summary>
        public CRevMultiSelListCollectionView<SimpleItemVM> RangeListItems
        {
            get { return PropertyValue<CRevMultiSelListCollectionView<SimpleItemVM>>(nameof(RangeListItems)); }
            private set { SetPropertyValue(nameof(RangeListItems), value); }
        }

        /// <summary>True when the chosen range takes items from the list.</summary>
        public bool RangeListEnabled
        {
            get { return PropertyValue<bool>(nameof(RangeListEnabled)); }
            private set { SetPropertyValue(nameof(RangeListEnabled), value); }
        }

        public void SetItemsForRange(RangeType range, List<SimpleItemVM> items)
        {
            m_items[range] = items;
            if (Range == range)
                Range = range;
        }

        public void SetEnableStateOfRanges(RangeType ranges, bool enabled)
        {
            m_disabled = enabled ? m_disabled & ~ranges : m_disabled | ranges;
        }
    }
}
