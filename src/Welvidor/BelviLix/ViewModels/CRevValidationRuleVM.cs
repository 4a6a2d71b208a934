/*
 * Supplies WPF validation rules. The base rule accepts every value and can turn a
 * BindingExpression into the bound property's current value. The number rule parses that value
 * with invariant culture and rejects text that is not a number. The sheet-number rule carries the
 * current sheet list and the existing Revit sheets, which the caller must assign.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.BelviLix;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevValidationRuleVM : ValidationRule
    {
        /// <summary>
        /// A BindingExpression is resolved by reflection on its data item. The binding path must
        /// therefore name one public property directly on that item. Any other value is returned
        /// unchanged.
        /// </summary>
        public object getValidatedValue(object value)
        {
            BindingExpression b = null;
            object b2 = null;
            object c;
            String d = null;
            b = value as BindingExpression;
            if (b != null)
            {
                b2 = b.DataItem;
                d = b.ParentBinding.Path.Path;
                c = b2.GetType().GetProperty(d).GetValue(b2, null);
            }
            else
            {
                c = value;
            }
            return c;
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // The base rule accepts every value; derived rules override this to reject input.
            ValidationResult _rule = new ValidationResult(true, null);
            return _rule;
        }
    }

    public class CRevUniqueSheetNumberRule : CRevValidationRuleVM
    {
        private List<CRevSheetInfoVM> _currentCollection;
        private List<ViewSheet> _existingSheetsInRevit;


        public List<CRevSheetInfoVM> currentCollection
        {
            get
            {
                return _currentCollection;
            }
            set
            {
                _currentCollection = value;
            }
        }
        public List<ViewSheet> existingSheets
        {
            get
            {
                return _existingSheetsInRevit;
            }
            set
            {
                _existingSheetsInRevit = value;
            }
        }
    }

    public class CRevRevitAllowedCharactersRule : CRevValidationRuleVM
    {
    }

    public class CRevRevitNumberRule : CRevValidationRuleVM
    {
        /// <summary>
        /// Null passes. Any other value must resolve to a string, which is parsed with invariant
        /// culture: "1.5" and "1e3" pass, while "1,5" and "1,000" fail.
        /// </summary>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            ValidationResult _rule;
            String _message = null;

            if (value != null)
            {
                String _revisedValue = (String)getValidatedValue(value);


                double _dummy;
                if (!double.TryParse(_revisedValue, NumberStyles.Float, CultureInfo.InvariantCulture, out _dummy))
                {
                    _message = CRevString.localStr(50548, "Only numbers are allowed.");
                    _rule = new ValidationResult(false, _message);
                    return _rule;

                }
            }

            _rule = new ValidationResult(true, null);
            return _rule;
        }
    }
}
