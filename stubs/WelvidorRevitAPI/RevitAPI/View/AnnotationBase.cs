// Replaces the maker's Revit helper library (Welvidor.RevitAPI.View): the base of annotation handlers.
namespace Welvidor.RevitAPI.View;

public abstract partial class AnnotationBase
{
}
