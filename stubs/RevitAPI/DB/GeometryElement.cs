// Stand-in for Autodesk.Revit.DB.GeometryElement of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

/// <summary>An element's geometry; the stand-in draws nothing, so elements give an empty one.</summary>
public partial class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
{
	internal readonly List<GeometryObject> objects = new List<GeometryObject>();

	public GeometryElement GetTransformed(Transform transform)
	{
		GeometryElement copy = new GeometryElement();
		copy.objects.AddRange(objects);
		return copy;
	}

	public IEnumerator<GeometryObject> GetEnumerator() => objects.ToList().GetEnumerator();

	IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
