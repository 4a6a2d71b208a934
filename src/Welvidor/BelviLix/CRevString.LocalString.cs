namespace Welvidor.BelviLix
{
    public partial class CRevString
    {
        /// <summary>
        /// Text ids passed to localStr with the caller's default text. Their numbers are unknown:
        /// plain unique numbers, kept above the string table's six-digit QBASE keys so that no
        /// lookup finds another text and localStr gives the default.
        /// </summary>
        public static class LocalString
        {
            public const int str_BCF_Status_New = 1005001;
            public const int str_BCF_Type_Error = 1005002;
            public const int str_BCF_Type_Warning = 1005003;
            public const int str_BCF_Type_Info = 1005004;
        }
    }
}
