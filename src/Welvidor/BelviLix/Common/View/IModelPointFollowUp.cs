using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix.Common.View
{
    /// <summary>
    /// Provides backup interface to follow up for events that has no built-in methods to query new model point.
    /// </summary>
    public interface IModelPointFollowUp
    {
        /// <summary>
        /// Gets the view to which the model point is related.
        /// </summary>
        Autodesk.Revit.DB.View View { get; }

        /// <summary>
        /// Gets the underlying UIView.
        /// </summary>
        UIView UIView { get; }

        /// <summary>
        /// Notifies that a new model point has been set as a result of a pick operation.
        /// </summary>
        /// <param name="p">The model point computed from the model on which the user selected a point.</param>
        void OnNewModelPoint(XYZ p);
    }
}
