// Stand-in for the native engine's Qdraw::C3dGmodel (the 3D picture model a drawing fills); no engine here: it keeps the boxes it is given.
using System.Collections.Generic;

namespace Qdraw;

public partial class C3dGmodel
{
    private readonly List<double[]> boxes = new List<double[]>();

    public void addBox(double x0, double y0, double z0, double x1, double y1, double z1) => boxes.Add(new[] { x0, y0, z0, x1, y1, z1 });
}
