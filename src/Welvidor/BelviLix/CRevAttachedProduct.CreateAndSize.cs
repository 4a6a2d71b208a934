using Autodesk.Revit.DB;
using Welvidor.BelviLix.Interfaces;

namespace Welvidor.BelviLix
{
    public partial class CRevAttachedProduct
    {
        /// <summary>
        /// The attachment already installed as the given instance: its product, read from the
        /// instance's type.
        /// </summary>
        public static CRevAttachedProduct create(FamilyInstance instance)
        {
            CRevAttachedProduct attached = new CRevAttachedProduct();
            attached.m_referenceInstance = instance;
            attached.m_rDoc = CRevDocument.get(instance.Document);
            CRevProduct product = CRevProduct.create(instance.Symbol);
            product.familySymbol = instance.Symbol;
            attached.m_productFamily = CRevProductFamily.create(product);
            return attached;
        }

        /// <summary>
        /// Makes a size of the attachment active for the host product: the first size the family
        /// offers (the engine's host-to-attachment size table exists nowhere). False, with the
        /// reason in result, when the family has no size.
        /// </summary>
        public bool setActiveVariant(CRevProduct hostProduct, ref CRevOperationResult result)
        {
            foreach (IRevProduct variant in m_productFamily.sizeData.variants)
            {
                if (m_productFamily.sizeData.setActiveVariant(variant.id))
                    return true;
            }
            result.addResultMessage(CRevString.localStr(70336, "Attached product size not found."), -1, CRevResultMessage.ResultType.Error);
            return false;
        }
    }
}
