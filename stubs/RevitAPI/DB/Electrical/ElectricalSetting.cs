// Stand-in for Autodesk.Revit.DB.Electrical.ElectricalSetting of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections;
using System.Linq;

namespace Autodesk.Revit.DB.Electrical;

public partial class ElectricalSetting : Element
{
	public IEnumerable WireTypes => Document.elements.Values.OfType<WireType>().ToList();

	public static ElectricalSetting GetElectricalSettings(Document document) => document.Settings.ElectricalSetting;
}
