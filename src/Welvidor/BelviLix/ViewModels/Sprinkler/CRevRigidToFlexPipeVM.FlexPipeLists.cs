using System;
using System.Collections.Generic;
using System.Windows.Data;
using Welvidor.BelviLix;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels.Sprinkler
{
    public partial class CRevRigidToFlexPipeVM
    {
        /// <summary>The sizes of the flexible pipe type's series; the first is chosen.</summary>
        private void createFlexPipeSizes(CRevCurveType flexPipeType)
        {
            flexPipeSizes = itemList(flexPipeType == null ? null : CRevPipeType.flexPipeSizes(flexPipeType.curveType));
            selectedFlexPipeSize = (flexPipeSizes.CurrentItem as SimpleItemVM)?.Text1;
        }

        /// <summary>The lengths the series has for the size; the first is chosen.</summary>
        private void createFlexPipeLengths(CRevCurveType flexPipeType, double size)
        {
            flexPipeLengths = itemList(flexPipeType == null ? null : CRevPipeType.flexPipeLengths(flexPipeType.curveType, size));
            selectedFlexPipeLength = (flexPipeLengths.CurrentItem as SimpleItemVM)?.Text1;
        }

        /// <summary>The values as a list of items, the first chosen (none for no values).</summary>
        internal static ListCollectionView itemList<T>(IEnumerable<T> values)
        {
            var items = new List<SimpleItemVM>();
            foreach (T value in values ?? new T[0])
                items.Add(new SimpleItemVM(value.ToString()));
            ListCollectionView list = new ListCollectionView(items);
            list.MoveCurrentToFirst();
            return list;
        }

        /// <summary>A type picked in the list becomes the selected type, which rebuilds the sizes.</summary>
        private void onFlexPipeTypeChanged(object sender, EventArgs e)
        {
            selectedFlexPipeType = (flexPipeTypes?.CurrentItem as SimpleItemVM)?.Text1;
        }
    }
}
