/*
 * Captures schematic elements as an assembly of positions relative to a reference point and writes
 * it out as XML. The constructor turns the primary family instance, and each other family
 * instance, text note or detail curve, into an assembly item through symbolOf, textOf or lineOf.
 * Each of these stores its positions as offsets from the reference point. getXmlString serialises
 * the finished assembly through SaveToString.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevSchematicAssembly
    {
        /// <summary>Used by the XML reader.</summary>
        public CRevSchematicAssembly()
        {
        }

        /// <summary>
        /// The assembly of the given schematic elements around the reference point: the primary
        /// symbol and the other symbols, texts and detail lines, each with its offset from the
        /// point. Elements of other kinds are left out.
        /// </summary>
        public CRevSchematicAssembly(Element primaryElement, List<Element> elements, XYZ referencePoint)
        {
            // A primary element that is not a family instance gives a null primary symbol.
            this.primaryElement = symbolOf(primaryElement as FamilyInstance, referencePoint);
            this.elements = new List<CRevAssemblyElement>();
            foreach (Element element in elements)
            {
                // Skipping the primary element's id keeps it from being stored a second time; with
                // a null primary element no id is skipped.
                if (element == null || element.Id == primaryElement?.Id)
                    continue;
                CRevAssemblyElement item = null;
                if (element is FamilyInstance instance)
                    item = symbolOf(instance, referencePoint);
                else if (element is TextNote note)
                    item = textOf(note, referencePoint);
                else if (element is DetailCurve curve)
                    item = lineOf(curve, referencePoint);
                if (item != null)
                    this.elements.Add(item);
            }
        }

        /// <summary>The assembly as XML text; null when it cannot be written.</summary>
        public string getXmlString()
        {
            string xml;
            // xml is only returned when SaveToString reports success.
            return SaveToString(out xml) ? xml : null;
        }

        private static CRevAssemblySymbol symbolOf(FamilyInstance instance, XYZ referencePoint)
        {
            if (instance == null)
                return null;
            CRevAssemblySymbol symbol = new CRevAssemblySymbol();
            symbol.rfaName = instance.Symbol.FamilyName;
            LocationPoint location = instance.Location as LocationPoint;
            // Without a point location the offset and rotation keep their default values.
            if (location != null)
            {
                // Example: a point at (10,5,0) with the reference point at (4,5,0) gives the
                // offset (6,0,0).
                symbol.offset = new CRevXYZ(location.Point.Subtract(referencePoint));
                symbol.rotation = location.Rotation;
            }
            symbol.handOrientation = new CRevXYZ(instance.HandOrientation);
            symbol.faceOrientation = new CRevXYZ(instance.FacingOrientation);
            symbol.handFlipped = instance.HandFlipped;
            symbol.facingFlipped = instance.FacingFlipped;
            return symbol;
        }

        private static CRevAssemblyText textOf(TextNote note, XYZ referencePoint)
        {
            CRevAssemblyText text = new CRevAssemblyText();
            text.text = note.Text;
            // A missing type element gives a null type name instead of an exception.
            text.typeName = note.Document.GetElement(note.GetTypeId())?.Name;
            text.offset = new CRevXYZ(note.Coord.Subtract(referencePoint));
            text.xyzRotation = new CRevXYZ(note.BaseDirection);
            text.width = note.Width;
            return text;
        }

        private static CRevAssemblyLine lineOf(DetailCurve detailCurve, XYZ referencePoint)
        {
            Curve curve = detailCurve.GeometryCurve;
            CRevAssemblyLine line = new CRevAssemblyLine();
            line.lineStyle = detailCurve.LineStyle?.Name;
            line.isBound = curve.IsBound;
            // offset holds the first end point and endPoint1Offset the second, both relative to
            // the reference point.
            line.offset = new CRevXYZ(curve.GetEndPoint(0).Subtract(referencePoint));
            line.endPoint1Offset = new CRevXYZ(curve.GetEndPoint(1).Subtract(referencePoint));
            if (curve is Arc arc)
            {
                line.arcRadius = arc.Radius;
                // With normalized set to true, 0.5 is the parameter midway along the arc, so this
                // third point fixes which arc runs through the two ends.
                line.pointOnArc = new CRevXYZ(arc.Evaluate(0.5, true).Subtract(referencePoint));
            }
            return line;
        }
    }
}
