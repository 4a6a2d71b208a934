using System;
using System.Collections.Generic;
using System.Windows.Data;
using Welvidor.BelviLix;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels.Sprinkler
{
    internal partial class CRevSmartConnectionVM
    {
        /// <summary>The sizes of the flexible pipe type's series; the first is chosen.</summary>
        private void createFlexPipeSizes(CRevCurveType flexPipeType)
        {
            flexPipeSizes = CRevRigidToFlexPipeVM.itemList(flexPipeType == null ? null : CRevPipeType.flexPipeSizes(flexPipeType.curveType));
            selectedFlexPipeSize = (flexPipeSizes.CurrentItem as SimpleItemVM)?.Text1;
        }

        /// <summary>The lengths the series has for the size; the first is chosen.</summary>
        private void createFlexPipeLengths(CRevCurveType flexPipeType, double size)
        {
            flexPipeLengths = CRevRigidToFlexPipeVM.itemList(flexPipeType == null ? null : CRevPipeType.flexPipeLengths(flexPipeType.curveType, size));
            selectedFlexPipeLength = (flexPipeLengths.CurrentItem as SimpleItemVM)?.Text1;
        }

        /// <summary>A type picked in the list becomes the selected type, which rebuilds the sizes.</summary>
        private void onFlexPipeTypeChanged(object sender, EventArgs e)
        {
            selectedFlexPipeType = (flexPipeTypes?.CurrentItem as SimpleItemVM)?.Text1;
        }

        /// <summary>The nominal sizes of the connection pipe type's segments; the first is chosen.</summary>
        private void createConnPipeSizes(CRevCurveType connPipeType)
        {
            connPipeSizes = CRevRigidToFlexPipeVM.itemList(connPipeType == null ? null : CRevPipeType.segmentNominalSizes(connPipeType.curveType));
            selectedConnPipeSize = (connPipeSizes.CurrentItem as SimpleItemVM)?.Text1;
        }

        /// <summary>A connection pipe type picked in the list becomes the selected one, which rebuilds its sizes.</summary>
        private void onConnPipeTypeChanged(object sender, EventArgs e)
        {
            selectedConnPipeType = (connPipeTypes?.CurrentItem as SimpleItemVM)?.Text1;
        }
    }
}
