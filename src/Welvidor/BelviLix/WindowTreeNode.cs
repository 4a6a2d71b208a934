using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// A window in a window tree: its handle, class name, screen rectangle and child windows.
    /// A new node has no handle.
    /// </summary>
    public class WindowTreeNode
    {
        public WindowTreeNode()
        {
            Hwnd = IntPtr.Zero;
            WindowClassName = string.Empty;
            Nodes = new List<WindowTreeNode>();
        }

        public IntPtr Hwnd { get; set; }

        public string WindowClassName { get; set; }

        public RECT WindowRec { get; set; }

        public List<WindowTreeNode> Nodes { get; }
    }
}
