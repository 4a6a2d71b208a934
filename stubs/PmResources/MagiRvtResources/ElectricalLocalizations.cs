// Replaces the maker's electrical text table ElectricalLocalizations (MagiRvtResources): texts by key from the PmResources table.
namespace MagiRvtResources
{
    public static partial class ElectricalLocalizations
    {
        /// <summary>The table's text for the key; the key itself when the table has no text for it.</summary>
        private static string text(string key) => global::PmResources.PmResources.getResText(key) ?? key;

        public static string EcodialParamValue_Aluminium => text(nameof(EcodialParamValue_Aluminium));

        public static string EcodialParamValue_Copper => text(nameof(EcodialParamValue_Copper));

        public static string EcodialParamValue_Halogenfree70 => text(nameof(EcodialParamValue_Halogenfree70));

        public static string EcodialParamValue_Halogenfree90 => text(nameof(EcodialParamValue_Halogenfree90));

        public static string EcodialParamValue_IncludedPE => text(nameof(EcodialParamValue_IncludedPE));

        public static string EcodialParamValue_Insulated => text(nameof(EcodialParamValue_Insulated));

        public static string EcodialParamValue_Multi_core => text(nameof(EcodialParamValue_Multi_core));

        public static string EcodialParamValue_PR => text(nameof(EcodialParamValue_PR));

        public static string EcodialParamValue_Pvc => text(nameof(EcodialParamValue_Pvc));

        public static string EcodialParamValue_Rubber70 => text(nameof(EcodialParamValue_Rubber70));

        public static string EcodialParamValue_Rubber85 => text(nameof(EcodialParamValue_Rubber85));

        public static string EcodialParamValue_SeparatedPE => text(nameof(EcodialParamValue_SeparatedPE));

        public static string EcodialParamValue_Single_core => text(nameof(EcodialParamValue_Single_core));
    }
}
