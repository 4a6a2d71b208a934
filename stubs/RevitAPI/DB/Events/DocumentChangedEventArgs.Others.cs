// Stand-in for Autodesk.Revit.DB.Events.DocumentChangedEventArgs of the Autodesk Revit API: the added ids that pass a filter.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.Events;

public partial class DocumentChangedEventArgs
{
	public ICollection<ElementId> GetAddedElementIds(ElementFilter filter) => added.Where(id => filter.PassesFilter(document, id)).ToList();
}
