using Welvidor.RevitAPI.Common;

namespace Welvidor.BelviLix
{
    public partial class CRevComponentSizeSolver
    {
        /// <summary>
        /// Takes into the component's calculation data the product of its family in the new size
        /// (as the dataset gives it) and the size itself, for the resizers to apply.
        /// </summary>
        public unsafe void updateComponentSizeData(CRevProductElement elem, int partClass, string productFamilyId, DimensionData newSize)
        {
            CRevCalcResultData data = elem.calculationData;
            CRevComponent component = elem.product as CRevComponent;
            if (component != null && elem.famInstance?.Symbol != null
                && component.fetchMrvData(m_rdocument.virtualData.project, (CQpd.partClassId)partClass, productFamilyId, elem.famInstance.Symbol.FamilyName, newSize))
            {
                data.newProductId = component.productId;
                data.newProductCode = component.productCode;
            }
            bool round = newSize.IsRound();
            data.width = round ? 0.0 : newSize.Width;
            data.height = round ? 0.0 : newSize.Height;
            data.diameter = round ? newSize.Diameter : 0.0;
        }
    }
}
