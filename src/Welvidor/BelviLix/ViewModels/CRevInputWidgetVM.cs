using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// View model of the input widget (InputWidgetWindow): one number typed near the cursor.
    /// </summary>
    public class CRevInputWidgetVM : WindowVM
    {
        public CRevInputWidgetVM()
        {
            InputValue = new InputFieldVM<double>("Invalid number", 0.0);
        }

        public InputFieldVM<double> InputValue { get; }
    }
}
