namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// A toolbar panel of the product attachments window; its view is the template named after its group.
    /// </summary>
    internal class CRevProductAttachmentsPanelVM : CRevToolbarPanelVM
    {
        private readonly ProductAttachmentToolGroup group;

        public CRevProductAttachmentsPanelVM(ProductAttachmentToolGroup group)
        {
            this.group = group;
        }

        public override string OptionTemplateName()
        {
            return group.ToString();
        }
    }
}
