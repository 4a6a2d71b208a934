namespace Welvidor.BelviLix.Common.Geometry.OperationArea
{
    /// <summary>
    /// Defines the shapes available for operation area.
    /// </summary>
    public enum OperationAreaShape
    {
        Circle = 0,
        Sector = 1,
        Diamond = 2,
        Rectangle = 3,
        /// <summary>
        /// Undefined is 4, not zero, so a default-initialised shape is Circle rather than
        /// Undefined.
        /// </summary>
        Undefined = 4,
    }

    /// <summary>
    /// Defines the drawing order of multiple operation areas.
    /// </summary>
    public enum OperationAreaSequenceOrder
    {
        /// <summary>
        /// Numbering starts at one, so zero is not a defined order.
        /// </summary>
        First = 1, //draw overlapped area firts
        Second = 2,
        Third = 3
    };

    public enum OperationAreaDomain
    {
        Electrical = 0,
        Sprinkler = 1
    };
}
