using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Common.View
{
    /// <summary>
    /// Snap system interface. There can be more than one snapper active. Each snapper 
    /// uses another snapper's results to access the base point(s).
    /// There can be also snappers that don't depend on any other snapper's results.
    /// </summary>
    public interface ISnapping
    {   
        /// <summary>
        /// Snapper must get the base point of some other snapper object.
        /// Snapper will return null if there is no given point to snap to.
        /// </summary>
        XYZ BasePoint { get; set; }

        /// <summary>
        /// Snaps the given point and returns result.
        /// </summary>
        /// <param name="pt">The new point to snap.</param>
        /// <returns>Snapped point if event is valid.</returns>
        XYZ Snap(XYZ pt);
    }
}
