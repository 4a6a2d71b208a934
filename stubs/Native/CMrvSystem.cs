// Stand-in for the native engine's CMrvSystem (a building system: piping, air, electrical), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CMrvSystem
{
    public System.IntPtr vmt;
    public CWsz name;
    public int m_iSystemClassification;
    public int m_sysId;
    public int m_type;
    public systemGroupId m_group;
    public CWsz m_description;
    public CWsz m_classificationDescription;
    public CWsz m_typeName;

    public string m_sDescription => m_description.ToString();

    public string m_sSystemClassificationDescription => m_classificationDescription.ToString();

    public int sysId() => m_sysId;

    public int getType() => m_type;

    public int classification() => m_iSystemClassification;
}
