using Autodesk.Revit.DB;

namespace BelviLix.Plugins.Revit.ProvisionForVoid
{
    /// <summary>
    /// A provision for void in the model: the element reserving an opening, where its product goes.
    /// </summary>
    public class VoidProvision
    {
        /// <param name="transform">Into the current document's coordinates (a link's placement); null: none.</param>
        public VoidProvision(Element element, Transform transform = null)
        {
            UniqueId = element.UniqueId;
            Location = (element.Location as LocationPoint)?.Point ?? XYZ.Zero;
            if (transform != null)
            {
                Location = transform.OfPoint(Location);
            }
        }

        public string UniqueId { get; }

        public XYZ Location { get; }
    }
}
