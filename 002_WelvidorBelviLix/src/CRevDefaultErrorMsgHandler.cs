using Welvidor.BelviLix.Interfaces;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Message handler with only an empty constructor.
    /// </summary>
    public class CRevDefaultErrorMsgHandler : IRevMessageHandler
    {
        public CRevDefaultErrorMsgHandler()
        {
        }
    }
}
