// Stand-in for the native engine's CQpdDuctSize (a duct size: round or rectangular), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CQpdDuctSize
{
    public float m_width;
    public float m_height;
    public bool m_circular;

    public bool get_dimensionIsCircular() => m_circular;

    public float get_dimensionWidth() => m_width;

    public float get_dimensionHeight() => m_height;
}
