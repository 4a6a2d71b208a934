using Welvidor.WPFAPI.ViewModels;
using Welvidor.BelviLix.GUI.Utility;
using System;
using System.Linq;
using System.Windows.Data;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// This view model wraps a sorted, selectable list of CRevSystemItemVM objects and reports
    /// changes of the current system.
    /// </summary>
    public class CRevSystemTypeVM : VMBase
    {
        #region ctor
        /// <summary>
        /// Public constructor.
        /// </summary>
        /// <param name="header">The header text.</param>
        public CRevSystemTypeVM(string header)
        {
            Header = header;
        }
        #endregion

        #region events
        /// <summary>
        /// The event notifies of a changed current system control value.
        /// </summary>
        public event EventHandler CurrentSystemChanged;
        #endregion

        #region properties
        /// <summary>
        /// The label to show above the color list control.
        /// </summary>
        public string Header
        {
            get
            {
                return PropertyValue(() => this.Header);
            }
            set
            {
                SetPropertyValue(() => this.Header, value);
            }
        }

        /// <summary>
        /// Gets or sets whether the control is visible or not.
        /// </summary>
        public bool SystemTypeListVisible
        {
            get
            {
                return PropertyValue(() => this.SystemTypeListVisible);
            }
            set
            {
                SetPropertyValue(() => this.SystemTypeListVisible, value);
            }
        }

        /// <summary>
        /// The system type list collection.
        /// </summary>
        public ListCollectionView SystemTypeList
        {
            get
            {
                return PropertyValue(() => this.SystemTypeList);
            }
            set
            {
                // The old view is read before storing the new one, so the handler can be detached
                // from the view that is being replaced.
                ListCollectionView oldValue = this.SystemTypeList;
                if (oldValue != null)
                {
                    oldValue.CurrentChanged -= SystemTypeListCurrentChanged;
                }

                SetPropertyValue(() => this.SystemTypeList, value);
                if (value != null)
                {
                    // Sorting is set before selecting the first item, so the first item is the
                    // first one in Text1 order.
                    value.CustomSort = new CRevSimpleItemByText1Comparer();
                    value.CurrentChanged += SystemTypeListCurrentChanged;
                    // Selecting the first item raises CurrentSystemChanged during the assignment
                    // if a listener is already attached. With an empty view, no item becomes
                    // current.
                    value.MoveCurrentToFirst();
                }
            }
        }

        /// <summary>
        /// The current system type.
        /// </summary>
        public CRevSystemItemVM CurrentSystem
        {
            get
            {
                if (SystemTypeList != null && SystemTypeList.CurrentItem != null)
                {
                    // Items that are not CRevSystemItemVM yield null here rather than throwing.
                    return SystemTypeList.CurrentItem as CRevSystemItemVM;
                }
                return null;
            }
        }
        #endregion

        #region public methods
        /// <summary>
        /// Find a system type from the current selection list.
        /// </summary>
        /// <param name="id">The system type element ID.</param>
        /// <returns>The selected system type.</returns>
        public CRevSystemItemVM FindSystemType(long id)
        {
            // The search runs over the source collection, so it ignores sorting and filters.
            // SystemTypeList must be set first, and every item must be a CRevSystemItemVM or the
            // cast throws.
            return SystemTypeList.SourceCollection.Cast<CRevSystemItemVM>().FirstOrDefault(si => si.Id == id);
        }
        #endregion

        #region private methods
        /// <summary>
        /// The CurrentChanged event handler.
        /// </summary>
        /// <param name="sender">The event's sender.</param>
        /// <param name="e">The event's arguments.</param>
        private void SystemTypeListCurrentChanged(object sender, EventArgs e)
        {
            if (CurrentSystemChanged != null)
            {
                CurrentSystemChanged(this, EventArgs.Empty);
            }
        }
        #endregion
    }
}
