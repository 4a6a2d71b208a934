// Stand-in for Autodesk.Revit.DB.Settings of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
namespace Autodesk.Revit.DB;

public partial class Settings
{
	private readonly Document document;

	internal Settings(Document document)
	{
		this.document = document;
		Categories = new Categories(document);
	}

	public Categories Categories { get; }

	public Electrical.ElectricalSetting ElectricalSetting => System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.OfType<Electrical.ElectricalSetting>(document.elements.Values))
		?? document.AddElement(new Electrical.ElectricalSetting { Name = "Electrical Settings" }, false);
}
