// Replaces Welvidor.WPFAPI's WindowConfigurationFLags (maker's WPF library): how a window is placed and what of it is restored.
using System;

namespace Welvidor.WPFAPI.Views.Utils
{
    [Flags]
    public enum WindowConfigurationFLags
    {
        Standard = 0,
        RestorePosition = 1,
        LeftRightBottomFlag = 2,
    }
}
