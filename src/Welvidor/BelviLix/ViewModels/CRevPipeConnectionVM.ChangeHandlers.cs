using System;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    public partial class CRevPipeConnectionVM
    {
        /// <summary>
        /// A new pipe type is remembered for the next opening, announced, and the connection is
        /// updated with it.
        /// </summary>
        private void onPipeTypeChanged(object sender, EventArgs e)
        {
            if (pipeTypes.CurrentItem is SimpleItemVM item)
                lastUsedPipeTypeId = item.Id;
            raise_pipeTypeChanged(this, e);
            updateConfiguration(null);
        }

        /// <summary>
        /// The chosen insulation code (Text1, as OnWindowLoaded matches it) is kept and the
        /// connection is updated.
        /// </summary>
        private void onInsulationTypeChanged(object sender, EventArgs e)
        {
            if (insulationTypes.CurrentItem is SimpleItemVM item)
                selectedICode = item.Text1;
            updateConfiguration(null);
        }

        private void onSizingMethodChanged(object sender, EventArgs e)
        {
            if (sizingMethods.CurrentItem is SimpleItemVM item)
                selectedSizingMethod = item.Text1;
            updateConfiguration(null);
        }
    }
}
