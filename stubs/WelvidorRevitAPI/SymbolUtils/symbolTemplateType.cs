// Replaces the maker's symbol library (Welvidor.SymbolUtils): the kind of template a 2D symbol is drawn from.
namespace Welvidor.SymbolUtils;

public enum symbolTemplateType
{
}
