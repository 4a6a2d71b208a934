/*
 * Segment element constructor, which hands the element and document to the base constructor.
 */
namespace Welvidor.BelviLix.POV.Elements
{
    partial class CSegmentElement
    {
        public CSegmentElement(CRevElement elem, CDocument doc)
            : base(elem, doc)
        {
        }
    }
}
