using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Geometry;

namespace Welvidor.BelviLix.Common.Geometry
{
    /// <summary>
    /// Defines the specification of part dimensions.
    /// </summary>
    public interface IPartDimensions
    {
        /// <summary>
        /// The number of branches.
        /// </summary>
        short BranchCount { get; }

        /// <summary>
        /// The number of closed ends.
        /// </summary>
        short ClosedEndCount { get; }

        /// <summary>
        /// The extent of main dimension.
        /// </summary>
        DimensionExtent MainDimension { get; }

        /// <summary>
        /// Gets branch dimension by branch index.
        /// </summary>
        DimensionExtent BranchDimension(short branchIndex);

        /// <summary>
        /// Gets end dimension by end index.
        /// </summary>
        DimensionData EndDimension(short endIndex);
    }
}
