namespace Welvidor.BelviLix.GUI.Interfaces
{
    /// <summary>
    /// A window that tells when it has finished loading.
    /// </summary>
    public interface IRevWindowReady
    {
        bool IsReady { get; set; }
    }
}
