using Autodesk.Revit.UI;
using Welvidor.BelviLix.Interfaces;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Message handler that shows each message to the user at once (the silent-mode handler
    /// collects them instead).
    /// </summary>
    public class CRevDefaultErrorMsgHandler : IRevMessageHandler
    {
        public CRevDefaultErrorMsgHandler()
        {
        }

        public virtual void addMessage(int msgId, string defaultText)
        {
            TaskDialog.Show(CRevString.localStr(1, "BelviLix"), CRevString.localStr(msgId, defaultText));
        }
    }
}
