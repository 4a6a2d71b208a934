namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// The buttons of the product attachment window; a button's command id is the member's value.
    /// </summary>
    internal enum ProductAttachmentCommands
    {
        Attach,
        AttachDefault,
        Detach,
        Apply,
        Cancel
    }
}
