// Replaces Welvidor.WPFAPI's ProgressbarVM (maker's WPF library): range and value of a progress bar.
namespace Welvidor.WPFAPI.ViewModels
{
    public partial class ProgressbarVM : VMBase
    {
        public ProgressbarVM(double minimum, double maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
            Value = minimum;
        }

        public double Minimum { get { return PropertyValue<double>(); } set { SetPropertyValue(value); } }

        public double Maximum { get { return PropertyValue<double>(); } set { SetPropertyValue(value); } }

        public double Value { get { return PropertyValue<double>(); } set { SetPropertyValue(value); } }

        /// <summary>True when the range is empty, so the bar cannot show how far the work is.</summary>
        public bool IsIndeterminate => Maximum <= Minimum;
    }
}
