namespace Welvidor.BelviLix.Common.Product
{
    /// <summary>A placed instance of a product.</summary>
    public class ProductInstance<TElem, TProduct>
    {
        public ProductInstance(TElem instance)
        {
            Instance = instance;
        }

        public TElem Instance { get; }
    }
}
