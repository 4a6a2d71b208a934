// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): a reader of a family template's parameters.
using System.Collections.Generic;

namespace Welvidor.RevitCommonUtils;

public interface ITemplateResourceReader
{
	/// <summary>Reads the template's parameters into parameters.</summary>
	void loadParametersToProperties();

	/// <summary>The parameters read; empty before loadParametersToProperties.</summary>
	List<CTemplateParameter> parameters { get; }
}
