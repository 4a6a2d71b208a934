namespace Welvidor.BelviLix
{
    /// <summary>
    /// Text ids passed to CRevString.localStr with the caller's default text. Their numbers are
    /// unknown: plain unique numbers, kept above the string table's six-digit QBASE keys so that no
    /// lookup finds another text and localStr gives the default.
    /// </summary>
    public static class ELanguageMapping
    {
        public const int eRendDlgTitle = 1007001;
    }
}
