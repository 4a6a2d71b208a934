using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
	public partial class CRevProperty
	{
		/// <summary>
		/// The Revit parameter behind the property: on the element, or on its type for a type
		/// parameter; null when the property has no parameter or the element lacks it.
		/// </summary>
		protected unsafe Parameter parameter()
		{
			bool typeParam = false;
			BuiltInParameter id = parameterId(&typeParam);
			if (id == (BuiltInParameter)(-1))
			{
				return null;
			}
			Element element = sourceElement.ApiElement;
			if (typeParam && !isElementType())
			{
				element = element.Document.GetElement(element.GetTypeId());
				if (element == null)
				{
					return null;
				}
			}
			return element.get_Parameter(id);
		}
	}
}
