namespace Welvidor.BelviLix
{
    /// <summary>
    /// Part data of the product database.
    /// </summary>
    public partial class CRevDbPartqpQpd
    {
        /// <summary>
        /// The part classification written to a family type's MagiClassification parameter; the
        /// numbers are the part classes of ducts and pipes (CRevClassificationMapVM).
        /// </summary>
        public enum Classification
        {
            DUCT = 101,
            PIPE = 321,
        }
    }
}
