using Autodesk.Revit.DB;
using Welvidor.RevitAPI.View;
using System;

namespace Welvidor.BelviLix.Common.View
{
    /// <summary>
    /// Factory class to create any class derived from AnnotationBase class.
    /// The annotation types are generated using configuration items defined in config.xml
    /// </summary>
    public interface IAnnotationFactory
    {
        /// <summary>
        /// Creates handler for any class derived from AnnotationBase class using element id predifined in config.
        /// </summary>
        /// <typeparam name="T">Type of annotation to create, for example AnnotationAngularDimension.</typeparam>
        /// <param name="v">Revit view.</param>
        /// <param name="options">Additional options that are for each annotation item options option type.</param>
        T CreateAnnotation<T>(Autodesk.Revit.DB.View v, Object options) where T : AnnotationBase;           
    }
}
