/*
 * WPF validation rule that accepts only text that parses as an integer in the supplied culture.
 */
using System.Globalization;
using System.Windows.Controls;

namespace DalneNex.Connect.Common.ValidationRules;

public class NumericRule : ValidationRule
{
    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {
        // Non-string values become null through the as cast and fail. NumberStyles.Number also
        // admits group separators and a decimal part made only of zeros.
        if (int.TryParse(value as string, System.Globalization.NumberStyles.Number, cultureInfo.NumberFormat, out var _))
        {
            return ValidationResult.ValidResult;
        }
        return new ValidationResult(false, "!");
    }
}
