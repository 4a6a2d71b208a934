namespace Welvidor.BelviLix.Common.View
{
    /// <summary>
    /// Base of the annotation handlers that an IAnnotationFactory creates.
    /// </summary>
    public abstract class AnnotationBase
    {
    }
}
