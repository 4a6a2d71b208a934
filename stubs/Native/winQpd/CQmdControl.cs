// Stand-in for the native engine's winQpd::CQmdControl (the 3D preview control put into a container); no renderer here: it shows nothing.
using System;
using System.Windows.Forms;
using Qdraw;

namespace winQpd;

public partial class CQmdControl
{
    private readonly Control parent;

    public CQmdControl(Control container)
    {
        parent = container;
        if (parent != null) parent.SizeChanged += handleParentSizeChanged;
    }

    public void viewModel(C3dGeometry geom, bool resetView, bool keepDirection) => parent?.Invalidate();

    public void zoom(float factor) => parent?.Invalidate();

    public void enableLeftBtnRotate()
    {
    }

    public void disableLeftBtnRotate()
    {
    }

    public void enableTextInRenderedMode()
    {
    }

    public virtual void reset() => parent?.Invalidate();

    public virtual void handleParentSizeChanged(object sender, EventArgs e) => parent?.Invalidate();
}
