/*
 * Wraps the Revit selection calls PickObject, PickObjects and PickPoint so that mouse and keyboard
 * hooks are installed on the calling thread for the length of each pick, with the keyboard handler
 * from SHPickObjects attached. Every wrapper follows the same order: subscribe the handler, start
 * the hooks, store canUndo in SHPickObjects.bCanUndo, run the Revit pick, then stop the hooks on
 * success and on every exception path. A cancelled pick is turned into OperationUndoException when
 * SHPickObjects.bInUodoClicked is set; otherwise the cancellation is rethrown. SHThreadHook keeps
 * its hook handles in static fields, so all instances share a single pair of hooks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using Welvidor.BelviLix;
using OperationCanceledException = Autodesk.Revit.Exceptions.OperationCanceledException;

namespace SelvaLin
{
    /// <summary>
    /// Thrown by the InteractionManager wrappers instead of Revit's OperationCanceledException when
    /// a pick was cancelled while SHPickObjects.bInUodoClicked was set. This lets callers tell an
    /// undo request apart from an ordinary cancel.
    /// </summary>
    public class OperationUndoException : Exception
    {
        public OperationUndoException()
        {
        }
    }

    /// <summary>
    /// Static wrappers over Selection. Each overload forwards its arguments unchanged to the
    /// matching Revit overload and differs from the others only in that one call.
    /// </summary>
    public class InteractionManager
    {
        /// <summary>
        /// Picks a single object using both a filter and a status prompt, and returns Revit's
        /// reference. A user cancel surfaces as OperationUndoException or
        /// OperationCanceledException, as handled below. Any other exception is rethrown after the
        /// hooks are stopped.
        /// </summary>
        public static Reference PickObject(Selection selection, ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt, [MarshalAs(UnmanagedType.U1)] bool canUndo, int licStyle)
        {
            Reference reference = null;
            Exception ex = null;
            OperationCanceledException ex2 = null;
            // Each call creates a new SHThreadHook, but its hook handles are static. If hooks are
            // already installed, Start installs nothing new, and the Stop calls below remove the
            // shared hooks.
            var sHThreadHook = new SHThreadHook();
            // The handler is attached before Start, so it is in place from the first hooked key
            // event.
            sHThreadHook.KeyPress += new KeyEventHandlerExt(SHPickObjects.PickKeyboardEventHandler);
            sHThreadHook.Start();
            // The undo permission is kept in static state on SHPickObjects. It is not reset when
            // this method returns, so it holds until the next wrapper call overwrites it.
            SHPickObjects.bCanUndo = canUndo;
            reference = null;
            try
            {
                // Blocks until the user picks or cancels, and the hooks stay active for this whole
                // interval.
                reference = selection.PickObject(objectType, selectionFilter, statusPrompt);
            }
            catch (OperationCanceledException ex3)
            {
                ex2 = ex3;
                // The hooks are stopped before deciding which exception to throw, so they never
                // outlive the pick.
                sHThreadHook.Stop();
                if (SHPickObjects.bInUodoClicked)
                {
                    // The flag is cleared before throwing, so a later ordinary cancel is not
                    // reported as an undo.
                    SHPickObjects.bInUodoClicked = false;
                    throw new OperationUndoException();
                }
                // Plain cancel: the Revit exception object caught above goes back to the caller.
                throw ex2;
            }
            catch (Exception ex4)
            {
                // Any other failure also stops the hooks before propagating.
                // OperationCanceledException is caught first above, so it never reaches this
                // clause.
                ex = ex4;
                sHThreadHook.Stop();
                throw ex;
            }
            // Success path: the hooks are removed only after Revit has returned the reference.
            sHThreadHook.Stop();
            return reference;
        }

        /// <summary>
        /// Same sequence as the overload above, without a status prompt.
        /// </summary>
        public static Reference PickObject(Selection selection, ObjectType objectType, ISelectionFilter selectionFilter, [MarshalAs(UnmanagedType.U1)] bool canUndo, int licStyle)
        {
            Reference reference = null;
            Exception ex = null;
            OperationCanceledException ex2 = null;
            var sHThreadHook = new SHThreadHook();
            sHThreadHook.KeyPress += new KeyEventHandlerExt(SHPickObjects.PickKeyboardEventHandler);
            sHThreadHook.Start();
            SHPickObjects.bCanUndo = canUndo;
            reference = null;
            try
            {
                reference = selection.PickObject(objectType, selectionFilter);
            }
            catch (OperationCanceledException ex3)
            {
                ex2 = ex3;
                sHThreadHook.Stop();
                if (SHPickObjects.bInUodoClicked)
                {
                    SHPickObjects.bInUodoClicked = false;
                    throw new OperationUndoException();
                }
                throw ex2;
            }
            catch (Exception ex4)
            {
                ex = ex4;
                sHThreadHook.Stop();
                throw ex;
            }
            sHThreadHook.Stop();
            return reference;
        }

        /// <summary>
        /// Same sequence without a selection filter, so Revit's own rules for objectType decide
        /// what can be picked.
        /// </summary>
        public static Reference PickObject(Selection selection, ObjectType objectType, string statusPrompt, [MarshalAs(UnmanagedType.U1)] bool canUndo, int licStyle)
        {
            Reference reference = null;
            Exception ex = null;
            OperationCanceledException ex2 = null;
            var sHThreadHook = new SHThreadHook();
            sHThreadHook.KeyPress += new KeyEventHandlerExt(SHPickObjects.PickKeyboardEventHandler);
            sHThreadHook.Start();
            SHPickObjects.bCanUndo = canUndo;
            reference = null;
            try
            {
                reference = selection.PickObject(objectType, statusPrompt);
            }
            catch (OperationCanceledException ex3)
            {
                ex2 = ex3;
                sHThreadHook.Stop();
                if (SHPickObjects.bInUodoClicked)
                {
                    SHPickObjects.bInUodoClicked = false;
                    throw new OperationUndoException();
                }
                throw ex2;
            }
            catch (Exception ex4)
            {
                ex = ex4;
                sHThreadHook.Stop();
                throw ex;
            }
            sHThreadHook.Stop();
            return reference;
        }

        /// <summary>
        /// Same sequence with only the object type passed to Revit.
        /// </summary>
        public static Reference PickObject(Selection selection, ObjectType objectType, [MarshalAs(UnmanagedType.U1)] bool canUndo, int licStyle)
        {
            Reference reference = null;
            Exception ex = null;
            OperationCanceledException ex2 = null;
            var sHThreadHook = new SHThreadHook();
            sHThreadHook.KeyPress += new KeyEventHandlerExt(SHPickObjects.PickKeyboardEventHandler);
            sHThreadHook.Start();
            SHPickObjects.bCanUndo = canUndo;
            reference = null;
            try
            {
                reference = selection.PickObject(objectType);
            }
            catch (OperationCanceledException ex3)
            {
                ex2 = ex3;
                sHThreadHook.Stop();
                if (SHPickObjects.bInUodoClicked)
                {
                    SHPickObjects.bInUodoClicked = false;
                    throw new OperationUndoException();
                }
                throw ex2;
            }
            catch (Exception ex4)
            {
                ex = ex4;
                sHThreadHook.Stop();
                throw ex;
            }
            sHThreadHook.Stop();
            return reference;
        }

        /// <summary>
        /// Multi-pick variant. pPreSelected is passed to Revit as the initial selection, and the
        /// list Revit returns is handed back unchanged. Cancel and error handling match the
        /// PickObject wrappers, including the undo flag check.
        /// </summary>
        public static IList<Reference> PickObjects(Selection selection, ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt, IList<Reference> pPreSelected, [MarshalAs(UnmanagedType.U1)] bool canUndo, int licStyle)
        {
            IList<Reference> result = null;
            Exception ex = null;
            OperationCanceledException ex2 = null;
            var sHThreadHook = new SHThreadHook();
            sHThreadHook.KeyPress += new KeyEventHandlerExt(SHPickObjects.PickKeyboardEventHandler);
            sHThreadHook.Start();
            SHPickObjects.bCanUndo = canUndo;
            result = null;
            try
            {
                result = selection.PickObjects(objectType, selectionFilter, statusPrompt, pPreSelected);
            }
            catch (OperationCanceledException ex3)
            {
                ex2 = ex3;
                sHThreadHook.Stop();
                if (SHPickObjects.bInUodoClicked)
                {
                    SHPickObjects.bInUodoClicked = false;
                    throw new OperationUndoException();
                }
                throw ex2;
            }
            catch (Exception ex4)
            {
                ex = ex4;
                sHThreadHook.Stop();
                throw ex;
            }
            sHThreadHook.Stop();
            return result;
        }

        /// <summary>
        /// Multi-pick with a filter and prompt but no preselection; otherwise identical to the
        /// overload above.
        /// </summary>
        public static IList<Reference> PickObjects(Selection selection, ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt, [MarshalAs(UnmanagedType.U1)] bool canUndo, int licStyle)
        {
            IList<Reference> result = null;
            Exception ex = null;
            OperationCanceledException ex2 = null;
            var sHThreadHook = new SHThreadHook();
            sHThreadHook.KeyPress += new KeyEventHandlerExt(SHPickObjects.PickKeyboardEventHandler);
            sHThreadHook.Start();
            SHPickObjects.bCanUndo = canUndo;
            result = null;
            try
            {
                result = selection.PickObjects(objectType, selectionFilter, statusPrompt);
            }
            catch (OperationCanceledException ex3)
            {
                ex2 = ex3;
                sHThreadHook.Stop();
                if (SHPickObjects.bInUodoClicked)
                {
                    SHPickObjects.bInUodoClicked = false;
                    throw new OperationUndoException();
                }
                throw ex2;
            }
            catch (Exception ex4)
            {
                ex = ex4;
                sHThreadHook.Stop();
                throw ex;
            }
            sHThreadHook.Stop();
            return result;
        }

        /// <summary>
        /// Multi-pick with only a prompt; no filter is applied.
        /// </summary>
        public static IList<Reference> PickObjects(Selection selection, ObjectType objectType, string statusPrompt, [MarshalAs(UnmanagedType.U1)] bool canUndo, int licStyle)
        {
            IList<Reference> result = null;
            Exception ex = null;
            OperationCanceledException ex2 = null;
            var sHThreadHook = new SHThreadHook();
            sHThreadHook.KeyPress += new KeyEventHandlerExt(SHPickObjects.PickKeyboardEventHandler);
            sHThreadHook.Start();
            SHPickObjects.bCanUndo = canUndo;
            result = null;
            try
            {
                result = selection.PickObjects(objectType, statusPrompt);
            }
            catch (OperationCanceledException ex3)
            {
                ex2 = ex3;
                sHThreadHook.Stop();
                if (SHPickObjects.bInUodoClicked)
                {
                    SHPickObjects.bInUodoClicked = false;
                    throw new OperationUndoException();
                }
                throw ex2;
            }
            catch (Exception ex4)
            {
                ex = ex4;
                sHThreadHook.Stop();
                throw ex;
            }
            sHThreadHook.Stop();
            return result;
        }

        /// <summary>
        /// Multi-pick with a filter and no prompt.
        /// </summary>
        public static IList<Reference> PickObjects(Selection selection, ObjectType objectType, ISelectionFilter selectionFilter, [MarshalAs(UnmanagedType.U1)] bool canUndo, int licStyle)
        {
            IList<Reference> result = null;
            Exception ex = null;
            OperationCanceledException ex2 = null;
            var sHThreadHook = new SHThreadHook();
            sHThreadHook.KeyPress += new KeyEventHandlerExt(SHPickObjects.PickKeyboardEventHandler);
            sHThreadHook.Start();
            SHPickObjects.bCanUndo = canUndo;
            result = null;
            try
            {
                result = selection.PickObjects(objectType, selectionFilter);
            }
            catch (OperationCanceledException ex3)
            {
                ex2 = ex3;
                sHThreadHook.Stop();
                if (SHPickObjects.bInUodoClicked)
                {
                    SHPickObjects.bInUodoClicked = false;
                    throw new OperationUndoException();
                }
                throw ex2;
            }
            catch (Exception ex4)
            {
                ex = ex4;
                sHThreadHook.Stop();
                throw ex;
            }
            sHThreadHook.Stop();
            return result;
        }

        /// <summary>
        /// Multi-pick with only the object type.
        /// </summary>
        public static IList<Reference> PickObjects(Selection selection, ObjectType objectType, [MarshalAs(UnmanagedType.U1)] bool canUndo, int licStyle)
        {
            IList<Reference> result = null;
            Exception ex = null;
            OperationCanceledException ex2 = null;
            var sHThreadHook = new SHThreadHook();
            sHThreadHook.KeyPress += new KeyEventHandlerExt(SHPickObjects.PickKeyboardEventHandler);
            sHThreadHook.Start();
            SHPickObjects.bCanUndo = canUndo;
            result = null;
            try
            {
                result = selection.PickObjects(objectType);
            }
            catch (OperationCanceledException ex3)
            {
                ex2 = ex3;
                sHThreadHook.Stop();
                if (SHPickObjects.bInUodoClicked)
                {
                    SHPickObjects.bInUodoClicked = false;
                    throw new OperationUndoException();
                }
                throw ex2;
            }
            catch (Exception ex4)
            {
                ex = ex4;
                sHThreadHook.Stop();
                throw ex;
            }
            sHThreadHook.Stop();
            return result;
        }

        /// <summary>
        /// Point pick with snap settings and a prompt. Unlike the PickObject and PickObjects
        /// wrappers, subscribing the handler and starting the hooks happen inside the try. A
        /// failure there therefore also goes through the Stop-and-rethrow path.
        /// </summary>
        public static XYZ PickPoint(Selection selection, ObjectSnapTypes snapSettings, string statusPrompt, [MarshalAs(UnmanagedType.U1)] bool canUndo, int licStyle)
        {
            XYZ result = null;
            Exception ex = null;
            OperationCanceledException ex2 = null;
            result = null;
            var sHThreadHook = new SHThreadHook();
            try
            {
                sHThreadHook.KeyPress += new KeyEventHandlerExt(SHPickObjects.PickKeyboardEventHandler);
                sHThreadHook.Start();
                SHPickObjects.bCanUndo = canUndo;
                result = selection.PickPoint(snapSettings, statusPrompt);
            }
            catch (OperationCanceledException ex3)
            {
                ex2 = ex3;
                sHThreadHook.Stop();
                if (SHPickObjects.bInUodoClicked)
                {
                    SHPickObjects.bInUodoClicked = false;
                    throw new OperationUndoException();
                }
                throw ex2;
            }
            catch (Exception ex4)
            {
                ex = ex4;
                sHThreadHook.Stop();
                throw ex;
            }
            sHThreadHook.Stop();
            return result;
        }

        /// <summary>
        /// Point pick with a prompt and no snap settings; the structure matches the overload above.
        /// </summary>
        public static XYZ PickPoint(Selection selection, string statusPrompt, [MarshalAs(UnmanagedType.U1)] bool canUndo, int licStyle)
        {
            XYZ result = null;
            Exception ex = null;
            OperationCanceledException ex2 = null;
            result = null;
            var sHThreadHook = new SHThreadHook();
            try
            {
                sHThreadHook.KeyPress += new KeyEventHandlerExt(SHPickObjects.PickKeyboardEventHandler);
                sHThreadHook.Start();
                SHPickObjects.bCanUndo = canUndo;
                result = selection.PickPoint(statusPrompt);
            }
            catch (OperationCanceledException ex3)
            {
                ex2 = ex3;
                sHThreadHook.Stop();
                if (SHPickObjects.bInUodoClicked)
                {
                    SHPickObjects.bInUodoClicked = false;
                    throw new OperationUndoException();
                }
                throw ex2;
            }
            catch (Exception ex4)
            {
                ex = ex4;
                sHThreadHook.Stop();
                throw ex;
            }
            sHThreadHook.Stop();
            return result;
        }

        /// <summary>
        /// Point pick with snap settings and no prompt.
        /// </summary>
        public static XYZ PickPoint(Selection selection, ObjectSnapTypes snapSettings, [MarshalAs(UnmanagedType.U1)] bool canUndo, int licStyle)
        {
            XYZ result = null;
            Exception ex = null;
            OperationCanceledException ex2 = null;
            result = null;
            var sHThreadHook = new SHThreadHook();
            try
            {
                sHThreadHook.KeyPress += new KeyEventHandlerExt(SHPickObjects.PickKeyboardEventHandler);
                sHThreadHook.Start();
                SHPickObjects.bCanUndo = canUndo;
                result = selection.PickPoint(snapSettings);
            }
            catch (OperationCanceledException ex3)
            {
                ex2 = ex3;
                sHThreadHook.Stop();
                if (SHPickObjects.bInUodoClicked)
                {
                    SHPickObjects.bInUodoClicked = false;
                    throw new OperationUndoException();
                }
                throw ex2;
            }
            catch (Exception ex4)
            {
                ex = ex4;
                sHThreadHook.Stop();
                throw ex;
            }
            sHThreadHook.Stop();
            return result;
        }

        /// <summary>
        /// Point pick with no extra arguments passed to Revit.
        /// </summary>
        public static XYZ PickPoint(Selection selection, [MarshalAs(UnmanagedType.U1)] bool canUndo, int licStyle)
        {
            XYZ result = null;
            Exception ex = null;
            OperationCanceledException ex2 = null;
            result = null;
            var sHThreadHook = new SHThreadHook();
            try
            {
                sHThreadHook.KeyPress += new KeyEventHandlerExt(SHPickObjects.PickKeyboardEventHandler);
                sHThreadHook.Start();
                SHPickObjects.bCanUndo = canUndo;
                result = selection.PickPoint();
            }
            catch (OperationCanceledException ex3)
            {
                ex2 = ex3;
                sHThreadHook.Stop();
                if (SHPickObjects.bInUodoClicked)
                {
                    SHPickObjects.bInUodoClicked = false;
                    throw new OperationUndoException();
                }
                throw ex2;
            }
            catch (Exception ex4)
            {
                ex = ex4;
                sHThreadHook.Stop();
                throw ex;
            }
            sHThreadHook.Stop();
            return result;
        }
    }

    public partial class SHThreadHook : IDisposable
    {
        /// <summary>
        /// Events raised by the mouse hook procedure, with the cursor position in the event
        /// arguments. KeyPress is a KeyEventHandlerExt whose bool result is passed back through
        /// raise_KeyPress.
        /// </summary>
        public event MouseEventHandler OnMouseUp;
        public event MouseEventHandler OnMouseDown;
        public event MouseEventHandler OnMouseMove;
        public event KeyEventHandlerExt KeyPress;

        /// <summary>
        /// The hook handles are static and shared by every instance, and zero means not installed.
        /// Start checks them before installing and Stop resets them to zero, so hooks from
        /// different instances are never stacked.
        /// </summary>
        private static int hMouseHook;
        private static int hKeyboardHook;
        /// <summary>
        /// Windows message codes and hook type codes, all assigned in the static constructor.
        /// </summary>
        private static int WM_MOUSEMOVE;
        private static int WM_LBUTTONDOWN;
        private static int WM_RBUTTONDOWN;
        private static int WM_MBUTTONDOWN;
        private static int WM_LBUTTONUP;
        private static int WM_RBUTTONUP;
        private static int WM_MBUTTONUP;
        private static int WM_LBUTTONDBLCLK;
        private static int WM_RBUTTONDBLCLK;
        private static int WM_MBUTTONDBLCLK;
        private static int WM_KEYDOWN;
        private static int WM_KEYUP;
        private static int WM_SYSKEYDOWN;
        private static int WM_SYSKEYUP;
        private static int WH_MOUSE;
        private static int WH_KEYBOARD;
        private static int WH_KEYBOARD_LL;

        /// <summary>
        /// The delegates are kept in fields so they stay reachable while native code holds a
        /// pointer to them. A delegate held only in a local could be collected while its hook is
        /// still installed.
        /// </summary>
        private HookProc MouseHookProcedure;
        private HookProc KeyboardHookProcedure;

        /// <summary>
        /// The mouse message codes are written as offsets from WM_LBUTTONDBLCLK (515). For example,
        /// WM_LBUTTONDOWN = 515 - 2 = 513, WM_RBUTTONUP = 515 + 2 = 517 and WM_MOUSEMOVE = 515 - 3
        /// = 512. Both handles start at zero, meaning no hook is installed.
        /// </summary>
        static SHThreadHook()
        {
            WH_KEYBOARD_LL = 13;
            WH_KEYBOARD = 2;
            WH_MOUSE = 7;
            WM_SYSKEYUP = 261;
            WM_SYSKEYDOWN = 260;
            WM_KEYUP = 257;
            WM_KEYDOWN = 256;
            WM_MBUTTONDBLCLK = 515 + 6;
            WM_RBUTTONDBLCLK = 515 + 3;
            WM_LBUTTONDBLCLK = 515;
            WM_MBUTTONUP = 515 + 5;
            WM_RBUTTONUP = 515 + 2;
            WM_LBUTTONUP = 515 - 1;
            WM_MBUTTONDOWN = 515 + 4;
            WM_RBUTTONDOWN = 515 + 1;
            WM_LBUTTONDOWN = 515 - 2;
            WM_MOUSEMOVE = 515 - 3;
            hMouseHook = 0;
            hKeyboardHook = 0;
        }

        /// <summary>
        /// Called from Dispose(true); unhooking is the only resource this class releases.
        /// </summary>
        private void DisposeHooks()
        {
            Stop();
        }

        /// <summary>
        /// Installs the mouse hook and then the keyboard hook, each only if its static handle is
        /// zero. Both are tied to the current thread id, so only that thread's input reaches the
        /// hook procedures.
        /// </summary>
        public void Start()
        {
            var currentProcess = Process.GetCurrentProcess();
            var currentModule = currentProcess.MainModule;
            if (hMouseHook == 0)
            {
                MouseHookProcedure = new HookProc(MouseHookProc);
                try
                {
                    // Passes the hook type, the delegate, a null module handle and the current
                    // thread id. Exceptions are swallowed here, and failure is detected by the
                    // handle staying zero.
                    hMouseHook = Module1.SetWindowsHookEx(WH_MOUSE, MouseHookProcedure, IntPtr.Zero, Module1.GetCurrentThreadId());
                }
                catch (Exception)
                {
                }
                // On failure, Stop removes whatever hooks are installed, including a keyboard hook
                // left from an earlier Start. The keyboard step below still runs afterwards.
                if (hMouseHook == 0)
                {
                    Stop();
                }
            }
            if (hKeyboardHook == 0)
            {
                KeyboardHookProcedure = new HookProc(KeyboardHookProc);
                try
                {
                    // Same call shape as the mouse hook, with the keyboard hook type and
                    // KeyboardHookProcedure.
                    hKeyboardHook = Module1.SetWindowsHookEx(WH_KEYBOARD, KeyboardHookProcedure, IntPtr.Zero, Module1.GetCurrentThreadId());
                }
                catch (Exception)
                {
                }
                // A failed keyboard hook also triggers Stop, which removes the mouse hook
                // installed just above, so a keyboard failure leaves no hooks.
                if (hKeyboardHook == 0)
                {
                    Stop();
                }
            }
        }

        /// <summary>
        /// Unhooks each nonzero handle and sets it back to zero, so a second call does nothing.
        /// Because the handles are static, calling this on any instance removes hooks installed
        /// through another instance.
        /// </summary>
        public void Stop()
        {
            if (hMouseHook != 0)
            {
                Module1.UnhookWindowsHookEx(hMouseHook);
                hMouseHook = 0;
            }
            if (hKeyboardHook != 0)
            {
                Module1.UnhookWindowsHookEx(hKeyboardHook);
                hKeyboardHook = 0;
            }
            // Keeps this instance, and with it the hook delegates, reachable at least until the
            // hooks are removed.
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Mouse hook callback. A negative nCode skips all processing and goes straight to the next
        /// hook. Otherwise the data at lParam is read as a MouseHookStruct, and its point becomes
        /// the X and Y of the MouseEventArgs.
        /// </summary>
        private int MouseHookProc(int nCode, int wParam, IntPtr lParam)
        {
            if (nCode >= 0)
            {
                var buttons = MouseButtons.None;
                int clicks;
                if (wParam == WM_MOUSEMOVE)
                {
                    // Move messages raise OnMouseMove with no button, zero clicks and the cursor
                    // position.
                    MouseHookStruct mouseHookStruct1 = (MouseHookStruct)Marshal.PtrToStructure(lParam, typeof(MouseHookStruct));
                    MouseEventArgs e = new MouseEventArgs(MouseButtons.None, 0, mouseHookStruct1.pt.x, mouseHookStruct1.pt.y, 0);
                    OnMouseMove?.Invoke(this, e);
                }
                else
                {
                    // Only left and right down and up messages map to a button. Anything else,
                    // including middle-button messages, leaves buttons as None.
                    switch (wParam)
                    {
                        case var @case when @case == WM_LBUTTONDOWN:
                        case var case1 when case1 == WM_LBUTTONUP:
                            buttons = MouseButtons.Left;
                            break;
                        case var case2 when case2 == WM_RBUTTONDOWN:
                        case var case3 when case3 == WM_RBUTTONUP:
                            buttons = MouseButtons.Right;
                            break;
                    }
                    // clicks stays 0 whenever no button was mapped.
                    clicks = 0;
                    if (buttons != MouseButtons.None)
                    {
                        switch (wParam)
                        {
                            case var case5 when case5 == WM_LBUTTONDBLCLK:
                            case var case6 when case6 == WM_RBUTTONDBLCLK:
                                clicks = 2;
                                break;
                            default:
                                clicks = 1;
                                break;
                        }
                    }
                    MouseHookStruct mouseHookStruct = (MouseHookStruct)Marshal.PtrToStructure(lParam, typeof(MouseHookStruct));
                    MouseEventArgs e = new MouseEventArgs(buttons, clicks, mouseHookStruct.pt.x, mouseHookStruct.pt.y, 0);
                    // Down messages raise OnMouseDown and up messages raise OnMouseUp. Other
                    // messages raise nothing here but still reach CallNextHookEx below.
                    switch (wParam)
                    {
                        case var case8 when case8 == WM_LBUTTONDOWN:
                        case var case9 when case9 == WM_RBUTTONDOWN:
                            OnMouseDown?.Invoke(this, e);
                            break;
                        case var case10 when case10 == WM_LBUTTONUP:
                        case var case11 when case11 == WM_RBUTTONUP:
                            OnMouseUp?.Invoke(this, e);
                            break;
                    }
                }
            }
            // Every message, handled or not, is passed on to the next hook using the stored static
            // handle. Its return value is returned unchanged.
            int returnValue = Module1.CallNextHookEx(hMouseHook, nCode, wParam, lParam);
            GC.KeepAlive(this);
            return returnValue;
        }

        /// <summary>
        /// The raise helpers invoke their event directly with the given sender and arguments, and
        /// do nothing when no handler is attached.
        /// </summary>
        [SpecialName]
        protected void raise_OnMouseUp(object value0, MouseEventArgs value1)
        {
            OnMouseUp?.Invoke(value0, value1);
        }

        [SpecialName]
        protected void raise_OnMouseDown(object value0, MouseEventArgs value1)
        {
            OnMouseDown?.Invoke(value0, value1);
        }

        [SpecialName]
        protected void raise_OnMouseMove(object value0, MouseEventArgs value1)
        {
            OnMouseMove?.Invoke(value0, value1);
        }

        /// <summary>
        /// Returns the handler's result, or true when no KeyPress handler is attached. With several
        /// handlers attached, the delegate invocation returns the last handler's result.
        /// </summary>
        [SpecialName]
        [return: MarshalAs(UnmanagedType.U1)]
        public bool raise_KeyPress(object sender, KeyEventArgs e)
        {
            if (KeyPress != null)
            {
                bool returnValue = KeyPress(sender, e);
                GC.KeepAlive(this);
                return returnValue;
            }
            GC.KeepAlive(this);
            return true;
        }

        /// <summary>
        /// Only the disposing path unhooks; with false, nothing is released.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                DisposeHooks();
            }
        }

        /// <summary>
        /// Unhooks through Dispose(true), then suppresses finalization for this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
