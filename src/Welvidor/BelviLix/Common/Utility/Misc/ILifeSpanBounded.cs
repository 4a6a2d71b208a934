using System;

namespace Welvidor.BelviLix.Common.Utility.Misc
{
    /// <summary>
    /// Defines an abstract class that has life span bounds. For example Revit Element that has created and modified time bounds.
    /// </summary>
    public interface ILifeSpanBounded
    {
        /// <summary>
        /// Raised when life span begins, like object is created.
        /// </summary>
        event EventHandler LifeSpanStarted;

        /// <summary>
        /// Raised as life span ended, like object is freed or disposed.
        /// </summary>
        event EventHandler LifeSpanEnded;
    }
}
