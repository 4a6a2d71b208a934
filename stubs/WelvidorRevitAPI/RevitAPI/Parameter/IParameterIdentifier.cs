// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Parameter): names a parameter (shared or family) as text.
namespace Welvidor.RevitAPI.Parameter;

public interface IParameterIdentifier
{
	string IdentifierString { get; }
}
