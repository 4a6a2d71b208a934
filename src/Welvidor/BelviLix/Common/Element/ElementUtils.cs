/*
 * Runs an action once for each Revit document, passing the elements from that document. Null and
 * invalid elements are dropped, and the rest are grouped by their document's hash code.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welvidor.BelviLix.Common.Element
{
	public static class ElementUtils
	{
		public static void ExecutePerDocument<TElem>(List<TElem> elementList, Action<Document, List<TElem>> action) where TElem : IElementBased
		{
			var groupElemsByDoc = elementList.FindAll(elem => elem?.ApiElement?.IsValidObject ?? false).GroupBy(e => e?.ApiElement?.Document.GetHashCode());
			var groupN = groupElemsByDoc.Select(dg => dg.ToList());

			groupN.ToList().ForEach(elist => {
				if(elist.Any())
				{
					// The document of the group's first element stands for the whole group.
					action(elist[0].ApiElement.Document, elist);
				}
				});
		}
	}
}
