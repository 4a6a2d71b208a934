namespace Welvidor.BelviLix
{
    /// <summary>
    /// Specifies if a shared parameter definition file is needed.
    /// </summary>
    public partial class CRevSharedParamDefinitionDemand : Welvidor.BelviLix.Interfaces.IRevEnvironmentDemand
    {
        public CRevSharedParamDefinitionDemand()
        {
            isContentFolderSelectionAllowed = false;
        }

        /// <summary>
        /// Defaults to false, so a content folder cannot be chosen unless set.
        /// </summary>
        public bool isContentFolderSelectionAllowed { get; set; }
    }
}
