namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// The tool panels of the dataset management window.
    /// </summary>
    public enum DatasetToolGroup
    {
        Datasettb,
        Projecttb,
        Applytb
    }
}
