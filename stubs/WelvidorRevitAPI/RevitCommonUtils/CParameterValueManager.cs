// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): the shared cache of parameter values.
using System.Collections.Generic;

namespace Welvidor.RevitCommonUtils;

public partial class CParameterValueManager
{
	private readonly Dictionary<string, object> values = new Dictionary<string, object>();

	public static CParameterValueManager instance { get; } = new CParameterValueManager();

	/// <summary>Empties the cache.</summary>
	public void reset() => values.Clear();
}
