// Stand-in for the native engine's Qdraw::C3dGeometry (3D preview geometry and its renderer); no renderer here: pictures come out blank.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Qdraw;

public partial class C3dGeometry : IDisposable
{
    private C3dGmodel model;
    private Color background = Color.White;

    public void setPictureModel(C3dGmodel pictureModel) => model = pictureModel;

    public void setViewMode(viewMode viewMode)
    {
    }

    public void setViewAngle(float horizontal, float vertical)
    {
    }

    public void setDefaultViewDirection()
    {
    }

    public void useOriginalPictureOrigin()
    {
    }

    public void calculatePictureModel()
    {
    }

    public void enableTextVisibilityInRenderedMode(bool enable)
    {
    }

    public void setRenderBkgColor(int r, int g, int b) => background = Color.FromArgb(r, g, b);

    // Writes a PNG of the given size in the background colour (no renderer draws the model) and rewinds the stream.
    public bool drawPng(ref MemoryStream stream, int width, int height)
    {
        stream ??= new MemoryStream();
        using (Bitmap bmp = new Bitmap(width, height))
        {
            using (Graphics g = Graphics.FromImage(bmp)) g.Clear(background);
            bmp.Save(stream, ImageFormat.Png);
        }
        stream.Position = 0;
        return model != null;
    }

    public void Dispose() => model = null;
}
