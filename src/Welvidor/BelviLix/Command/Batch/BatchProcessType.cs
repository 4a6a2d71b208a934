namespace Welvidor.BelviLix.Command.Batch
{
    /// <summary>
    /// A normal process is run on demand; a reactive one runs on a Revit event.
    /// </summary>
    public enum BatchProcessType
    {
        Normal,
        Reactive
    }
}
