namespace Welvidor.BelviLix
{
    public partial class CRevProduct
    {
        /// <summary>
        /// Takes the product's identity in the engine's project: its part class, product family,
        /// product and Revit family name. Subclasses read their engine data on top of this.
        /// </summary>
        public virtual unsafe bool fetchMrvData(CMrvProject* activePrj, CQpd.partClassId pcId, string familyId, string prId, string familyName)
        {
            this.sourceProject = activePrj;
            this.classification.partClassId = pcId;
            this.productFamilyId = familyId;
            this.productId = prId;
            this.familyName = familyName;
            return true;
        }
    }
}
