using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Builds the tree of the windows under a top window (the Revit main window), so that a
    /// dialog's buttons can be found by class name and position.
    /// </summary>
    public class WindowTreeBuilder
    {
        [DllImport("user32.dll")]
        private static extern IntPtr GetParent(IntPtr hwnd);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetClassName(IntPtr hwnd, StringBuilder className, int maxCount);

        [DllImport("user32.dll")]
        private static extern bool GetWindowRect(IntPtr hwnd, out RECT rect);

        private readonly IntPtr m_topWindow;

        public WindowTreeBuilder(IntPtr topWindow)
        {
            m_topWindow = topWindow;
            RootNode = createNode(topWindow);
        }

        public WindowTreeNode RootNode { get; private set; }

        /// <summary>
        /// Fills RootNode with every window under the top window, each under its direct parent.
        /// </summary>
        public void BuildAllWindowsTree()
        {
            RootNode = createNode(m_topWindow);
            addChildren(RootNode);
        }

        private void addChildren(WindowTreeNode node)
        {
            UserDefinedWin32Functions.EnumChildWindows(node.Hwnd, (hwnd, lParam) =>
            {
                // EnumChildWindows visits all descendants; only the direct children are taken
                // here, the rest come with their own parents.
                if (GetParent(hwnd) == node.Hwnd)
                    node.Nodes.Add(createNode(hwnd));
                return 1;
            }, IntPtr.Zero);
            foreach (WindowTreeNode child in node.Nodes)
                addChildren(child);
        }

        private static WindowTreeNode createNode(IntPtr hwnd)
        {
            var className = new StringBuilder(256);
            GetClassName(hwnd, className, className.Capacity);
            GetWindowRect(hwnd, out RECT rect);
            return new WindowTreeNode { Hwnd = hwnd, WindowClassName = className.ToString(), WindowRec = rect };
        }
    }
}
