// Stand-in for Autodesk.Revit.DB.PolyLine of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

public partial class PolyLine : GeometryObject
{
	private readonly List<XYZ> coordinates;

	private PolyLine(IEnumerable<XYZ> coordinates)
	{
		this.coordinates = coordinates.ToList();
	}

	public static PolyLine Create(IList<XYZ> coordinates) => new PolyLine(coordinates);

	public int NumberOfCoordinates => coordinates.Count;

	public XYZ GetCoordinate(int index) => coordinates[index];

	public IList<XYZ> GetCoordinates() => coordinates.ToList();
}
