using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevDetailedElement
    {
        // Placement of the element's symbol geometry: its first geometry instance, else identity.
        public Transform transform
        {
            get
            {
                GeometryInstance gi = new CRevElementGeometry(this.element, false).geometryInstance;
                return gi != null ? gi.Transform : Transform.Identity;
            }
        }

        // Placement of the symbol geometry of the insulation on this element.
        public Transform insulationTransform
        {
            get
            {
                InsulationLiningBase ins = this.insulationInstance;
                GeometryInstance gi = ins != null ? new CRevElementGeometry(ins, false).geometryInstance : null;
                return gi != null ? gi.Transform : Transform.Identity;
            }
        }
    }
}
