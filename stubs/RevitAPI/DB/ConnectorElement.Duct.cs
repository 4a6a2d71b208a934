// Stand-in for Autodesk.Revit.DB.ConnectorElement of the Autodesk Revit API: duct connectors made on a planar face of a family, and their size.
using Autodesk.Revit.DB.Mechanical;

namespace Autodesk.Revit.DB;

public partial class ConnectorElement
{
	public ConnectorProfileType Shape { get; internal set; }

	public DuctSystemType SystemClassification { get; internal set; }

	public double Width { get; set; }

	public double Height { get; set; }

	public double Radius { get; set; }

	/// <summary>A duct connector on the referenced face (at the face's point).</summary>
	public static ConnectorElement CreateDuctConnector(Document document, DuctSystemType systemType, ConnectorProfileType profileShape, Reference planarFace)
	{
		return document.AddElement(new ConnectorElement
		{
			Domain = Domain.DomainHvac,
			Shape = profileShape,
			SystemClassification = systemType,
			Origin = planarFace?.GlobalPoint ?? XYZ.Zero
		});
	}
}
