using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace BelviLix.Plugins.Revit.ProvisionForVoid
{
    /// <summary>
    /// The provisions for voids an insert is for.
    /// </summary>
    public class ProvisionForVoids : List<VoidProvision>
    {
        public ProvisionForVoids(IEnumerable<VoidProvision> voids)
            : base(voids)
        {
        }

        /// <summary>
        /// The selected family instances of the document.
        /// </summary>
        public static ProvisionForVoids FromSelection(UIDocument uiDocument)
        {
            Document document = uiDocument.Document;
            return new ProvisionForVoids(uiDocument.Selection.GetElementIds().Select(document.GetElement).OfType<FamilyInstance>().Select(e => new VoidProvision(e)));
        }

        /// <summary>
        /// Family instances the user picks in linked documents, placed as the links are.
        /// </summary>
        public static ProvisionForVoids FromLinkedSelection(UIDocument uiDocument)
        {
            Document document = uiDocument.Document;
            List<VoidProvision> voids = new List<VoidProvision>();
            foreach (Reference reference in uiDocument.Selection.PickObjects(ObjectType.LinkedElement, "Select the provisions for voids in the linked document"))
            {
                if (document.GetElement(reference.ElementId) is RevitLinkInstance link && link.GetLinkDocument()?.GetElement(reference.LinkedElementId) is FamilyInstance element)
                {
                    voids.Add(new VoidProvision(element, link.GetTotalTransform()));
                }
            }
            return new ProvisionForVoids(voids);
        }
    }
}
