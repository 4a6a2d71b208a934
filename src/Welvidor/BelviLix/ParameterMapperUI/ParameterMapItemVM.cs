using System.Collections.Generic;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ParameterMapperUI
{
    /// <summary>
    /// One parameter mapping in the list: a local parameter mapped to a remote parameter for the part
    /// types in Categories.
    /// </summary>
    public class ParameterMapItemVM : SimpleItemVM
    {
        public ParameterMapItemVM()
        {
            Categories = new List<SimpleItemVM>();
        }

        public CRevParameterItemVM LocalParameter
        {
            get { return PropertyValue(() => LocalParameter); }
            set { SetPropertyValue(() => LocalParameter, value); UpdateText(); }
        }

        public CRevParameterItemVM RemoteParameter
        {
            get { return PropertyValue(() => RemoteParameter); }
            set { SetPropertyValue(() => RemoteParameter, value); UpdateText(); }
        }

        /// <summary>The part types (ids are part classes) the mapping applies to.</summary>
        public List<SimpleItemVM> Categories
        {
            get { return PropertyValue(() => Categories); }
            set { SetPropertyValue(() => Categories, value); }
        }

        /// <summary>The copy gets its own category list, so adding to one does not change the other.</summary>
        protected override void CloneTo(SimpleItemVM targetItem)
        {
            base.CloneTo(targetItem);
            ((ParameterMapItemVM)targetItem).Categories = new List<SimpleItemVM>(Categories);
        }

        void UpdateText()
        {
            Text1 = LocalParameter?.Text1;
            Text2 = RemoteParameter?.Text1;
        }
    }
}
