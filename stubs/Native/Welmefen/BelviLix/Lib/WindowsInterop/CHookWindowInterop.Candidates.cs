// Stand-in for the native engine's Welmefen::BelviLix::Lib::WindowsInterop::CHookWindowInterop: the pick candidates the hook window has seen (element id, point in feet).
using System;
using System.Collections.Generic;

namespace Welmefen.BelviLix.Lib.WindowsInterop;

public static unsafe partial class CHookWindowInterop
{
    public static List<Tuple<long, double, double, double>> candidates(CHookWindow* window)
    {
        return new List<Tuple<long, double, double, double>>(NativeHeap.Get(window, "candidates", Array.Empty<Tuple<long, double, double, double>>()));
    }
}
