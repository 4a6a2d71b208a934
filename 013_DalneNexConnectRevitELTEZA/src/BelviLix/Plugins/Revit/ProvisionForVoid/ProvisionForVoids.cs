using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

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
    }
}
