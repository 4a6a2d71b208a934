// Stand-in for the native engine's trace (MTraceDebugger); writes to System.Diagnostics.Trace.
using System;
using System.Runtime.InteropServices;

internal static unsafe partial class MTraceDebugger
{
    // Tracing is on when the BELVILIX_TRACE environment variable is set.
    internal static bool IsFunctionDebugPrintOn()
    {
        return !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("BELVILIX_TRACE"));
    }

    internal static void WriteLine(uint level, char* msg)
    {
        System.Diagnostics.Trace.WriteLine(Marshal.PtrToStringUni((IntPtr)msg), level.ToString());
    }
}
