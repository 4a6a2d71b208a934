using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for LineDrawingWindow.xaml
    /// </summary>
    public partial class LineDrawingWindow : WindowBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LineDrawingWindow()
        {
            // Only loads the XAML layout; OK handling is in the base class.
            InitializeComponent();
        }
    }
}
