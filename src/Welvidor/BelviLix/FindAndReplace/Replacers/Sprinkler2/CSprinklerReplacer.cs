/*
 * Base for sprinkler replacers in this namespace. It exposes the inherited m_product as a
 * sprinkler and carries four boxed parameter values for derived classes.
 */
namespace Welvidor.BelviLix.FindAndReplace.Replacers.Sprinkler2
{
    //--------------------------------------------------------------------- <<<<
    /// <summary>
    /// Represents a configuration that knows how to replace a sprinkler.
    /// </summary>
    internal abstract class CSprinklerReplacer : CReplacer
    {
        //----------------------------------------------------------------- <<<<
        protected CRevSprinkler getProduct()
        {
            // Null when m_product is unset or not a CRevSprinkler.
            var result = m_product as CRevSprinkler;
            return result;
        }   // getProduct

        //----------------------------------------------------------------- <<<<
        protected System.ValueType m_param_magi_required_pTot;
        /// <summary>
        /// Boxed values that can be null; readers must check and unbox to the exact stored type.
        /// </summary>
        protected System.ValueType m_param_magi_area_of_coverage;
        protected System.ValueType m_param_magi_release_temperature;
        protected System.ValueType m_param_magi_required_flow_density;
    }   // CSprinklerReplacer
}   // Welvidor.BelviLix.FindAndReplace.Replacers.Sprinkler2
