/*
 * Holds a product's identifiers and part class together with the Revit family it belongs to, as
 * created by EtimDataManager.CreateEtimProjectProduct. The manager builds the request from
 * ProductId, QpdFamilyId and PartClass, and writes the results into ApiElement.
 */
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Common.Data.Etim
{
    public class EtimProduct
    {
        public EtimProduct(Family family, string productId, string familyId, string rfa, short sizingMode, int partclassId)
        {
            ApiElement = family;
            ProductId = productId;
            QpdFamilyId = familyId;
            RfaName = rfa;
            SizingMode = sizingMode;
            PartClass = partclassId;
        }
        public string ProductId { get; set; }
        public string QpdFamilyId { get; set; }
        public string RfaName { get; set; }
        public short SizingMode { get; set; }
        public int PartClass { get; set; }
        public Family ApiElement { get; set; }
    }
}
