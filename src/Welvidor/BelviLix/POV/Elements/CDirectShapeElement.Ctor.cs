/*
 * Builds the wrapper around a model element and keeps that element typed as a DirectShape.
 */
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.POV.Elements
{
    partial class CDirectShapeElement
    {
        public CDirectShapeElement(CRevElement elem, CDocument doc)
            : base(elem, doc)
        {
            // Null when elem is null or its element is not a DirectShape.
            m_dirShape = elem?.element as DirectShape;
        }
    }
}
