// Stand-in for Autodesk.Revit.DB.Group of the Autodesk Revit API (the host program, which is not rebuilt): called members only.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

public partial class Group : Element
{
	public IList<ElementId> GetMemberIds() => Document.elements.Values.Where(e => e.GroupId == Id).Select(e => e.Id).ToList();
}
