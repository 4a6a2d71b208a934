namespace Welvidor.BelviLix.ViewModels
{
    public partial class DatasetManagementVM
    {
        /// <summary>Back to the plain status view (no operation open).</summary>
        private void SetStatusContent()
        {
            Content = new CRevDatasetManagementContentVM(DatasetOperationType.Close);
        }
    }
}
