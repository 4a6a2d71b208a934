/*
 * Code-behind for a WindowBase-derived window. Its only code is the constructor, which calls
 * InitializeComponent to build the element tree declared in the paired XAML.
 */
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    //--------------------------------------------------------------------------------------------------
    /// <summary> Interaction logic for BranchCopyToViewWindow.xaml </summary>
    //--------------------------------------------------------------------------------------------------
    public partial class BranchCopyToViewWindow : WindowBase
    {
        //----------------------------------------------------------------------------------------------
        public BranchCopyToViewWindow()
        //----------------------------------------------------------------------------------------------
        {
            // InitializeComponent creates the named elements, so no code may use them before this
            // call.
            InitializeComponent();
        }
    }
}
