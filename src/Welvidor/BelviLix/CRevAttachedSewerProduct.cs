/*
 * Adds nothing to CRevAttachedProduct; it only gives the base class a separate type.
 */
namespace Welvidor.BelviLix
{
    public class CRevAttachedSewerProduct : CRevAttachedProduct
    {
        public CRevAttachedSewerProduct()
        {
        }
    }
}
