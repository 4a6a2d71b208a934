// Stand-in for the native array installer (CRevArrayInstallation), whose element rotations the C++/CLI glue (Module1) keeps in a std::vector, 56 bytes each.
using System.Runtime.InteropServices;

public unsafe partial struct CRevArrayInstallation
{
    [StructLayout(LayoutKind.Sequential, Size = 56)]
    public struct CElementRotation
    {
    }
}
