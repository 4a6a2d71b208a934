namespace QProductBrowse.Properties
{
    /// <summary>
    /// The browser's strings. No text is given for them anywhere, so each reads as its id.
    /// </summary>
    internal static class Resources
    {
        internal static string DlgTopicMC => "DlgTopicMC";
        internal static string DlgTopic_Browse_LocalDB => "DlgTopic_Browse_LocalDB";
        internal static string Msg_UnexpectedError => "Msg_UnexpectedError";
        internal static string Status_Empty => "";
        internal static string Status_Fetching_Products => "Status_Fetching_Products";
        internal static string Status_Generating_previews => "Status_Generating_previews";
        internal static string Status_OprFailed => "Status_OprFailed";
        internal static string Status_Searching => "Status_Searching";
    }
}
