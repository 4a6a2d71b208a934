using System;

namespace BelviLix.Plugins.Features1.UI.ViewModels
{
    /// <summary>
    /// Marks a ProjectWizardBaseVm subclass as a tab of the project wizard: Name is the suffix of
    /// its "ProjectWizardTab_" resource key, Order its place among the tabs.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class ProjectWizardVmAttribute : Attribute
    {
        public string Name { get; set; }

        public int Order { get; set; }

        public bool IsApplyButtonVisibile { get; set; } = true;
    }
}
