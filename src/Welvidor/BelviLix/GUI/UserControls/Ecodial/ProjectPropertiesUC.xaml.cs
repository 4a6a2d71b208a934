using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls.Ecodial
{
    /// <summary>
    /// Ecodial project properties dialog content (CRevUI shows it for an
    /// IRevEcodialProjectPropertiesDlgVM).
    /// </summary>
    public partial class ProjectPropertiesUC : UserControl
    {
        public ProjectPropertiesUC()
        {
            InitializeComponent();
        }
    }
}
