using Autodesk.Revit.DB;

namespace BelviLix.Plugins.Revit.ProvisionForVoid
{
    /// <summary>
    /// A provision for void in the model: the element reserving an opening, where its product goes.
    /// </summary>
    public class VoidProvision
    {
        public VoidProvision(Element element)
        {
            UniqueId = element.UniqueId;
            Location = (element.Location as LocationPoint)?.Point ?? XYZ.Zero;
        }

        public string UniqueId { get; }

        public XYZ Location { get; }
    }
}
