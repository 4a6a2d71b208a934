// Stand-in for Autodesk.Revit.DB.ExtensibleStorage.FieldBuilder of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB.ExtensibleStorage;

public partial class FieldBuilder
{
	private readonly Field field;

	internal FieldBuilder(Field field)
	{
		this.field = field;
	}

	public FieldBuilder SetDocumentation(string documentation)
	{
		field.Documentation = documentation;
		return this;
	}

	public FieldBuilder SetSpec(ForgeTypeId specTypeId) => this;
}
