using System;

namespace BelviLix.Plugins.Features1.UI.ViewModels
{
    /// <summary>
    /// One tab of the project wizard: its attribute (the localized Name and Order) and its view
    /// model; CanChangePredicate says whether the wizard may switch to it.
    /// </summary>
    public class MainInfo
    {
        public ProjectWizardVmAttribute ExtraInfo { get; set; }

        public ProjectWizardBaseVm BaseVm { get; set; }

        public Predicate<MainInfo> CanChangePredicate { get; set; }
    }
}
