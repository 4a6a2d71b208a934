namespace Welvidor.BelviLix
{
    /// <summary>
    /// Family information of the product database.
    /// </summary>
    public partial class CRevMcFamilyInfo
    {
        /// <summary>
        /// Family category, numbered as the product classification (fan part class 210, as in
        /// CRevClassificationMapVM and CRevBOM_common).
        /// </summary>
        public enum Category
        {
            VENTILATION_FAN = 210,
        }
    }
}
