// Stand-in for Autodesk.Revit.DB.FailuresAccessor of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

/// <summary>The failures (warnings, errors) a transaction posted; the stand-in posts none of its own.</summary>
public partial class FailuresAccessor
{
	internal readonly List<FailureMessageAccessor> messages = new List<FailureMessageAccessor>();

	internal FailuresAccessor(Document document)
	{
		Document = document;
	}

	public Document GetDocument() => Document;

	internal Document Document { get; }

	public IList<FailureMessageAccessor> GetFailureMessages() => messages.ToList();

	public IList<FailureMessageAccessor> GetFailureMessages(FailureSeverity severity) => messages.Where(m => m.GetSeverity() == severity).ToList();

	public void DeleteWarning(FailureMessageAccessor failure) => messages.Remove(failure);

	public void DeleteAllWarnings() => messages.RemoveAll(m => m.GetSeverity() == FailureSeverity.Warning);

	public FailureSeverity GetSeverity() => messages.Count == 0 ? FailureSeverity.None : messages.Max(m => m.GetSeverity());
}
