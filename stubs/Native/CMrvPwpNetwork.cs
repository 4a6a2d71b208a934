// Stand-in for the native engine's CMrvPwpNetwork (a piping calculation network), which the add-in's C++/CLI code reaches. The calculation
// engine is absent: a calculation reports that it did not run, and the error is kept for the caller to ask.

public unsafe partial struct CMrvPwpNetwork
{
    public CMrvXwpNetwork xnet;

    public bool calculate(System.IntPtr window) => xnet.calculate(window);

    public bool balance(System.IntPtr window) => xnet.calculate(window);

    public bool calculationError() => xnet.m_error;

    public void showError(System.IntPtr window)
    {
    }
}
