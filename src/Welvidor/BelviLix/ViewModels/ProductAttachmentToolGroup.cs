namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// The tool panels of the product attachment window.
    /// </summary>
    internal enum ProductAttachmentToolGroup
    {
        Commands,
        Messages
    }
}
