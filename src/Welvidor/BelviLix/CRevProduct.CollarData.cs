namespace Welvidor.BelviLix
{
    public partial class CRevProduct
    {
        /// <summary>
        /// Reads the collar of the product's 3D model from the project's dataset: whether it is
        /// adjustable, its length and allowed range (mm). Without a collar the values stay unset.
        /// </summary>
        public unsafe void fetchQmodelCollarData(CMrvProject* project)
        {
            bool adjustable;
            double length;
            double min;
            double max;
            if (!MrvNative.qmodelCollarData(project, productFamilyId, productId, out adjustable, out length, out min, out max))
                return;
            hasAdjustableCollar = adjustable;
            collarLength = length;
            collarLengthMin = min;
            collarLengthMax = max;
        }
    }
}
