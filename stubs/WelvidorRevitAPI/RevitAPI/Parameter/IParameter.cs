// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Parameter): a parameter as a list shows it.
namespace Welvidor.RevitAPI.Parameter;

public interface IParameter : IParameterIdentifier
{
	string Name { get; }

	bool IsShared { get; }

	bool IsInstance { get; }
}
