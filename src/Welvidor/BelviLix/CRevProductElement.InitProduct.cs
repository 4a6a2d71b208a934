using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
  public partial class CRevProductElement
  {
    /// <summary>
    /// The element's product: from its family type (by the type's part class when it has one),
    /// else from the category; the product then takes the instance's own data.
    /// </summary>
    protected void initProduct(long category)
    {
      FamilySymbol symbol = famInstance != null ? famInstance.Symbol : null;
      m_product = symbol != null ? CRevProduct.create(symbol) : CRevProduct.create((BuiltInCategory)category);
      m_product.initInstanceData(this);
    }
  }
}
