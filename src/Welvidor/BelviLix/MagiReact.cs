/*
 * Captures mouse and keyboard input on the calling thread through Windows thread hooks and routes
 * it to reactor objects. MagiThreadHook installs the hooks, turns raw hook messages into WinForms
 * event arguments and raises events; a keyboard subscriber's return value decides whether the key
 * is swallowed. MagiReact holds one hook, either created by itself (then stopped and disposed on
 * terminate) or borrowed from a caller (then only released). MagiKeyReact filters key-downs and
 * hands a digit or key text to a callback, optionally ending after the first accepted key.
 * MagiMouseReact forwards cursor positions once the cursor has moved far enough, and
 * MagiTimeMouseReact instead throttles reports with a one-shot timer.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Timers;
using Welvidor.BelviLix.Common.View;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Installs thread-local mouse and keyboard hooks on the calling thread and turns hook
    /// callbacks into mouse and key events. Each instance has its own pair of hooks, which call
    /// its own handlers; Stop removes only that instance's hooks.
    /// </summary>
    public class MagiThreadHook : IDisposable
    {
        /// <summary>
        /// A handle of 0 means the hook is not installed; Start and Stop both rely on that.
        /// </summary>
        int hMouseHook;
        int hKeyboardHook;
        /// <summary>
        /// Static, so one middle-button state is shared by every MagiThreadHook instance; it
        /// carries the held state from button-down to later move messages.
        /// </summary>
        static bool bMButtonDown;

        private const int WH_KEYBOARD = 2;
        private const int WH_MOUSE = 7;
        private const int WM_MOUSEMOVE = 0x0200;
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_LBUTTONUP = 0x0202;
        private const int WM_LBUTTONDBLCLK = 0x0203;
        private const int WM_RBUTTONDOWN = 0x0204;
        private const int WM_RBUTTONUP = 0x0205;
        private const int WM_RBUTTONDBLCLK = 0x0206;
        private const int WM_MBUTTONDOWN = 0x0207;
        private const int WM_MBUTTONUP = 0x0208;

        [DllImport("user32.dll")]
        static extern int CallNextHookEx(int idx1, int idx2, int idx3, IntPtr idx4);

        [DllImport("kernel32.dll")]
        static extern int GetCurrentThreadId();


        [DllImport("user32.dll")]
        static extern int SetWindowsHookExW(int idx1, HookProc to_hook, IntPtr idx2, int id);


        [DllImport("user32.dll")]
        static extern bool UnhookWindowsHookEx(int idx1);

        /// <summary>
        /// These fields back the public events and are invoked from the hook callbacks.
        /// </summary>
        private MouseEventHandler m_onMouseUp;
        private MouseEventHandler m_onMouseDown;
        private MouseEventHandler m_onMouseMove;
        private KeyEventHandlerMC m_keyPressDownMC;

        /// <summary>
        /// The callbacks are kept in fields so the delegates stay reachable while Windows holds
        /// pointers to them. A delegate passed only as a temporary argument could be collected
        /// while the hook is still installed.
        /// </summary>
        private HookProc MouseHookProcedure; //delegate
        private HookProc KeyboardHookProcedure; //delegate

        public MagiThreadHook()
        {
        }

        private void dispose()
        {
            Stop();
        }

        /// <summary>
        /// Only hooks whose handle is 0 are installed, so calling Start again, for example from
        /// several reactors sharing one hook, adds no duplicates. The hooks are bound to the
        /// current thread id with a null module, so they see only this thread's messages, and that
        /// thread's message processing drives the callbacks.
        /// </summary>
        public void Start()
        {
            Process process = null;
            ProcessModule cModule = null;

            process = Process.GetCurrentProcess();
            cModule = process.MainModule;
            //install Hook
            if (hMouseHook == 0)
            {
                this.MouseHookProcedure = this.MouseHookProc;
                try
                {
                    hMouseHook = SetWindowsHookExW(WH_MOUSE, this.MouseHookProcedure, (IntPtr)0, GetCurrentThreadId());
                }
                catch (Exception e) { }
                // A failed mouse hook makes Stop remove whatever is installed; the keyboard hook
                // is still attempted afterwards.
                if (hMouseHook == 0)
                {
                    Stop();
                    System.Diagnostics.Debug.Assert(false, "SetWindowsHookEx failed!");
                }
            }

            if (hKeyboardHook == 0)
            {
                this.KeyboardHookProcedure = this.KeyboardHookProc;
                try
                {
                    hKeyboardHook = SetWindowsHookExW(WH_KEYBOARD, this.KeyboardHookProcedure, (IntPtr)0, GetCurrentThreadId());
                }
                catch (Exception ex)
                { }
                // A failed keyboard hook also removes an already installed mouse hook through
                // Stop.
                if (hKeyboardHook == 0)
                {
                    Stop();
                    System.Diagnostics.Debug.Assert(false, "SetWindowsHookEx failed!");
                }
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Handles are reset to 0 even when unhooking fails, so a later Start installs fresh hooks.
        /// </summary>
        public void Stop()
        {
            bool retMouse = true;
            bool retKeyboard = true;

            if (hMouseHook != 0)
            {
                retMouse = UnhookWindowsHookEx(hMouseHook);
                hMouseHook = 0;
            }

            if (hKeyboardHook != 0)
            {
                retKeyboard = UnhookWindowsHookEx(hKeyboardHook);
                hKeyboardHook = 0;
            }

            if (!retMouse || !retKeyboard)
            {
                System.Diagnostics.Debug.Assert(false, "UnhookWindowsHookEx failed!");
            }

            GC.KeepAlive(this);
        }

        //listen mouse events
        private int MouseHookProc(int nCode, int wParam, IntPtr lParam)
        {
            int ret;
            ret = 0;

            MouseButtons button = MouseButtons.None;
            int clickCount = 0;
            MouseEventArgs e = null;
            // A negative nCode skips all processing and goes straight to CallNextHookEx, as the
            // hook convention requires.
            if (nCode >= 0)
            {
                button = MouseButtons.None;
                if (wParam == WM_MOUSEMOVE)
                {
                    // The middle-button flag set by earlier down/up messages turns a plain move
                    // into a middle-button drag.
                    if (bMButtonDown)
                    {
                        //My woe - MouseEventHandlers cannot identify middle +
                        //mouse move i.e. that is required by BelviLix navigation.
                        //Using bMButtonDown state to circumvent the problem.
                        button = MouseButtons.Middle;
                    }
                    MouseHookStruct MyMouseHookStruct1 = (MouseHookStruct)Marshal.PtrToStructure(lParam, typeof(MouseHookStruct));
                    e = new MouseEventArgs(button, 0, MyMouseHookStruct1.pt.x, MyMouseHookStruct1.pt.y, 0);
                    this.raise_OnMouseMove(this, e);
                }
                else
                {
                    // Messages not listed here leave the button as None and clickCount as 0.
                    if ((wParam == WM_LBUTTONDOWN) || (wParam == WM_LBUTTONUP))
                    {
                        button = MouseButtons.Left;
                    }
                    else if ((wParam == WM_RBUTTONDOWN) || (wParam == WM_RBUTTONUP))
                    {
                        button = MouseButtons.Right;
                    }
                    else if ((wParam == WM_MBUTTONDOWN) || (wParam == WM_MBUTTONUP))
                    {
                        button = MouseButtons.Middle;

                        if (wParam == WM_MBUTTONDOWN)
                        {
                            bMButtonDown = true;
                        }
                        if (wParam == WM_MBUTTONUP)
                        {
                            bMButtonDown = false;
                        }
                    }

                    clickCount = 0;
                    if (button != MouseButtons.None)
                    {
                        if ((wParam == WM_LBUTTONDBLCLK) || (wParam == WM_RBUTTONDBLCLK))
                        {
                            clickCount = 2;
                        }
                        else
                        {
                            clickCount = 1;
                        }
                    }

                    MouseHookStruct MyMouseHookStruct = (MouseHookStruct)Marshal.PtrToStructure(lParam, typeof(MouseHookStruct));
                    e = new MouseEventArgs(button, clickCount, MyMouseHookStruct.pt.x, MyMouseHookStruct.pt.y, 0);

                    // Down and up events are raised only for the left and right buttons;
                    // middle-button messages only update the shared flag.
                    if ((wParam == WM_LBUTTONDOWN) || (wParam == WM_RBUTTONDOWN))
                    {
                        this.raise_OnMouseDown(this, e);
                    }
                    else if ((wParam == WM_LBUTTONUP) || (wParam == WM_RBUTTONUP))
                    {
                        this.raise_OnMouseUp(this, e);
                    }
                }
            }
            // Every mouse message is passed on, so mouse input is never swallowed here.
            ret = CallNextHookEx(hMouseHook, nCode, wParam, lParam);
            GC.KeepAlive(this);
            return ret;
        }

        private int KeyboardHookProc(int nCode, int wParam, IntPtr lParam)
        {
            int ret;
            ret = 0;

            KeyEventArgs e = null;
            if (nCode >= 0)
            {
                // Bit 31 of lParam is the key transition state, 0 while pressed and 1 on release.
                // Only key-downs, including auto-repeats, reach the handlers.
                bool bLegalKey = ((lParam.ToInt64() >> 31) & 1) == 0;

                if (bLegalKey)
                {
                    // wParam carries the virtual-key code, so the resulting Keys value has no
                    // modifier bits and KeyCode equals the key itself.
                    Keys keyData = (Keys)wParam;
                    e = new KeyEventArgs(keyData);
                    int action = raise_KeyPressDownMC(this, e);
                    // Returning 1 without calling the next hook swallows the key before the rest
                    // of the chain and the window see it.
                    if (action == 1)
                    {
                        ret = 1;
                        return ret;
                    }
                }
            }
            ret = CallNextHookEx(hKeyboardHook, nCode, wParam, lParam);
            GC.KeepAlive(this);
            return ret;
        }

        //event to raise when someone listen mouse event
        protected void raise_OnMouseUp(Object value0, MouseEventArgs value1)
        {
            // Copying the delegate to a local first means a concurrent remove between the null
            // check and the call cannot leave it null.
            MouseEventHandler delegate1 = null;
            delegate1 = this.m_onMouseUp;
            if (delegate1 != null)
            {
                delegate1(value0, value1);
            }
        }

        public event MouseEventHandler OnMouseUp
        {
            // Synchronized locks this instance, so add and remove on one hook are serialized.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.m_onMouseUp = (MouseEventHandler)Delegate.Combine(this.m_onMouseUp, value);
                GC.KeepAlive(this);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.m_onMouseUp = (MouseEventHandler)Delegate.Remove(this.m_onMouseUp, value);
                GC.KeepAlive(this);
            }
        }

        #region MouseEvent
        public event MouseEventHandler OnMouseDown
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.m_onMouseDown = (MouseEventHandler)Delegate.Combine(this.m_onMouseDown, value);
                GC.KeepAlive(this);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.m_onMouseDown = (MouseEventHandler)Delegate.Remove(this.m_onMouseDown, value);
                GC.KeepAlive(this);
            }
        }

        protected void raise_OnMouseDown(Object value0, MouseEventArgs value1)
        {
            MouseEventHandler delegate1 = null;
            delegate1 = this.m_onMouseDown;
            if (delegate1 != null)
            {
                delegate1(value0, value1);
            }
        }

        public event MouseEventHandler OnMouseMove
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.m_onMouseMove = (MouseEventHandler)Delegate.Combine(this.m_onMouseMove, value);
                GC.KeepAlive(this);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.m_onMouseMove = (MouseEventHandler)Delegate.Remove(this.m_onMouseMove, value);
                GC.KeepAlive(this);
            }
        }

        protected void raise_OnMouseMove(Object value0, MouseEventArgs value1)
        {
            MouseEventHandler delegate1 = null;
            delegate1 = this.m_onMouseMove;
            if (delegate1 != null)
            {
                delegate1(value0, value1);
            }
        }
        #endregion

        public event KeyEventHandlerMC KeyPressDownMC
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.m_keyPressDownMC = (KeyEventHandlerMC)Delegate.Combine(this.m_keyPressDownMC, value);
                GC.KeepAlive(this);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.m_keyPressDownMC = (KeyEventHandlerMC)Delegate.Remove(this.m_keyPressDownMC, value);
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// With several subscribers, the multicast call returns only the last handler's result;
        /// with none it returns 0, which lets the key pass.
        /// </summary>
        protected int raise_KeyPressDownMC(Object value0, KeyEventArgs value1)
        {
            KeyEventHandlerMC delegate1 = null;
            delegate1 = this.m_keyPressDownMC;
            if (delegate1 != null)
            {
                int ret = delegate1(value0, value1);
                GC.KeepAlive(this);
                return ret;
            }
            else
            {
                GC.KeepAlive(this);
                return 0;
            }
        }

        /// <summary>
        /// There is no finalizer, so work happens only on the disposing path; Stop removes the
        /// hooks.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            if (A_0)
            {
                this.dispose();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }

    public class MagiReact : IDisposable
    {
        /// <summary>
        /// True only when the constructor created the hook; it decides whether terminate stops and
        /// disposes the hook or just drops it.
        /// </summary>
        protected bool m_ownsThreadHook;
        protected MagiThreadHook m_threadHook;

        private void dispose()
        {
            terminate();
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            if (A_0)
            {
                this.dispose();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// The null check makes terminate repeatable, so a second call does nothing. A borrowed
        /// hook keeps running for its owner.
        /// </summary>
        public virtual void terminate()
        {
            if (m_threadHook == null)
            {
                return;
            }

            // Only a hook this reactor created is stopped; Stop() removes that hook's own pair.
            if (m_ownsThreadHook)
            {
                m_threadHook.Stop();
                m_threadHook?.Dispose();

                m_threadHook = null;
            }
            else
            {
                //Not created - just release.
                m_threadHook = null;
            }
        }

        /// <summary>
        /// A null argument creates a private hook. The hook is not started here; the start
        /// factories start it after subscribing.
        /// </summary>
        protected MagiReact(MagiThreadHook th)
        {
            if (th == null)
            {
                m_threadHook = new MagiThreadHook();
                m_ownsThreadHook = true;
            }
            else
            {
                m_threadHook = th;
                m_ownsThreadHook = false;
            }
        }
    }

    public class MagiKeyReact : MagiReact
    {
        /// <summary>
        /// These are return values for KeyboardHookProc: 0 lets the key continue and 1 swallows it.
        /// </summary>
        private const int ACTION_PROPAGATE = 0;
        private const int ACTION_EAT = 1;

        private List<Keys> m_acceptableKeys;
        private Func<Keys, bool> m_keyCheck;
        private Func<string, bool> m_onKeyAction;
        private Func<double, bool> m_onNbrKeyAction;
        /// <summary>
        /// When set, the reactor terminates itself the first time the callback returns true.
        /// </summary>
        private bool m_oneShot;
        /// <summary>
        /// Set while the callback runs, so key messages that arrive re-entrantly during it pass
        /// through unhandled.
        /// </summary>
        private bool m_pending;

        /// <summary>
        /// Digit-only variant: the callback receives the digit as a double, and the type-based
        /// filter is not used.
        /// </summary>
        public static MagiKeyReact start(Func<double, bool> onKeyAction, [MarshalAs(UnmanagedType.U1)] bool oneShot, MagiThreadHook th)
        {
            MagiKeyReact ret = null;

            ret = new MagiKeyReact(th, KeyReactType.NumberKey);

            ret.m_onNbrKeyAction = onKeyAction;
            ret.m_threadHook.KeyPressDownMC += ret.handleNumberKeyPress;
            ret.m_oneShot = oneShot;

            ret.m_threadHook.Start();
            return ret;
        }

        public static MagiKeyReact start(Func<double, bool> onKeyAction, [MarshalAs(UnmanagedType.U1)] bool oneShot)
        {
            MagiKeyReact ret = null;
            ret = MagiKeyReact.start(onKeyAction, oneShot, null);
            return ret;
        }

        /// <summary>
        /// The type picks the key filter; a KeyList reactor accepts nothing until acceptableKeys is
        /// filled.
        /// </summary>
        public static MagiKeyReact start(KeyReactType type, Func<string, bool> onKeyAction, [MarshalAs(UnmanagedType.U1)] bool oneShot, MagiThreadHook th)
        {
            MagiKeyReact ret = null;

            ret = new MagiKeyReact(th, type);

            ret.m_threadHook.KeyPressDownMC += ret.handleKeyPress;
            ret.m_onKeyAction = onKeyAction;
            ret.m_oneShot = oneShot;

            ret.m_threadHook.Start();
            return ret;
        }

        public static MagiKeyReact start(KeyReactType type, Func<string, bool> onKeyAction, [MarshalAs(UnmanagedType.U1)] bool oneShot)
        {
            MagiKeyReact ret = null;
            ret = MagiKeyReact.start(type, onKeyAction, oneShot, null);
            return ret;
        }

        /// <summary>
        /// Both handlers are removed whichever was subscribed; removing a delegate that is not in
        /// the list leaves it unchanged.
        /// </summary>
        public override void terminate()
        {
            if (m_threadHook == null)
            {
                return;
            }

            m_threadHook.KeyPressDownMC -= handleKeyPress;
            m_threadHook.KeyPressDownMC -= handleNumberKeyPress;

            //close down regardless of whether the thread hook is
            //ours or taken from outside. The owner
            //can recreate it if needed.
            base.terminate();
        }

        /// <summary>
        /// Read only by the KeyList filter; it starts as an empty list from the constructor.
        /// </summary>
        public List<Keys> acceptableKeys
        {
            get
            {
                return this.m_acceptableKeys;
            }

            set
            {
                this.m_acceptableKeys = value;
            }
        }

        private MagiKeyReact(MagiThreadHook th, KeyReactType type)
            : base(th)
        {
            bool flag = false;
            try
            {
                m_oneShot = false;
                m_pending = false;

                acceptableKeys = new List<Keys>();

                if (type == KeyReactType.ArrowKey)
                {
                    m_keyCheck = isArrowKey;
                    flag = true;
                }
                else if (type == KeyReactType.NumberKey)
                {
                    m_keyCheck = isNumberKey;
                    flag = true;
                }
                else if (type == KeyReactType.KeyList)
                {
                    m_keyCheck = isAcceptableKey;
                    flag = true;
                }
                else
                {
                    flag = true;
                }
            }
            finally
            {
                // flag stays false only if the try block throws, and then the base cleanup
                // terminates the reactor before the exception leaves the constructor.
                if (!flag)
                {
                    base.Dispose(true);
                }
            }
        }

        private int handleKeyPress(Object sender, KeyEventArgs e)
        {
            int ret = ACTION_PROPAGATE;
            if (m_pending)
            {
                return ret;
            }

            // For every key that passes the filter, valueOfKey produces a value, so such a key is
            // always swallowed, even when the callback returns false.
            if (m_keyCheck(e.KeyCode))
            {
                // Sure to have something since isArrowKey passed.
                string keyAsString = null;
                if (valueOfKey(e.KeyCode, ref keyAsString))
                {
                    try
                    {
                        // Just assumes keyDown. Timers not used.
                        // Just one key at a time.
                        m_pending = true;
                        bool bTurnOff = m_onKeyAction(keyAsString);
                        // terminate can run inside the hook callback; the raise already holds its
                        // delegate copy, so the current call still completes.
                        if (bTurnOff && m_oneShot)
                        {
                            // One key only interesting.
                            terminate();
                        }
                    }
                    finally
                    {
                        m_pending = false;
                    }

                    ret = ACTION_EAT;
                }
            }
            return ret;
        }

        private int handleNumberKeyPress(Object sender, KeyEventArgs e)
        {
            int ret = ACTION_PROPAGATE;
            if (m_pending)
            {
                return ret;
            }

            if (isNumberKey(e.KeyCode))
            {
                // Sure to have something since isNbrKey passed.
                int numberValue = -1;
                if (valueOfNumberKey(e.KeyCode, ref numberValue))
                {
                    try
                    {
                        // Just assumes keyDown. Timers not used.
                        // Just one key at a time.
                        m_pending = true;
                        // A digit key is passed as a double, so D5 or NumPad5 becomes 5.0.
                        bool bTurnOff = m_onNbrKeyAction((double)numberValue);
                        if (bTurnOff && m_oneShot)
                        {
                            // One key only interesting.
                            terminate();
                        }
                    }
                    finally
                    {
                        m_pending = false;
                    }
                    ret = ACTION_EAT;
                }
            }
            return ret;
        }

        /// <summary>
        /// Top-row and numeric-keypad digits are both accepted, each as a consecutive range of Keys
        /// values.
        /// </summary>
        private bool isNumberKey(Keys key)
        {
            bool ret = false;

            if (((int)key >= (int)Keys.D0 && (int)key <= (int)Keys.D9) ||
                 ((int)key >= (int)Keys.NumPad0 && (int)key <= (int)Keys.NumPad9))
            {
                ret = true;
            }
            else
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Left, Up, Right and Down are consecutive Keys values, so one range check covers all four
        /// arrows.
        /// </summary>
        private bool isArrowKey(Keys key)
        {
            bool ret = false;

            if ((int)key >= (int)Keys.Left && (int)key <= (int)Keys.Down)
            {
                ret = true;
            }
            else
            {
                ret = false;
            }
            return ret;
        }

        private bool isAcceptableKey(Keys key)
        {
            bool ret = false;

            // A null list accepts no key.
            if (acceptableKeys != null && acceptableKeys.Contains(key))
            {
                GC.KeepAlive(this);
                ret = true;
            }
            else
            {
                ret = false;
            }
            return ret;
        }

        //Input argument key must be checked to fullfill isNumberKey test.
        private bool valueOfNumberKey(Keys key, ref int numberValue)
        {
            bool ret = false;

            numberValue = -1;
            if ((int)key >= (int)Keys.D0 && (int)key <= (int)Keys.D9)
            {
                numberValue = (int)key - (int)Keys.D0;
                ret = true;
            }
            else if ((int)key >= (int)Keys.NumPad0 && (int)key <= (int)Keys.NumPad9)
            {
                numberValue = (int)key - (int)Keys.NumPad0;
                ret = true;
            }
            else
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Digits become their numeral text, and any other key becomes its enum name via "G", so
        /// Keys.Up gives "Up".
        /// </summary>
        private bool valueOfKey(Keys key, ref string asStr)
        {
            bool ret = false;

            if (isNumberKey(key))
            {
                int val = -1;

                if (valueOfNumberKey(key, ref val))
                {
                    asStr = val.ToString();
                    GC.KeepAlive(this);
                    ret = true;
                }
            }
            else
            {
                asStr = key.ToString("G");
                GC.KeepAlive(this);
                ret = true;
            }
            return ret;
        }
    }

    public class MagiMouseReact : MagiReact
    {
        /// <summary>
        /// Only the time-based subclass reads this flag; the pixel variant ignores it.
        /// </summary>
        private bool m_forceUpdateOnce;
        protected short m_movementThreshold; //Default to 2 pixels. The granularity of movements in Revit is about 1 'pixel'.
        protected Point m_currentPos;
        protected IScreenPointFollowUp m_mouseMoveHandler;
        protected MouseReactType m_reactType;

        /// <summary>
        /// A null handler throws before any reactor or hook is created. The start position is
        /// seeded from the cursor, so the first move is measured against where the cursor was at
        /// start.
        /// </summary>
        public static MagiMouseReact start(IScreenPointFollowUp handler, MagiThreadHook th, MouseReactType type)
        {
            MagiMouseReact ret = null;

            if (handler == null)
            {
                throw new ArgumentNullException("handler");
            }

            if (type == MouseReactType.Time)
            {
                ret = new MagiTimeMouseReact(th);
            }
            else
            {
                ret = new MagiMouseReact(th);
            }

            ret.m_mouseMoveHandler = handler;
            ret.m_currentPos = Cursor.Position;
            ret.m_threadHook.OnMouseMove += ret.onMouseMove;
            ret.m_threadHook.Start();
            return ret;
        }

        public static MagiMouseReact start(IScreenPointFollowUp handler, MouseReactType type)
        {
            MagiMouseReact ret = null;
            ret = MagiMouseReact.start(handler, null, type);
            return ret;
        }

        public static MagiMouseReact start(IScreenPointFollowUp handler, MagiThreadHook th)
        {
            MagiMouseReact ret = MagiMouseReact.start(handler, th, MouseReactType.Pixels);
            return ret;
        }

        public static MagiMouseReact start(IScreenPointFollowUp handler)
        {
            MagiMouseReact ret = null;
            ret = MagiMouseReact.start(handler, null, MouseReactType.Pixels);
            return ret;
        }

        public virtual void setMovementThreshold(short thresholdVal)
        {
            m_movementThreshold = thresholdVal;
        }

        public override void terminate()
        {
            if (m_threadHook == null)
            {
                return;
            }

            m_threadHook.OnMouseMove -= onMouseMove;

            //close down regardless of whether the thread hook is
            //ours or taken from outside. The owner
            //can recreate it if needed.
            base.terminate();
        }

        public bool forceUpdateOnce
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.m_forceUpdateOnce;
            }

            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this.m_forceUpdateOnce = value;
            }
        }

        protected MagiMouseReact(MagiThreadHook th)
            : base(th)
        {
            bool flag = false;
            try
            {
                m_movementThreshold = 2;
                m_reactType = MouseReactType.Pixels;
                forceUpdateOnce = false;
                flag = true;
            }
            finally
            {
                if (!flag)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// The cursor position is read directly instead of from the event arguments. m_currentPos
        /// changes only when a point is reported, so small moves add up until they pass the
        /// threshold.
        /// </summary>
        protected virtual void onMouseMove(Object sender, MouseEventArgs e)
        {
            Point rp = Cursor.Position;

            // The comparison is strictly greater, so with the default of 2 a move of exactly 2 is
            // not reported. The handler's return value is ignored here.
            if (CRevGeomUtils.distanceOf(m_currentPos, rp) > this.m_movementThreshold)
            {
                m_currentPos = rp;
                m_mouseMoveHandler.OnNewScreenPoint(rp);
            }
            GC.KeepAlive(this);
        }
    }

    /// <summary>
    /// Reuses m_movementThreshold as a timer interval in milliseconds; reports are rate-limited by
    /// time instead of by distance.
    /// </summary>
    public class MagiTimeMouseReact : MagiMouseReact
    {
        private bool m_updateAllowed;
        private System.Timers.Timer m_moveTimer;

        public MagiTimeMouseReact(MagiThreadHook th)
            : base(th)
        {
            bool flag = false;
            try
            {
                //No pixels.
                m_movementThreshold = 60;
                m_reactType = MouseReactType.Time;

                m_updateAllowed = true;
                // AutoReset is false, so each Start yields one Elapsed, which reopens the update
                // gate.
                m_moveTimer = new System.Timers.Timer((double)m_movementThreshold);

                m_moveTimer.Elapsed += OnTimedEvent;
                m_moveTimer.AutoReset = false;
                GC.KeepAlive(this);
                flag = true;
            }
            finally
            {
                if (!flag)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// The value is also the timer interval in milliseconds; a zero or negative value makes the
        /// Interval setter throw ArgumentException.
        /// </summary>
        public override void setMovementThreshold(short thresholdVal)
        {
            m_movementThreshold = thresholdVal;
            if (m_moveTimer != null)
            {
                m_moveTimer.Interval = (double)m_movementThreshold;
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// The base call first unsubscribes from mouse moves, so no move can restart the timer
        /// afterwards. Removing Elapsed then keeps a pending tick from reopening the gate.
        /// </summary>
        public override void terminate()
        {
            base.terminate();
            if (m_moveTimer != null)
            {
                m_moveTimer.Stop();
                m_moveTimer.Elapsed -= OnTimedEvent;
            }
            GC.KeepAlive(this);
        }

        protected override void onMouseMove(Object sender, MouseEventArgs e)
        {
            Point currentPos = Cursor.Position;
            if (m_updateAllowed)
            {
                // forceUpdateOnce lets a point through even when the cursor has not moved.
                if (forceUpdateOnce || m_currentPos.Equals(currentPos) == false)
                {
                    m_updateAllowed = false;
                    try
                    {
                        m_currentPos = currentPos;
                        bool bHandled = m_mouseMoveHandler.OnNewScreenPoint(currentPos);
                        // The force flag clears only when the handler reports success. If it is
                        // true and the handler returns false, the flag stays true and the next
                        // allowed move is sent again.
                        forceUpdateOnce = (forceUpdateOnce && (bHandled == false));
                    }
                    finally
                    {
                        // Starting the timer in finally means a throwing handler does not leave
                        // updates blocked for good.
                        if (m_moveTimer != null)
                        {
                            m_moveTimer.Start();
                        }
                    }
                }
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Runs on a thread-pool thread and only reopens the gate. Moves during the closed window
        /// are dropped, not queued, and the first move after it is reported.
        /// </summary>
        private void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            m_updateAllowed = true;
        }
    }
}
