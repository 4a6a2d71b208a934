namespace Welvidor.BelviLix
{
    public partial class CRevProductFamily
    {
        /// <summary>A one-size family holding the product as its active variant.</summary>
        public static CRevProductFamily create(CRevProduct product)
        {
            return new CRevProductFamily(product, 0);
        }
    }
}
