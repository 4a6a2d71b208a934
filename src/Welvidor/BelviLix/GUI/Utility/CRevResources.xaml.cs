using System.Windows;

namespace Welvidor.BelviLix.GUI.Utility
{
    /// <summary>
    /// The shared styles, brushes, icons and keyed view templates of the BelviLix views.
    /// </summary>
    public partial class CRevResources : ResourceDictionary
    {
        public CRevResources()
        {
            InitializeComponent();
        }
    }
}
