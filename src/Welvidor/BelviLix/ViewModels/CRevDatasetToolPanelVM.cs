namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// A toolbar panel of the dataset management window; its view is the template named after its group.
    /// </summary>
    public class CRevDatasetToolPanelVM : CRevToolbarPanelVM
    {
        private readonly DatasetToolGroup group;

        public CRevDatasetToolPanelVM(DatasetToolGroup group)
        {
            this.group = group;
        }

        public override string OptionTemplateName()
        {
            return group.ToString();
        }
    }
}
