// Stand-in for the native engine's duct network balancing calls (CMrvDwpNetwork), as for the piping network; no engine here.

public unsafe partial struct CMrvDwpNetwork
{
    public bool balance(System.IntPtr window) => xnet.calculate(window);

    public bool calculationError() => xnet.m_error;

    public void showError(System.IntPtr window)
    {
    }
}
