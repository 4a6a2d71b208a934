// Stand-in for the native engine's CMrvVersionInfo (a data or program version: year, version, release), which the add-in's C++/CLI code reaches.

public unsafe partial struct CMrvVersionInfo
{
    public int m_major;
    public int m_minor;
    public int m_base;
    public int m_sub;

    public int majorRevision() => m_major;

    public int minorRevision() => m_minor;

    public int baseRevision() => m_base;

    public void assign(CMrvVersionInfo* other) => this = *other;

    /// True when this version is not older than the other, leaving the sub revision out.
    public bool cmpIgnoreSub(CMrvVersionInfo* other)
    {
        if (m_major != other->m_major) return m_major > other->m_major;
        if (m_minor != other->m_minor) return m_minor > other->m_minor;
        return m_base >= other->m_base;
    }
}
