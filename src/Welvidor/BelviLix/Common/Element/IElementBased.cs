using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Common.Element
{
    /// <summary>
    /// Common interface for element wrappers exposing the underlying api element through a common interface.
    /// </summary>
    public interface IElementBased
    {
        /// <summary>
        /// Gets underlying API element. Applications are free to downcast to the specific element type.
        /// </summary>
        Autodesk.Revit.DB.Element ApiElement { get; }
    }
}
