using System.Windows;
using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.Utility
{
    /// <summary>
    /// Picks the view of a view model by the template name it hands out: OptionTemplateName() of a
    /// toolbar panel, or its TemplateName property (toolbars, fitting parameters).
    /// </summary>
    public class CRevTemplateKeySelector : DataTemplateSelector
    {
        private static CRevResources resources;

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item == null)
                return null;
            var type = item.GetType();
            string key = type.GetMethod("OptionTemplateName", System.Type.EmptyTypes)?.Invoke(item, null) as string
                         ?? type.GetProperty("TemplateName")?.GetValue(item) as string;
            if (string.IsNullOrEmpty(key))
                return null;
            resources ??= new CRevResources();
            return resources.Contains(key) ? resources[key] as DataTemplate : null;
        }
    }
}
