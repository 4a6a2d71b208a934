// Stand-in for the native engine's version parsing (plain): "year.version.release.sub" into a new version info; missing or unreadable parts are 0.

internal static unsafe partial class VersionNative
{
    internal static CMrvVersionInfo* fromString(string text)
    {
        CMrvVersionInfo* v = NativeHeap.New<CMrvVersionInfo>();
        string[] parts = (text ?? string.Empty).Split('.');
        int part(int i) => i < parts.Length && int.TryParse(parts[i].Trim(), out int n) ? n : 0;
        v->m_major = part(0);
        v->m_minor = part(1);
        v->m_base = part(2);
        v->m_sub = part(3);
        return v;
    }
}
