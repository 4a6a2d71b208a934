
/*
 * Base for sprinkler replacers. It gives access to the sprinkler product either of a given element
 * or of the inherited m_product, and carries three boxed parameter values for derived classes.
 */
namespace Welvidor.BelviLix.FindAndReplace.Replacers.Sprinkler
{
    //--------------------------------------------------------------------- <<<<
    /// <summary>
    /// Represents a configuration that knows how to replace a sprinkler.
    /// </summary>
    internal abstract class CSprinklerReplacer : CReplacer
    {
        //----------------------------------------------------------------- <<<<
        protected static CRevSprinkler getProduct(CRevProductElement elem)
        {
            // Returns null when the element is null, has no product, or its product is not a
            // CRevSprinkler, so callers need just one null check.
            if (elem == null)
            {
                return null;
            }

            if (elem.product == null)
            {
                return null;
            }

            var result = elem.product as CRevSprinkler;
            if (result == null)
            {
                return null;
            }

            return result;
        }   // getProduct

        protected CRevSprinkler getProduct()
        {
            // m_product comes from CReplacer; the as-cast gives null when it is unset or not a
            // sprinkler.
            var result = m_product as CRevSprinkler;
            return result;
        }   // getProduct

        //----------------------------------------------------------------- <<<<
        protected System.ValueType m_param_magi_required_pTot;
        /// <summary>
        /// These fields hold boxed values that can be null, so a reader must check for null and
        /// unbox to the exact stored type.
        /// </summary>
        protected System.ValueType m_param_magi_area_of_coverage;
        protected System.ValueType m_param_magi_required_flow_density;
    }   // CSprinklerReplacer
}   // Welvidor.BelviLix.FindAndReplace.Replacers.Sprinkler
