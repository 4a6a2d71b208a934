// Replaces Welvidor.WPFAPI's MinMaxValidationRule (maker's WPF library): accepts a number between Min and Max (no upper limit when Max is NaN).
namespace Welvidor.WPFAPI.Utils
{
    public partial class MinMaxValidationRule
    {
        public MinMaxValidationRule(double min, double max = double.NaN)
        {
            Min = min;
            Max = max;
        }

        public double Min { get; }

        public double Max { get; }

        public bool MaxDefined => !double.IsNaN(Max);

        public bool MinMaxEquals => Min == Max;

        /// <summary>True when the value is within the range; otherwise the message tells the range.</summary>
        public virtual bool Validate(double value, out string error)
        {
            bool valid = value >= Min && (!MaxDefined || value <= Max);
            error = valid ? null : ErrorMessage();
            return valid;
        }

        protected virtual string ErrorMessage()
        {
            return MinMaxEquals ? string.Format("{0}", Min) : MaxDefined ? string.Format("{0} ... {1}", Min, Max) : string.Format("{0} ...", Min);
        }
    }
}
