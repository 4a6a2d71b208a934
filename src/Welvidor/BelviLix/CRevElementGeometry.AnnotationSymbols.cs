using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevElementGeometry
    {
        /// <summary>
        /// Curves of the annotation symbols nested in the element (the view info symbols of a
        /// device family), as the symbols are placed in the model.
        /// </summary>
        public List<Curve> getAnnotationSymbolCurves(Options options)
        {
            List<Curve> curves = new List<Curve>();
            foreach (Element symbol in annotationSymbols())
                curves.AddRange(new CRevElementGeometry(symbol, false).getGeometryCurves(options));
            return curves;
        }

        /// <summary>
        /// Faces of the annotation symbols nested in the element.
        /// </summary>
        public List<Face> getAnnotationSymbolFaces(Options options)
        {
            List<Face> faces = new List<Face>();
            foreach (Element symbol in annotationSymbols())
                faces.AddRange(new CRevElementGeometry(symbol, false).faces);
            return faces;
        }

        private List<Element> annotationSymbols()
        {
            List<Element> symbols = new List<Element>();
            FamilyInstance instance = m_element as FamilyInstance;
            if (instance == null)
                return symbols;
            foreach (ElementId id in instance.GetSubComponentIds())
            {
                Element sub = m_element.Document.GetElement(id);
                if (sub?.Category != null && sub.Category.CategoryType == CategoryType.Annotation)
                    symbols.Add(sub);
            }
            return symbols;
        }
    }
}
