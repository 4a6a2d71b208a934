// Replaces the maker's Revit helper library (Welvidor.RevitAPI.Communication): a job to run in Revit's API context.
using Autodesk.Revit.UI;

namespace Welvidor.RevitAPI.Communication;

public abstract partial class ExternalTask
{
	/// <summary>Runs the job on the active document.</summary>
	public abstract void Execute(UIDocument uiDocument);
}
