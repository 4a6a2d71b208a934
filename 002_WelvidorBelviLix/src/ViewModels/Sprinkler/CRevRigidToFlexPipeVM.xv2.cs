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
            var items = new List<SimpleItemVM>();
            if (flexPipeType != null)
            {
                foreach (int size in CRevPipeType.flexPipeSizes(flexPipeType.curveType))
                    items.Add(new SimpleItemVM(size.ToString()));
            }
            flexPipeSizes = new ListCollectionView(items);
            flexPipeSizes.MoveCurrentToFirst();
            selectedFlexPipeSize = (flexPipeSizes.CurrentItem as SimpleItemVM)?.Text1;
        }

        /// <summary>The lengths the series has for the size; the first is chosen.</summary>
        private void createFlexPipeLengths(CRevCurveType flexPipeType, double size)
        {
            var items = new List<SimpleItemVM>();
            if (flexPipeType != null)
            {
                foreach (float length in CRevPipeType.flexPipeLengths(flexPipeType.curveType, size))
                    items.Add(new SimpleItemVM(length.ToString()));
            }
            flexPipeLengths = new ListCollectionView(items);
            flexPipeLengths.MoveCurrentToFirst();
            selectedFlexPipeLength = (flexPipeLengths.CurrentItem as SimpleItemVM)?.Text1;
        }

        /// <summary>A type picked in the list becomes the selected type, which rebuilds the sizes.</summary>
        private void onFlexPipeTypeChanged(object sender, EventArgs e)
        {
            selectedFlexPipeType = (flexPipeTypes?.CurrentItem as SimpleItemVM)?.Text1;
        }
    }
}
