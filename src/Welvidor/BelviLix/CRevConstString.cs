// Text ids of the update-parameters dialog, passed to CRevString.localStr with the caller's default text.
// Their numbers are unknown: plain unique numbers, kept above the string table's six-digit QBASE keys so that
// no lookup finds another text and localStr gives the default.
namespace Welvidor.BelviLix
{
    public static class CRevConstString
    {
        public const int STR_UPDATE_TAB_AVAILABLE_OPTIONS = 1002001;
        public const int STR_UPDATE_SELECTION_TYPE_TITLE_STR = 1002002;
        public const int STR_BUTTON_VENTILATION = 1002003;
        public const int STR_BUTTON_PIPING = 1002004;
        public const int STR_BUTTON_ELECTRICAL = 1002005;
        public const int STR_BUTTON_SCHEMATICS = 1002006;

        /// <summary>Keyword of the files that hold update selections: the name of their selection type (UpdateSelection).</summary>
        public const string STR_UPDATE_SELECTION_FILE_TYPE_KEYWORD = "UpdateSelection";
    }
}
