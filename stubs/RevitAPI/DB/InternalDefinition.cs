// Stand-in for Autodesk.Revit.DB.InternalDefinition of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class InternalDefinition : Definition
{
	public InternalDefinition(string name, StorageType storageType, BuiltInParameter builtInParameter = BuiltInParameter.INVALID)
	{
		Name = name;
		StorageType = storageType;
		BuiltInParameter = builtInParameter;
	}

	public BuiltInParameter BuiltInParameter { get; }

	public new ElementId Id => BuiltInParameter != BuiltInParameter.INVALID ? new ElementId(BuiltInParameter) : base.Id;

	public bool Visible { get; internal set; } = true;

	public bool IsValidObject => true;
}
