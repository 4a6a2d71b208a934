// Replaces the MouseKeyboardActivityMonitor library (not served by NuGet): the global mouse hook listener; the stand-in host has no system mouse, so no move is ever reported.
using System;

namespace MouseKeyboardActivityMonitor
{
    public partial class MouseHookListener
    {
        public MouseHookListener(WinApi.GlobalHooker hooker)
        {
        }

        /// <summary>Raised for each mouse move; a handler may set Handled to swallow it.</summary>
#pragma warning disable CS0067
        public event EventHandler<MouseEventExtArgs> MouseMoveExt;
#pragma warning restore CS0067
    }
}
