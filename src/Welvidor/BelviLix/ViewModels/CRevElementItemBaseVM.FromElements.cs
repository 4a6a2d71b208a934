namespace Welvidor.BelviLix.ViewModels
{
	using System.Collections.Generic;
	using Autodesk.Revit.DB;

	public abstract partial class CRevElementItemBaseVM
	{
		/// <summary>One electrical row per element, named after it, in the given order.</summary>
		public static List<CRevElementItemBaseVM> fromElements(List<Element> elements)
		{
			List<CRevElementItemBaseVM> items = new List<CRevElementItemBaseVM>();
			foreach (Element elem in elements)
			{
				items.Add(new CRevElectricalElementItemVM { element = new CRevElement(elem), Text1 = elem.Name });
			}
			return items;
		}
	}
}
