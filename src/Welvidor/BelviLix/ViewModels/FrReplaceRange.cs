namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Which elements the find-and-replace dialog replaces; the dialog starts with AllInDataset.
    /// </summary>
    public enum FrReplaceRange : int
    {
        AllInDataset,
        AllSelectedInProject,
    }
}
