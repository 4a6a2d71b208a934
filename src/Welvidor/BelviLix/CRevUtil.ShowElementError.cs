using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
    public partial class CRevUtil
    {
        /// <summary>
        /// Selects the faulty element when it is in the active document, then tells the error.
        /// </summary>
        public static void showElementError(UIApplication uiApp, Document elemDoc, ElementId elementId, string errorTxt)
        {
            UIDocument uiDoc = uiApp?.ActiveUIDocument;
            if (uiDoc != null && elemDoc != null && elementId != null && uiDoc.Document.Equals(elemDoc) && elemDoc.GetElement(elementId) != null)
            {
                uiDoc.Selection.SetElementIds(new List<ElementId> { elementId });
            }
            TaskDialog.Show(CRevString.localStr(1, "BelviLix"), errorTxt);
        }
    }
}
