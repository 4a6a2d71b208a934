namespace Welvidor.BelviLix.Interop.Utils
{
    public partial class MTraceFunc
    {
        /// <summary>
        /// Traces the entry of the function.
        /// </summary>
        private void Init()
        {
            MTrace.WriteLine(MTrace.Note, "-> " + m_funcName);
        }

        /// <summary>
        /// Traces the exit of the function.
        /// </summary>
        private void Cleanup()
        {
            MTrace.WriteLine(MTrace.Note, "<- " + m_funcName);
        }
    }
}
