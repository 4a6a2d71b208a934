/*
 * Checks text fields that should hold numbers.
 */
using System.ComponentModel.DataAnnotations;
using Welvidor.WPFAPI.Utils;

namespace Welvidor.BelviLix
{
	public sealed class CRevNumberInputValidator
	{
		/// <summary>
		/// Null or empty input passes. Any other text must parse through
		/// StaticDialogUtils.DoubleFromString, and a null parse result gives a localized format
		/// error.
		/// </summary>
		public static ValidationResult isValidNumberInput(string strNum)
		{
			ValidationResult result;
			if (string.IsNullOrEmpty(strNum))
			{
				result = ValidationResult.Success;
			}
			else
			{
				double? num = StaticDialogUtils.DoubleFromString(strNum);
				result = ((!num.HasValue) ? new ValidationResult(CRevString.localStr(49522, "Invalid format")) : ValidationResult.Success);
			}
			return result;
		}
	}
}
