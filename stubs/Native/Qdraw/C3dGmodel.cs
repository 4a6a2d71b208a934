// Stand-in for the native engine's Qdraw::C3dGmodel (the 3D picture model a drawing fills); no engine here.

namespace Qdraw;

public partial class C3dGmodel
{
}
