// Stand-in for Autodesk.Revit.DB.Revision of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

public partial class Revision : Element
{
	public static Revision Create(Document document) => document.AddElement(new Revision { Name = "Revision" });

	public static IList<ElementId> GetAllRevisionIds(Document document) => document.elements.Values.OfType<Revision>().Select(r => r.Id).ToList();
}
