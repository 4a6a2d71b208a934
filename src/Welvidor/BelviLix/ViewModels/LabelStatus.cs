namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>Pending change of a label item, kept in its Role.</summary>
    public enum LabelStatus
    {
        None,
        ADD,
        REMOVE,
    }
}
