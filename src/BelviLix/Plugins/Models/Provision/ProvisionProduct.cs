namespace BelviLix.Plugins.Models.Provision
{
    /// <summary>
    /// A product the selection tool chose for one provision for void (by the void's unique id).
    /// The data fields are named as ProvisionProducts.ParameterNames keys them.
    /// </summary>
    public class ProvisionProduct
    {
        public string UniqueId { get; set; }

        public FamilyType FamilyType { get; set; }

        public string ProductCode { get; set; }

        public string ProductDetail { get; set; }

        public double VolumeL { get; set; }

        public double LengthM { get; set; }

        public double AreaSqM { get; set; }

        public int Amount { get; set; }
    }
}
