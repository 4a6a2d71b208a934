using System.Windows;
using System.Windows.Controls;

namespace BelviLix.PluginManager.PluginManagerWPF.Utils
{
    /// <summary>A grid row that can be hidden: its height is 0 while not Visible.</summary>
    public class RowDefinitionExtended : RowDefinition
    {
        private bool visible = true;
        private GridLength visibleHeight;

        public bool Visible
        {
            get { return visible; }
            set
            {
                if (visible == value)
                    return;
                if (!value)
                    visibleHeight = Height;
                visible = value;
                Height = value ? visibleHeight : new GridLength(0);
            }
        }
    }
}
