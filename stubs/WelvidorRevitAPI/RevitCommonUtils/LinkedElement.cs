// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): the element at the other end of a link.
namespace Welvidor.RevitCommonUtils;

public partial class LinkedElement
{
	public LinkedElement(string projectId, string uniqueId)
	{
		ProjectId = projectId;
		UniqueId = uniqueId;
	}

	public string ProjectId { get; }

	public string UniqueId { get; }

	/// <summary>The link as text: the project id and the element's unique id.</summary>
	public bool SaveToString(out string text)
	{
		text = ProjectId + "|" + UniqueId;
		return true;
	}
}
