/*
 * Builds a RevitElement from a picked Reference, reading linked-model picks from the link's
 * document and all other picks from the given document.
 */
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;

namespace BelviLix.Plugins.RevitEx
{
    public class ElementEx
    {
        public static RevitElement GetRevitElementByReference(Reference reference, Document doc)
        {
            RevitElement revitElem;
            // A positive linked id means the pick lies inside a link: ElementId names the
            // RevitLinkInstance in the host, and LinkedElementId names the element in that link's
            // document.
            if (ElemId.GetValue(reference.LinkedElementId) > 0)
            {
                RevitLinkInstance linkInstance = doc.GetElement(reference.ElementId) as RevitLinkInstance;
                revitElem = new RevitElement(linkInstance.GetLinkDocument().GetElement(reference.LinkedElementId), linkInstance);
            }
            else
            {
                // Host picks use the single-argument constructor, so their id is the element id.
                revitElem = new RevitElement(doc.GetElement(reference.ElementId));
            }

            return revitElem;
        }
    }
}
