// Stand-in for the native engine's Dialux stf file reader (CMrvStfHandler open/read); no engine here.

internal unsafe partial class Module1
{
    internal static bool openStf(CMrvStfHandler* handler, string stfFile)
    {
        NativeHeap.Set(handler, "file", stfFile);
        return System.IO.File.Exists(stfFile);
    }

    internal static bool readStf(CMrvStfHandler* handler, CPrjProductArray* luminaires, CRoomDeviceArray* roomLums, CWszArray* rooms)
    {
        return handler != null && System.IO.File.Exists(NativeHeap.Get<string>(handler, "file"));
    }
}
