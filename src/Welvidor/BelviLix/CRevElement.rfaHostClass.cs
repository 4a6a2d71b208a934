namespace Welvidor.BelviLix
{
    public partial class CRevElement
    {
        /// <summary>
        /// How a product family is hosted (rfaHostType): 100 level based and 200 otherwise are the
        /// ordinary values; beams run along a line (cables).
        /// </summary>
        public enum rfaHostClass : short
        {
            hcBeam = 300,
        }
    }
}
