using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Structure;
using Welvidor.RevitCommonUtils;


namespace Welvidor.BelviLix
{
	/// <summary>
	/// Revit Document Updater to respond to modification on main dimensions of Piping products after
    /// the user has picked a location to install the product on a wall, floor, or ceiling.
	/// </summary>
    public class CRevGridInstallUpdater : CRevProductUpdater 
    {
        /// <summary>
        /// The element, face and grid keep the picked install location so later dimension changes
        /// can be placed again on the same grid.
        /// </summary>
        protected CRevElement m_elem;
        protected PlanarFace m_face;
        protected Welvidor.RevitAPI.Geometry.UVGrid m_grid;

        public CRevGridInstallUpdater(UpdaterId uId, CRevProduct productData, CRevElement elem, PlanarFace face, Welvidor.RevitAPI.Geometry.UVGrid grid)
            : base(uId, productData)
        {
            m_elem = elem;
            m_face = face;
            m_grid = grid;
        }

        public override string GetUpdaterName()
        {
            // The name is shown by Revit when it reports the updater, so changing it changes what
            // users see.
            string updaterName = "BelviLix for Revit grid installation updater";
            return updaterName;
        }
    }
}
