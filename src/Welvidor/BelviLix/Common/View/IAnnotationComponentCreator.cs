using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace Welvidor.BelviLix.Common.View
{
    /// <summary>
    /// Provides methods to create annoation using custom geometry.
    /// </summary>
    public interface IAnnotationComponentCreator
    {
        /// <summary>
        /// Creates component to the specified view.
        /// </summary>
        Autodesk.Revit.DB.Element CreateComponent(Autodesk.Revit.DB.View v, AnnotationComponentShape shape, AnnotationComponentPoints points);

        /// <summary>
        /// Creates component to the specified view.
        /// </summary>
        Autodesk.Revit.DB.Element CreateComponents(Autodesk.Revit.DB.View v, AnnotationComponentShape shape, List<AnnotationComponentPoints> points);
    }
}
