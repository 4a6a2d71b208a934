using Welvidor.BelviLix;
using Welvidor.BelviLix.ViewModels;
using Welvidor.BelviLix.GUI.Interfaces;
using Welvidor.BelviLix.Install;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// View model class for electrical installation toolbar. Electrical installation toolbar has same or very similar
    /// panels that general installation toolbar so to keep solution extensible and maintainable a special class
    /// has been created for electrical installation. Goal is to avoid conditions in general toolbar view model class
    /// that is loaded when electrical installation toolbar is created.
    /// </summary>
    internal class CRevElectricalInstallToolbarVM : CRevInstallToolbarVM
    {
        #region Construction & Destruction.

        public CRevElectricalInstallToolbarVM()
            : base()
        {
        }

        #endregion Construction & Destruction.

        #region Properties with notification.

        public override CRevPlacementMode currentFreePlacementMode
        {
            get { return PropertyValue<CRevPlacementMode>("currentFreePlacementMode"); }
            set { SetPropertyValue<CRevPlacementMode>("currentFreePlacementMode", value); }
        }

        #endregion Properties with notification.

        #region Methods.

        /// <summary>
        /// Hides the base method rather than overriding it. Callers that hold a base class
        /// reference, such as the base's own validation paths, still run the base version.
        /// </summary>
        public new void onValidated(CRevToolbarSimplePropertyItemVM item)
        {
            if (arrayInstallationOngoing == false)
            {
                if (offsetPanel != null)
                {
                    // Still check that offset panel contains valid values.
                    if (offsetPanel.validationResult == false)
                    {
                        finishPanel.finishEnabled = false;
                        return;
                    }
                }

                // Rest is similar to base class implementation
                base.onValidated(item);
            }
        }

        #endregion Methods.
    }
}
