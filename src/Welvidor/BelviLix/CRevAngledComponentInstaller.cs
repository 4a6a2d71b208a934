/*
 * Placement helper that adds a flow-direction vector field to the shared product installation
 * workflow.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix;

public class CRevAngledComponentInstaller : CRevProductInstaller
{
    private XYZ m_flowDir;

    public CRevAngledComponentInstaller(UIDocument uiDoc, CRevProduct product)
        : base(uiDoc, product)
    {
    }
}
