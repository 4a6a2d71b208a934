namespace Welvidor.BelviLix
{
    /// <summary>
    /// Progress of a long export, reported as steps (CRevExportProgressBar).
    /// </summary>
    public interface IProgress
    {
        void Start();
        void Increment(int count);
        void Close();
    }
}
