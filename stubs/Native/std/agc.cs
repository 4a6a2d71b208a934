// Stand-in for the native engine's std::agc (struct), which the add-in's C++/CLI code reaches; no engine here.

namespace std;

public unsafe partial struct agc
{
    public void* _Myfirst;
    public void* _Mylast;
    public void* _Myend;
}
