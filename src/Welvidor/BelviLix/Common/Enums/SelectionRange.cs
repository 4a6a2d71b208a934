namespace Welvidor.BelviLix.Common.Enums
{
    /// <summary>
    /// Which elements an operation takes: picked now, picked before, in the view, along a network
    /// or a signal path, or all of them.
    /// </summary>
    public enum SelectionRange
    {
        Selection,
        SelectionPreselected,
        CurrentView,
        Network,
        SignalPath,
        All
    }
}
