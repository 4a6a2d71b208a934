using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
  public partial class CRevDatasetProductItem
  {
    /// <summary>
    /// A dataset product is a component when it belongs to the pipe or duct accessories (as a
    /// project product type, CRevFRProjectProductItem.isComponentType).
    /// </summary>
    public bool isComponent
    {
      get
      {
        BuiltInCategory cat = category;
        return cat == BuiltInCategory.OST_PipeAccessory || cat == BuiltInCategory.OST_DuctAccessory;
      }
    }
  }
}
