using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevFittingSpaces
    {
        /// <summary>
        /// Tap spacing: the space a tap of the curve type takes on the main run and on the branch,
        /// measured on a tap the routing preferences make between the main and branch sizes.
        /// </summary>
        protected unsafe void getTapSpacing(global::CRoutePartSpacing* partSpacing)
        {
            getJunctionSpacing(partSpacing);
        }

        /// <summary>
        /// Tee spacing: the space a tee of the curve type takes on the main run (the larger of
        /// its acute and obtuse side) and on the branch, at the branch angle.
        /// </summary>
        protected unsafe void getTeeSpacing(global::CRoutePartSpacing* partSpacing)
        {
            getJunctionSpacing(partSpacing);
        }

        private unsafe void getJunctionSpacing(global::CRoutePartSpacing* partSpacing)
        {
            double acute = 0;
            double obtuse = 0;
            double branch = 0;
            MEPCurveType mainType = (mainCurveType ?? curveType).curveType;
            if (curveType.maxTeeSpace(mainType, mainBranchDimension, branchDimension, branchAngle, ref acute, ref obtuse, ref branch))
            {
                global::Module1.bbnt(partSpacing, System.Math.Max(acute, obtuse));
                global::Module1.bbnv(partSpacing, branch);
            }
        }
    }
}
