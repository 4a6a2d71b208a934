/*
 * Builds the wrapper around a model element and keeps that element typed as a FabricationPart.
 */
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.POV.Elements
{
    partial class CFabPartElement
    {
        public CFabPartElement(CRevElement elem, CDocument doc)
            : base(elem, doc)
        {
            // Null when elem is null or its element is not a FabricationPart.
            m_fabPart = elem?.element as FabricationPart;
        }
    }
}
