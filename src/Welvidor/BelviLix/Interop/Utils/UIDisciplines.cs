namespace Welvidor.BelviLix.Interop.Utils
{
    /// <summary>
    /// Discipline whose engine UI CRevInitUI initialises, passed to the engine as a number.
    /// </summary>
    public enum UIDisciplines
    {
    }
}
