// Stand-in for the native engine's piping network sizing call with its flags (CMrvPwpNetwork); no engine here.

public unsafe partial struct CMrvPwpNetwork
{
    public bool calculate(System.IntPtr window, bool a1, bool a2, bool a3) => xnet.calculate(window);
}
