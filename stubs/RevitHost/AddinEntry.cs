// Part of the stand-in for Revit's own start: one AddIn entry of a Revit add-in manifest.
namespace RevitHost;

public class AddinEntry
{
	public string Type { get; set; }

	public string Name { get; set; }

	public string Assembly { get; set; }

	public string FullClassName { get; set; }

	public string Text { get; set; }
}
