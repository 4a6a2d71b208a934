/*
 * Solid element with no behavior of its own; its constructor only forwards to CSolidElement.
 */
using Autodesk.Revit.DB;

using Welvidor.RevitAPI.Common;

namespace Welvidor.BelviLix.POV.Elements
{
    class CProductOffsetElement : CSolidElement
    {
        public CProductOffsetElement(CRevElement elem, CDocument doc)
            : base(elem, doc)
        {
        }
    }
}
