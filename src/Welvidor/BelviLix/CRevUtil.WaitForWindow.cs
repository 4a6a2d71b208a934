using System.Windows;
using System.Windows.Threading;

namespace Welvidor.BelviLix
{
    public partial class CRevUtil
    {
        /// <summary>
        /// Keeps the UI running until the modeless window is closed, then returns.
        /// </summary>
        public static void waitForWindow(Window window)
        {
            if (window == null || !window.IsVisible)
            {
                return;
            }
            var frame = new DispatcherFrame();
            window.Closed += (sender, args) => frame.Continue = false;
            Dispatcher.PushFrame(frame);
        }
    }
}
