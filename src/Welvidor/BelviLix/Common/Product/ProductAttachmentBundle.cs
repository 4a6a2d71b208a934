using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Common.Product
{
    /// <summary>The product instances attached to one host element.</summary>
    public class ProductAttachmentBundle<TFamily, TProduct>
    {
        public List<ProductInstance<FamilyInstance, TProduct>> AttachedElements { get; } = new List<ProductInstance<FamilyInstance, TProduct>>();
    }
}
