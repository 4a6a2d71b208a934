// Stand-in for Autodesk.Revit.DB.ChangeType of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

/// <summary>What kind of change triggers an updater: additions, deletions, geometry, any, or a parameter.</summary>
public partial class ChangeType
{
	internal ChangeType(ChangeKinds kinds, ElementId parameterId = null)
	{
		Kind = kinds;
		ParameterId = parameterId;
	}

	internal ChangeKinds Kind { get; }

	internal ElementId ParameterId { get; }

	public static ChangeType ConcatenateChangeTypes(ChangeType changeType1, ChangeType changeType2) => new ChangeType(changeType1.Kind | changeType2.Kind, changeType1.ParameterId ?? changeType2.ParameterId);
}
