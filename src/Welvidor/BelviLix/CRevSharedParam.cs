namespace Welvidor.BelviLix
{
    /// <summary>
    /// The schematic link parameters of elements and symbols, found on an element by their name.
    /// </summary>
    public static class CRevSharedParam
    {
        /// <summary>The schematic part class of a linked symbol.</summary>
        public const string BELVILIX_SCHEMA_PART_TYPE = "BELVILIX_SCHEMA_PART_TYPE";

        /// <summary>1 while the element or symbol is linked, 0 after unlinking.</summary>
        public const string BELVILIX_SCHEMA_IS_LINKED = "BELVILIX_SCHEMA_IS_LINKED";
    }
}
