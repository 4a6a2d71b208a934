// Stand-in for Autodesk.Revit.DB.FailureMessageAccessor of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class FailureMessageAccessor
{
	private readonly FailureDefinitionId definitionId;

	private readonly FailureSeverity severity;

	private readonly string description;

	internal FailureMessageAccessor(FailureDefinitionId definitionId, FailureSeverity severity, string description)
	{
		this.definitionId = definitionId;
		this.severity = severity;
		this.description = description;
	}

	public FailureDefinitionId GetFailureDefinitionId() => definitionId;

	public FailureSeverity GetSeverity() => severity;

	public string GetDescriptionText() => description;
}
