/*
 * Lists the shapes an annotation component can take: line, dashed line, and arc.
 */
namespace Welvidor.BelviLix.Common.View
{
    public enum AnnotationComponentShape
    {
        Line = 0,
        LineDashed = 1,
        Arc = 2,        
    };
}
