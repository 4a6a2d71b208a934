/*
 * Forwards trace messages to the native trace debugger. Each message is formatted if needed,
 * copied into unmanaged UTF-16 memory, passed on with its level cast to uint, and then freed. The
 * overloads without a level use Note. Nothing is written when the message or format is null or
 * when native debug printing is off.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Welvidor.BelviLix.Interop.Utils
{
    /// <summary>
    /// class to trace stuff
    /// </summary>
    public static class MTrace
    {
        #region Public methods

        /// <summary>
        /// Actual trace log method
        /// </summary>
        /// <param name="level">Trace level</param>
        /// <param name="format">String format</param>
        /// <param name="args">Arguments</param>
        public static unsafe void WriteLine(MTraceLevel level, string format, params object[] args)
        {
            if (format == null)
            {
                return;
            }
            // The native switch is checked before formatting, so no string.Format or unmanaged
            // allocation happens while tracing is off.
            if (MTraceDebugger.IsFunctionDebugPrintOn() == false)
            {
                return;
            }
            // string.Format throws FormatException when the format names more arguments than were
            // given, for example "{0} {1}" with one argument. This happens before the allocation,
            // so no unmanaged memory is held.
            IntPtr nativeMsg = Marshal.StringToHGlobalUni(string.Format(format, args));
            try
            {
                MTraceDebugger.WriteLine((uint)level, (char*)nativeMsg.ToPointer());
            }
            finally
            {
                // FreeHGlobal runs in finally, so the unmanaged copy is released even if the
                // native write throws.
                Marshal.FreeHGlobal(nativeMsg);
            }
        }

        public static unsafe void WriteLine(MTraceLevel level, string msg)
        {
            if (msg == null)
            {
                return;
            }
            if (MTraceDebugger.IsFunctionDebugPrintOn() == false)
            {
                return;
            }
            IntPtr nativeMsg = Marshal.StringToHGlobalUni(msg);
            try
            {
                MTraceDebugger.WriteLine((uint)level, (char*)nativeMsg.ToPointer());
            }
            finally
            {
                Marshal.FreeHGlobal(nativeMsg);
            }
        }

        /// <summary>
        /// Default level note
        /// </summary>
        /// <param name="format">String format</param>
        /// <param name="args">Arguments</param>
        public static void WriteLine(string format, params object[] args)
        {
            WriteLine(Note, format, args);
        }

        /// <summary>
        /// Default level note
        /// </summary>
        /// <param name="msg">Message string</param>
        public static void WriteLine(string msg)
        {
            WriteLine(Note, msg);
        }

        #endregion Public methods

        #region Trace level static accessors

        public static readonly MTraceLevel Error = MTraceLevel.Error;
        public static readonly MTraceLevel Warning = MTraceLevel.Warning;
        public static readonly MTraceLevel Note = MTraceLevel.Note;

        #endregion Trace level static accessors
    }
}
