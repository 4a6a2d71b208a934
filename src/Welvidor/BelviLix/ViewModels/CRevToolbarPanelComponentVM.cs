/*
 * A toolbar panel that takes the free-placement button's availability from the installation
 * options' angled component flag and names its option template.
 */
using Welvidor.BelviLix.Interfaces;
using System;
using System.Windows.Controls;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    [System.Reflection.DefaultMember("Item")]
    public class CRevToolbarPanelComponentVM : CRevToolbarPanelVM
    {
        /// <summary>
        /// Construction
        /// </summary>
        /// <param name="options"></param>
        public CRevToolbarPanelComponentVM(IRevInstallationOptions options)
        {
            isFreePlacementButtonAllowed = options.angledComponentInstallation;
            GC.KeepAlive(this);
        } // EoM Constructor

        /// <summary>
        /// Leaves isFreePlacementButtonAllowed at whatever the base class sets.
        /// </summary>
        public CRevToolbarPanelComponentVM()
        {
        }

        #region Overrides

        /// Option template
        public override string OptionTemplateName()
        {
            // The same on every call, and different from the placement-mode panel's template name.
            string __ret = "ComponentPanelTemplate";
            return __ret;
        } // EoM OptionTemplateName

        #endregion Overrides

    }
}
