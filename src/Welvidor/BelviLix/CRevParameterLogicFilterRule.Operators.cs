/*
 * Evaluates one filter condition on a Revit element by dispatching an operator id to string checks
 * on a parameter's text. The parameter is found by name on the element first and on its type
 * second. Its text is compared with the separately passed value, not with the pair's own Value. In
 * the checks here, a parameter found on neither leaves the result to allowParamNotFound.
 */
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    public partial class CRevParameterLogicFilterRule
    {
        /// <summary>
        /// Tests one condition: the parameter named by the pair's key, with the operator given
        /// (see CRevRuleFilterOperators), against the value. An unknown operator matches nothing.
        /// </summary>
        protected bool useOperator(CRevElement revElem, long operatorId, KeyValuePair<string, string> param, string value)
        {
            // The long is cast to the enum without a range check; an id outside the listed cases
            // falls to default and yields false.
            switch ((CRevRuleFilterOperators)operatorId)
            {
                case CRevRuleFilterOperators.Equal: return checkParameterEquals(revElem, param, value);
                case CRevRuleFilterOperators.NotEqual: return checkParameterDoesNotEquals(revElem, param, value);
                case CRevRuleFilterOperators.Contains: return checkParameterContains(revElem, param, value);
                case CRevRuleFilterOperators.NotContain: return checkParameterDoesNotContain(revElem, param, value);
                case CRevRuleFilterOperators.BeginsWith: return checkParameterBeginsWith(revElem, param, value);
                case CRevRuleFilterOperators.NotBeginWith: return checkParameterDoesNotBeginsWith(revElem, param, value);
                case CRevRuleFilterOperators.EndsWith: return checkParameterEndsWith(revElem, param, value);
                case CRevRuleFilterOperators.NotEndWith: return checkParameterDoesNotEndWith(revElem, param, value);
                case CRevRuleFilterOperators.HasValue: return checkParameterHasValue(revElem, param);
                case CRevRuleFilterOperators.HasNoValue: return checkParameterHasNoValue(revElem, param);
                default: return false;
            }
        }

        /// <summary>
        /// param must be a boxed KeyValuePair&lt;string, string&gt;: tryGetParameterText unboxes
        /// it, and any other value type throws InvalidCastException.
        /// </summary>
        protected bool checkParameterEquals(CRevElement revElem, ValueType param, string value)
        {
            string text = null;
            if (!tryGetParameterText(revElem, param, ref text))
                return allowParamNotFound;
            // A null value matches only empty or null parameter text, since missing text was
            // turned into an empty string first.
            return text == (value ?? "");
        }

        protected bool checkParameterContains(CRevElement revElem, ValueType param, string value)
        {
            string text = null;
            if (!tryGetParameterText(revElem, param, ref text))
                return allowParamNotFound;
            // Ordinal and case-sensitive; an empty or null value matches any found text, because
            // every string contains the empty string.
            return text.Contains(value ?? "");
        }

        protected bool checkParameterBeginsWith(CRevElement revElem, ValueType param, string value)
        {
            string text = null;
            if (!tryGetParameterText(revElem, param, ref text))
                return allowParamNotFound;
            // Ordinal, so case matters: the text "DN20 pipe" begins with "DN" but not with "dn".
            return text.StartsWith(value ?? "", StringComparison.Ordinal);
        }

        protected bool checkParameterEndsWith(CRevElement revElem, ValueType param, string value)
        {
            string text = null;
            if (!tryGetParameterText(revElem, param, ref text))
                return allowParamNotFound;
            return text.EndsWith(value ?? "", StringComparison.Ordinal);
        }

        protected bool checkParameterHasValue(CRevElement revElem, ValueType param)
        {
            string text = null;
            if (!tryGetParameterText(revElem, param, ref text))
                return allowParamNotFound;
            // A parameter that is present but has empty or null text counts as having no value.
            return text.Length > 0;
        }

        /// <summary>
        /// The text of the parameter named by the pair's key, on the element or else on its type.
        /// </summary>
        private static bool tryGetParameterText(CRevElement revElem, ValueType param, ref string text)
        {
            // Only the pair's Key is used as the name; its Value plays no part in the lookup.
            string name = ((KeyValuePair<string, string>)param).Key;
            if (!revElem.Parameters.tryGetValue<string>(name, ref text)
                && (revElem.TypeParameters == null || !revElem.TypeParameters.tryGetValue<string>(name, ref text)))
                return false;
            // Null text from a found parameter becomes empty, so callers can use string methods on
            // it without a null check.
            text = text ?? "";
            return true;
        }
    }
}
