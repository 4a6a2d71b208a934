using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Product parameters of BelviLix elements, as family parameter ids.
    /// </summary>
    public enum CRevParam
    {
        /// <summary>The product the element's type was made from.</summary>
        P_PRODUCT = CParamId.BELVILIX_PRODUCT_ID,
    }
}
