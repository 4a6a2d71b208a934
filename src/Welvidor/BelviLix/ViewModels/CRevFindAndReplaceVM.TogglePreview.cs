namespace Welvidor.BelviLix.ViewModels
{
    public partial class CRevFindAndReplaceVM
    {
        /// <summary>Shows or hides the preview; showPreview sets the toggle glyph.</summary>
        private void togglePreviewButtonCmdExecute(object dmy)
        {
            showPreview = !showPreview;
        }
    }
}
