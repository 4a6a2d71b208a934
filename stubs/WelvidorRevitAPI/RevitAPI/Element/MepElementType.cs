// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Element): a fitting type with the texts and shape a picker shows.
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Element;

public partial class MepElementType
{
	/// <param name="type">The fitting type.</param>
	/// <param name="readDescriptions">Whether the description texts are read from the type's parameters.</param>
	public MepElementType(ElementType type, bool readDescriptions)
	{
		TypeElement = type;
		if (readDescriptions)
		{
			ConnectionTypeDesc = type.LookupParameter(nameof(ConnectionTypeDesc))?.AsString();
			LengthDesc = type.LookupParameter(nameof(LengthDesc))?.AsString();
			ShapeDesc = type.LookupParameter(nameof(ShapeDesc))?.AsString();
			AlignmentDesc = type.LookupParameter(nameof(AlignmentDesc))?.AsString();
		}
	}

	public ElementType TypeElement { get; }

	public string ConnectionTypeDesc { get; }

	public string LengthDesc { get; }

	public string ShapeDesc { get; }

	public string AlignmentDesc { get; }

	/// <summary>The shape of the first connector of a placed instance of the type; Invalid when none is placed.</summary>
	public ConnectorProfileType PrimaryConnectorShape
	{
		get
		{
			FamilyInstance instance = ElementIterGeneric.Elements<FamilyInstance>(TypeElement.Document)
				.FirstOrDefault(i => i.GetTypeId() == TypeElement.Id);
			Connector first = instance?.MEPModel?.ConnectorManager?.Connectors.Cast<Connector>().OrderBy(c => c.Id).FirstOrDefault();
			return first?.Shape ?? ConnectorProfileType.Invalid;
		}
	}
}
