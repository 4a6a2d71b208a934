using System.Collections.Generic;

namespace Welvidor.BelviLix
{
	public partial class CRevParameterFilterRule
	{
		/// <summary>
		/// True when the element (or, failing that, its type) has the parameter named by the key
		/// with the value as its text; a missing parameter counts only when allowParamNotFound.
		/// </summary>
		protected bool checkParameterFilter(CRevElement revElem, KeyValuePair<string, string> condition)
		{
			string value = null;
			if (!revElem.Parameters.tryGetValue<string>(condition.Key, ref value)
				&& (revElem.TypeParameters == null || !revElem.TypeParameters.tryGetValue<string>(condition.Key, ref value)))
				return allowParamNotFound;
			return (value ?? "") == (condition.Value ?? "");
		}
	}
}
