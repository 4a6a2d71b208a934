// Replaces the MouseKeyboardActivityMonitor library (not served by NuGet): mouse event data that a handler can mark handled.
using System.Windows.Forms;

namespace MouseKeyboardActivityMonitor
{
    public partial class MouseEventExtArgs : MouseEventArgs
    {
        public MouseEventExtArgs(MouseButtons buttons, int clicks, int x, int y, int delta)
            : base(buttons, clicks, x, y, delta)
        {
        }

        public bool Handled { get; set; }
    }
}
