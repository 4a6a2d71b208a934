using Welvidor.BelviLix.Common.Element;

namespace Welvidor.BelviLix.Common.Product
{
    /// <summary>
    /// Data of one part of an MEP network, kept with the element it belongs to.
    /// </summary>
    public class MEPPart
    {
        public MEPPart(ElementBase element)
        {
            Element = element;
        }

        public ElementBase Element { get; private set; }

        /// <summary>
        /// The 1-based position of the part in its physical run.
        /// </summary>
        public int PysicalRunningIndex { get; set; }
    }
}
