using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevElement
    {
        /// <summary>The wrapper the element factory makes for the element.</summary>
        public static CRevElement cast(Element elem)
        {
            return CRevElementFactory.instance.createDetailedElement(elem);
        }

        /// <summary>The assembly the element is a member of, null when it is in none.</summary>
        public CRevAssemblyInstance assembly
        {
            get
            {
                ElementId id = ApiElement != null ? ApiElement.AssemblyInstanceId : null;
                if (id == null || id.Equals(ElementId.InvalidElementId))
                    return null;
                AssemblyInstance asm = ApiElement.Document.GetElement(id) as AssemblyInstance;
                return asm != null ? new CRevAssemblyInstance(asm) : null;
            }
        }
    }
}
