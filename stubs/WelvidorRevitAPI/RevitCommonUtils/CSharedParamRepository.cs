// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): shared parameters looked up by a descriptive name.
namespace Welvidor.RevitCommonUtils;

public static partial class CSharedParamRepository
{
	public enum Names
	{
		SheetSwbSchemaDirParam = CSharedParamId.SheetSwbSchemaDirParam,
	}

	/// <summary>The shared parameter id the name stands for.</summary>
	public static CSharedParamId get(Names name) => (CSharedParamId)name;
}
