// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Element): what identifies a connector of an element.
using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Element;

/// <summary>A connector's id, owner, domain and location, kept apart from the live connector.</summary>
public partial class ConnectorIdentifier
{
	public ConnectorIdentifier(Connector connector)
	{
		Id = connector.Id;
		OwnerId = connector.Owner?.Id ?? ElementId.InvalidElementId;
		Domain = connector.Domain;
		Location = connector.Origin;
	}

	public int Id { get; }

	public ElementId OwnerId { get; }

	public Domain Domain { get; }

	public XYZ Location { get; }

	/// <summary>Compares this identifier with another one under the comparer.</summary>
	public int CompareTo(ConnectorIdentifier other, IConnectorComparer comparer) => comparer.Compare(this, other);
}
