// Stand-in for Autodesk.Revit.DB.FormatValueOptions of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class FormatValueOptions : System.IDisposable
{
	internal FormatOptions FormatOptions { get; private set; }

	public bool AppendUnitSymbol { get; set; }

	public void SetFormatOptions(FormatOptions formatOptions) => FormatOptions = formatOptions;

	public FormatOptions GetFormatOptions() => FormatOptions;

	public void Dispose()
	{
	}
}
