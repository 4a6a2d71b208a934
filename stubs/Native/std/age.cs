// Stand-in for the native engine's std::age (struct), which the add-in's C++/CLI code reaches; no engine here.

namespace std;

public unsafe partial struct age
{
    public void* _Myfirst;
    public void* _Mylast;
    public void* _Myend;
}
