using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// The ViewModel class provides size selection combo boxes.
    /// </summary>
    public class CRevSizeSelectionVM : VMBase
    {
        #region members
        /// <summary>
        /// Size width items as plain items.
        /// </summary>
        private List<string> widthItems;

        /// <summary>
        /// Size height items as plain items.
        /// </summary>
        private List<string> heightItems;
        #endregion


        #region ctor
        /// <summary>
        /// Constructor.
        /// </summary>
        public CRevSizeSelectionVM()
        {
            // Only the single-list and diameter constructors chain here; the two-list constructors
            // set ShowWidthsAndHeights to true themselves and leave WidthIsLength at its stored
            // default.
            ShowWidthsAndHeights = false;
            WidthIsLength = false;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="sizeList">Available sizes as a CollectionView of <see cref="ISimpleItem"/> objects.</param>
        public CRevSizeSelectionVM(ListCollectionView sizeList)
            : this()
        {
            // Checked before the SizeList setter runs, because the setter subscribes to the
            // value's CurrentChanged and would fail on null.
            if (sizeList == null)
            {
                throw new ArgumentNullException("sizeList");
            }

            SizeList = sizeList;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="widths">Available widths as a CollectionView of <see cref="ISimpleItem"/> objects.</param>
        /// <param name="heights">Available heights as a CollectionView of <see cref="ISimpleItem"/> objects.</param>
        public CRevSizeSelectionVM(ListCollectionView widths, ListCollectionView heights)
        {
            if (widths == null)
            {
                throw new ArgumentNullException("widths");
            }

            if (heights == null)
            {
                throw new ArgumentNullException("heights");
            }

            // The ListCollectionView pair carries no plain item lists, so ExclusiveDimensions
            // stays false and every height is offered for every width.
            ShowWidthsAndHeights = true;
            WidthList = widths;
            HeightList = heights;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="widths">Available widths as a list.</param>
        /// <param name="heights">Available heights as a list.</param>
        public CRevSizeSelectionVM(List<string> widths, List<string> heights)
        {
            if (widths == null)
            {
                throw new ArgumentNullException("widths");
            }
            if (heights == null)
            {
                throw new ArgumentNullException("heights");
            }

            // Keeping the raw lists, duplicates included, turns on ExclusiveDimensions, so heights
            // are filtered by width. Index i of widths pairs with index i of heights, and the
            // lists are expected to have equal length.
            heightItems = heights;
            widthItems = widths;

            ShowWidthsAndHeights = true;
            // The views hold distinct values only, while the pairing reads the raw lists. For
            // example, widths {"200","200","300"} and heights {"100","150","100"} show widths 200
            // and 300 and heights 100 and 150.
            WidthList = new ListCollectionView(new List<string>(widths.Distinct()));
            HeightList = new ListCollectionView(new List<string>(heights.Distinct()));

            // Only widths get natural ordering, so "1000" follows "200" instead of sorting before
            // it as plain text would. Heights keep their first-seen order.
            WidthList.CustomSort = new NaturalStringOrderComparer();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="diameters">Available diameters as a list.</param>
        public CRevSizeSelectionVM(List<string> diameters)
            : this()
        {
            if (diameters == null)
            {
                throw new ArgumentNullException("diameters");
            }

            // Each diameter string becomes Text1 of a SimpleItemVM, which SetSelectedSize and
            // SizeSelected later rely on when they cast items.
            List<SimpleItemVM> items = diameters.Select(d => new SimpleItemVM() { Text1 = d }).ToList();
            SizeList = new ListCollectionView(items);
        }
        #endregion

        #region events
        /// <summary>
        /// The event is called when a diameter size has been selected.
        /// </summary>
        public event Action<SimpleItemVM> SizeSelected;
        /// <summary>
        /// The event is called when a width and height have been selected.
        /// </summary>
        public event Action<string, string> DimensionSelected;
        #endregion

        #region properties
        /// <summary>
        /// The collection of height values.
        /// </summary>
        public ListCollectionView HeightList
        {
            get
            {
                return PropertyValue<ListCollectionView>("HeightList");
            }
            set
            {
                // Unhooking the old view stops a replaced collection from still raising height
                // changes into this instance.
                if (HeightList != null)
                {
                    HeightList.CurrentChanged -= HeightListCurrentChanged;
                }

                // The filter is installed on every assigned view, so a height view is always
                // filtered through HeightListItemVisible.
                value.CurrentChanged += HeightListCurrentChanged;
                // The filter reads WidthList and the raw lists each time it runs, so it depends on
                // the current width without capturing it.
                value.Filter = o => { return HeightListItemVisible(o); };
                SetPropertyValue<ListCollectionView>("HeightList", value);
            }
        }
        /// <summary>
        /// The collection of diameter/size values.
        /// </summary>
        public ListCollectionView SizeList
        {
            get
            {
                return PropertyValue<ListCollectionView>("SizeList");
            }
            set
            {
                if (SizeList != null)
                {
                    SizeList.CurrentChanged -= SizeListCurrentChanged;
                }

                // Items in this view must be SimpleItemVM, because SizeListCurrentChanged casts
                // CurrentItem to that type.
                value.CurrentChanged += SizeListCurrentChanged;
                SetPropertyValue<ListCollectionView>("SizeList", value);
            }
        }

        /// <summary>
        /// The collection of width values.
        /// </summary>
        public ListCollectionView WidthList
        {
            get
            {
                return PropertyValue<ListCollectionView>("WidthList");
            }
            set
            {
                if (WidthList != null)
                {
                    WidthList.CurrentChanged -= WidthListCurrentChanged;
                }

                // Unlike heights, widths get no filter; every distinct width is always shown.
                value.CurrentChanged += WidthListCurrentChanged;
                SetPropertyValue<ListCollectionView>("WidthList", value);
            }
        }
        /// <summary>
        /// If true, the width and height values are used.
        /// </summary>
        public bool ShowWidthsAndHeights
        {
            get
            {
                return PropertyValue<bool>("ShowWidthsAndHeights");
            }
            set
            {
                SetPropertyValue<bool>("ShowWidthsAndHeights", value);
            }
        }
        /// <summary>
        /// If true, the width value is a third dimension.
        /// </summary>
        public bool WidthIsLength
        {
            get
            {
                return PropertyValue<bool>("WidthIsLength");
            }
            set
            {
                SetPropertyValue<bool>("WidthIsLength", value);
            }
        }

        /// <summary>
        /// If true, the width and height values are paired by index in plain item lists.
        /// </summary>
        private bool ExclusiveDimensions
        {
            get
            {
                // True only when the plain-list constructor stored both raw lists.
                return (widthItems != null && heightItems != null);
            }
        }
        #endregion

        #region public methods
        /// <summary>
        /// Resets all selections.
        /// </summary>
        public void ResetSelections()
        {
            if (SizeList != null)
            {
                // Moving to a new, unmatched item first means the next move to the first item
                // always changes the current item. CurrentChanged then fires even if the first
                // item was already current.
                SizeList.MoveCurrentTo(new SimpleItemVM());
                SizeList.MoveCurrentToFirst();
            }

            if (WidthList != null)
            {
                // An empty string matches no width, so the current item changes before the move to
                // the first one and listeners are notified.
                WidthList.MoveCurrentTo(string.Empty);
                WidthList.MoveCurrentToFirst();
            }

            if (HeightList != null)
            {
                HeightList.MoveCurrentTo(string.Empty);
                HeightList.MoveCurrentToFirst();
            }
        }

        /// <summary>
        /// Moves to currents.
        /// </summary>
        /// <param name="dimension1">The dimension1 value.</param>
        /// <param name="dimension2">The dimension2 value.</param>
        public void SetSelectedSize(string dimension1, string dimension2)
        {
            if (string.IsNullOrEmpty(dimension1))
            {
                throw new ArgumentException("null/empty value", "dimension1");
            }

            if (string.IsNullOrEmpty(dimension2))
            {
                if (SizeList != null)
                {
                    // Nothing is selected when no item has that text, because MoveCurrentTo(null)
                    // leaves no current item.
                    SimpleItemVM item = SizeList.Cast<SimpleItemVM>().Where(si => si.Text1 == dimension1).FirstOrDefault();

                    SizeList.MoveCurrentTo(item);
                }
            }
            else
            {
                if (WidthList != null && HeightList != null)
                {
                    // An unknown width keeps the current selection, or falls back to the first
                    // item. GetItemAt(0) throws if the view is empty.
                    string item = WidthList.Cast<string>().Where(w => w == dimension1).FirstOrDefault();
                    WidthList.MoveCurrentTo(item ?? WidthList.CurrentItem ?? WidthList.GetItemAt(0));

                    // Heights are looked up after the width move, which has already refreshed the
                    // filter. A height not valid for the new width is not found, so the current or
                    // first visible height is kept instead.
                    item = HeightList.Cast<string>().Where(h => h == dimension2).FirstOrDefault();
                    HeightList.MoveCurrentTo(item ?? HeightList.CurrentItem ?? HeightList.GetItemAt(0));
                }
            }
        }
        #endregion

        #region private methods
        /// <summary>
        /// Gets if the height list item is visible in the collection view.
        /// </summary>
        /// <param name="obj">The list item.</param>
        /// <returns>If the item is visible.</returns>
        private bool HeightListItemVisible(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (!ExclusiveDimensions)
            {
                return true;
            }

            // With paired lists, no width selected means no height is visible.
            if (WidthList == null || WidthList.CurrentItem == null)
            {
                return false;
            }

            // Every occurrence of the current width in the raw list is scanned, and its paired
            // height is compared. For example, width "200" at indexes 0 and 1 allows heights "100"
            // and "150".
            int widthIndex = widthItems.IndexOf(WidthList.CurrentItem.ToString());
            while (0 <= widthIndex)
            {
                if (string.Equals(heightItems[widthIndex], obj.ToString()))
                    return true;

                widthIndex = widthItems.IndexOf(WidthList.CurrentItem.ToString(), widthIndex + 1);
            }

            return false;
        }

        /// <summary>
        /// The event handler for when the current size has been changed.
        /// </summary>
        /// <param name="sender">The event's sender.</param>
        /// <param name="e">The event's arguments.</param>
        private void SizeListCurrentChanged(object sender, EventArgs e)
        {
            if (SizeSelected != null && SizeList.CurrentItem != null)
            {
                SizeSelected((SimpleItemVM)SizeList.CurrentItem);
            }

        }

        /// <summary>
        /// The event handler for when the current width has been changed.
        /// </summary>
        /// <param name="sender">The event's sender.</param>
        /// <param name="e">The event's arguments.</param>
        private void WidthListCurrentChanged(object sender, EventArgs e)
        {
            if (HeightList == null)
            {
                return;
            }

            // The current height is captured before Refresh, since refiltering may drop or move
            // the current item.
            object item = HeightList.CurrentItem;
            HeightList.Refresh();
            // A height that is still valid for the new width is kept. Otherwise the first visible
            // height is chosen, which raises HeightListCurrentChanged and so DimensionSelected.
            if (item != null && HeightList.PassesFilter(item))
            {
                HeightList.MoveCurrentTo(item);
            }
            else
            {
                HeightList.MoveCurrentToFirst();
            }
        }

        /// <summary>
        /// The event handler for when the current height has been changed.
        /// </summary>
        /// <param name="sender">The event's sender.</param>
        /// <param name="e">The event's arguments.</param>
        private void HeightListCurrentChanged(object sender, EventArgs e)
        {
            OnDimensionsChanged();
        }

        /// <summary>
        /// Called when duct size dimensions have been changed.
        /// </summary>
        private void OnDimensionsChanged()
        {
            if (HeightList == null || WidthList == null)
            {
                return;
            }

            // The event only fires when both a width and a height are current. A width change with
            // no visible heights raises nothing.
            if (DimensionSelected != null && HeightList.CurrentItem != null && WidthList.CurrentItem != null)
            {
                DimensionSelected(WidthList.CurrentItem.ToString(), HeightList.CurrentItem.ToString());
            }
        }
        #endregion
    }
}
