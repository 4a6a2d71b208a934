namespace Welvidor.BelviLix.Interfaces
{
    /// <summary>
    /// An object whose data properties are shown and edited (CRevProductFamily).
    /// </summary>
    public interface IRevPropertyObject
    {
        CRevPropertyContainer dataProperties { get; }
    }
}
