using System.Drawing;

namespace Welvidor.BelviLix.Common.View
{
    /// <summary>
    /// If a client object implements this interface, it can decide to capture screen point as the result of pick operation.
    /// </summary>
    /// <remarks>
    /// By default the base pick methods select a model point as the result of pick operation. However FamilyDocumentEditor
    /// supports pick of screen coordinates, and we should detect that case. This interface is my best strategy to do that.
    /// </remarks>
    public interface IScreenPointFollowUp
    {
        /// <summary>
        /// Indicates whether the screen point feature is enabled or not.
        /// </summary>
        /// <param name="p">The screen point to capture, if enabled.</param>
        /// <returns>True if the screen point has been handled, false if it should be processed as a model point.</returns>
        bool OnNewScreenPoint(Point p);
    }
}
