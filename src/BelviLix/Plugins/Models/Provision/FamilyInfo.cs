namespace BelviLix.Plugins.Models.Provision
{
    /// <summary>
    /// A family file written for the insert, the type to place from it and the form it is for.
    /// </summary>
    public class FamilyInfo
    {
        public string FilePath { get; set; }

        /// <summary>
        /// Name of the family type placed.
        /// </summary>
        public string Name { get; set; }

        public FamilyType Type { get; set; }
    }
}
