// Stand-in for the native engine's Qdraw::C3dGeometry (3D picture of a product model), which the add-in's C++/CLI code reaches; no engine here.
using System.IO;

namespace Qdraw;

public partial class C3dGeometry
{
    /// <summary>True once the view looks along the default direction.</summary>
    public bool DefaultViewDirection { get; private set; }

    public void setDefaultViewDirection()
    {
        DefaultViewDirection = true;
    }

    /// <summary>
    /// Draws the picture as a PNG into stream. Without the engine no product model is loaded into a
    /// geometry, so there is nothing to draw: the stream stays as it is and the answer is false.
    /// </summary>
    public bool drawPng(ref MemoryStream stream, int width, int height)
    {
        return false;
    }
}
