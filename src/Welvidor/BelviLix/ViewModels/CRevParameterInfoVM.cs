/*
 * Holds a set of filtered list views of sheet-manager parameter items, together with an auto-copy
 * flag, for binding. The constructor puts an empty collection in place, so parameters can be
 * iterated right after construction. recycle clears the IsSelected state of each view's current
 * item.
 */
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.WPFAPI.ViewModels;
using System.Collections.ObjectModel;
using System.Reflection;

namespace Welvidor.BelviLix.ViewModels
{
    [DefaultMember("Item")]
    public class CRevParameterInfoVM : VMBase
    {
        public virtual ObservableCollection<CRevFilteredListCollectionView<CRevSheetManagerParameterItemVM>> parameters
        {
            get
            {
                return base.PropertyValue<ObservableCollection<CRevFilteredListCollectionView<CRevSheetManagerParameterItemVM>>>("parameters");
            }
            set
            {
                base.SetPropertyValue<ObservableCollection<CRevFilteredListCollectionView<CRevSheetManagerParameterItemVM>>>("parameters", value);
            }
        }

        public virtual bool isAutoCopyEnabled
        {
            get
            {
                return base.PropertyValue<bool>("isAutoCopyEnabled");
            }
            set
            {
                base.SetPropertyValue<bool>("isAutoCopyEnabled", value);
            }
        }

        public CRevParameterInfoVM()
        {
            SetPropertyValue<ObservableCollection<CRevFilteredListCollectionView<CRevSheetManagerParameterItemVM>>>("parameters", new ObservableCollection<CRevFilteredListCollectionView<CRevSheetManagerParameterItemVM>>());
        }

        /// <summary>
        /// Each current item is cast to SimpleItemVM, which CRevSheetManagerParameterItemVM derives
        /// from. Views with no current item are skipped.
        /// </summary>
        public void recycle()
        {
            foreach(CRevFilteredListCollectionView<CRevSheetManagerParameterItemVM> collection in parameters)
            {
                if(collection.CurrentItem != null)
                {
                    ((SimpleItemVM)collection.CurrentItem).IsSelected = false;
                }
            }
        }
    }
}
