// Stand-in for the native engine's CMrvXwpNetwork (the common head of a calculation network: its parts and results), which the add-in's
// C++/CLI code reaches. The calculation engine is absent: a network keeps the parts it is given, and a calculation
// reports that it did not run.

public unsafe partial struct CMrvXwpNetwork
{
    public CMrvXwp* m_first;
    public bool m_results;
    public bool m_error;

    public bool calculate(System.IntPtr window)
    {
        m_results = false;
        m_error = true;
        return false;
    }

    public CMrvXwp* find(long calcId)
    {
        for (CMrvXwp* part = m_first; part != null; part = part->m_next)
            if (part->m_calcId == calcId) return part;
        return null;
    }
}
