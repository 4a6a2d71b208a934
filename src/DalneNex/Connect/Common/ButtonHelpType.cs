namespace DalneNex.Connect.Common
{
    /// <summary>
    /// Button help type
    /// </summary>
    public enum ButtonHelpType
    {
        /// <summary>
        /// Default when a button has no help attached.
        /// </summary>
        None,
        ContextId,
        Url,
        ChmFile,
    }

}
