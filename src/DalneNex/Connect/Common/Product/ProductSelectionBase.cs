namespace DalneNex.Connect.Common.Product
{
    /// <summary>
    /// The product selection control a feature hands out (see IConnectFeature.GetProductSelection).
    /// </summary>
    public abstract class ProductSelectionBase
    {
    }
}
