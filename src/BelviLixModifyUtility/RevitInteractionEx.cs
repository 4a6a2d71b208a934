using Autodesk.Revit.DB;

namespace BelviLixModifyUtility
{
	/// <summary>
	/// Parameter writes on placed fittings, by parameter name.
	/// </summary>
	public static class RevitInteractionEx
	{
		/// <summary>
		/// A yes/no parameter takes 1 or 0. A missing or read-only parameter is left alone and
		/// gives false.
		/// </summary>
		public static bool SetInstanceParameterValue(Element elem, string paramName, bool value)
		{
			return SetInstanceParameterValue(elem, paramName, value ? 1 : 0);
		}

		public static bool SetInstanceParameterValue(Element elem, string paramName, int value)
		{
			Parameter param = elem?.LookupParameter(paramName);
			if (param == null || param.IsReadOnly)
				return false;
			return param.Set(value);
		}

		public static bool SetInstanceParameterValue(Element elem, string paramName, double value)
		{
			Parameter param = elem?.LookupParameter(paramName);
			if (param == null || param.IsReadOnly)
				return false;
			return param.Set(value);
		}
	}
}
