/*
 * Declares an empty internal class with only a parameterless constructor.
 */
namespace Welvidor.BelviLix
{
    internal class CRevFindAndReplace
    {
        public CRevFindAndReplace()
        {
        }
    }
}
