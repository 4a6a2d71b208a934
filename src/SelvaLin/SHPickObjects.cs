using System;
using System.Windows.Forms;

namespace SelvaLin
{
    /// <summary>
    /// The keyboard side of the undo-aware picks: Ctrl+Z during a pick that allows undo swallows
    /// the key, marks the undo and cancels the pick with an Escape, which InteractionManager turns
    /// into OperationUndoException.
    /// </summary>
    public static class SHPickObjects
    {
        public static bool bCanUndo;
        public static bool bInUodoClicked;

        public static bool PickKeyboardEventHandler(object sender, KeyEventArgs e)
        {
            if (bCanUndo && e.KeyCode == Keys.Z && (Control.ModifierKeys & Keys.Control) == Keys.Control)
            {
                bInUodoClicked = true;
                User32.PostMessage(User32.GetForegroundWindow(), User32.WM_KEYDOWN, new IntPtr((int)Keys.Escape), IntPtr.Zero);
                return false;
            }
            return true;
        }
    }
}
