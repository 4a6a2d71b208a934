namespace Welvidor.BelviLix.Common.View
{
    /// <summary>
    /// The points from which an IAnnotationComponentCreator places one annotation component.
    /// </summary>
    public class AnnotationComponentPoints
    {
    }
}
