using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevProperty
    {
        /// <summary>
        /// The Revit parameter behind this property: on the element, or on its type for type
        /// parameters; null when the property has none.
        /// </summary>
        public unsafe Parameter parameter()
        {
            bool typeParam = false;
            BuiltInParameter id = parameterId(&typeParam);
            if (id == (BuiltInParameter)(-1))
                return null;
            Element source = sourceElement.ApiElement;
            if (typeParam && !isElementType())
            {
                ElementId typeId = source.GetTypeId();
                source = typeId == ElementId.InvalidElementId ? null : source.Document.GetElement(typeId);
            }
            return source?.get_Parameter(id);
        }
    }
}
