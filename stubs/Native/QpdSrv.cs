// Stand-in for QpdSrv's native engine functions (plain); the native engine can't be had.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal static unsafe partial class QpdSrv
{
    internal static void getAvailableUILanguageIds(ref short[] ids)
    {
        ids = new short[] { (short)System.Globalization.CultureInfo.CurrentUICulture.LCID };
    }

    internal static void getUILanguageName(short id, ref string name)
    {
        name = new System.Globalization.CultureInfo(id).NativeName;
    }
}
