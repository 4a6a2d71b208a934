using BelviLix.Plugins.Features1.UI.ViewModels;

namespace NorroVan.ViewModels.ViewManager
{
    /// <summary>
    /// Makes a view manager tab a tab of the project wizard; StyleName is its grid's style key.
    /// </summary>
    public class ViewManagerAtrribute : ProjectWizardVmAttribute
    {
        public ViewManagerAtrribute(string name, string styleName)
        {
            Name = name;
            StyleName = styleName;
        }

        public string StyleName { get; set; }
    }
}
