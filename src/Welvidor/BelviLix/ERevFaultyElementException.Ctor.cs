/*
 * Lets the exception be made from an element alone, with an empty message.
 */
namespace Welvidor.BelviLix
{
    internal partial class ERevFaultyElementException
    {
        public ERevFaultyElementException(CRevElement elem) : this(elem, string.Empty)
        {
        }
    }
}
