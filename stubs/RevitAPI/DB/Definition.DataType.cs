// Stand-in for Autodesk.Revit.DB.Definition of the Autodesk Revit API (the host program, which is not rebuilt): the spec, for the maker's helper library.
namespace Autodesk.Revit.DB;

public abstract partial class Definition
{
	/// <summary>The spec of the values: the one the definition was made with, else the plain spec of its storage type.</summary>
	public ForgeTypeId GetDataType()
	{
		if (DataType != null)
			return DataType;
		switch (StorageType)
		{
			case StorageType.Double: return SpecTypeId.Number;
			case StorageType.Integer: return new ForgeTypeId("autodesk.spec:spec.int64-2.0.0");
			case StorageType.ElementId: return new ForgeTypeId("autodesk.spec:spec.reference-1.0.0");
			default: return new ForgeTypeId("autodesk.spec:spec.string-2.0.0");
		}
	}

	internal ForgeTypeId DataType { get; set; }
}
