/*
 * Describes a schematic assembly in XML form: one primary symbol plus an ordered list of text,
 * line, symbol and detail-line elements, each a CRevAssemblyElement subclass. The classes are
 * property bags over private fields, mapped to short XML attribute and element names.
 * XmlSerializer creates them through their public parameterless constructors and fills them by
 * those names. The symbol and detail-line constructors set installationType to their own kinds.
 * The detail-line class also overrides fetchFamilySymbol to find its symbol by rfaName and
 * typeName among families the caller supplies.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Welvidor.RevitAPI;
using Welvidor.BelviLix.Common.Data.Serialization;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// A placed symbol. rfaName, rotation and the two flip flags are written as attributes of the
    /// Symbol element. The hand and face orientation vectors are written as child elements.
    /// </summary>
    [XmlRoot(ElementName = "Symbol")]
    public class CRevAssemblySymbol : CRevAssemblyElement
    {
        public CRevAssemblySymbol()
        {
            // The kind is set in the constructor, which XmlSerializer also runs. Symbols read back
            // from XML therefore carry the same installationType as symbols built in code.
            installationType = AssemInstallationTypeEnum.AssemSymbol;
        }

        string rfaNameValue;
        double rotationValue;
        CRevXYZ handOrientationValue;
        CRevXYZ faceOrientationValue;
        bool handFlippedValue;
        bool facingFlippedValue;

        [XmlAttribute(AttributeName = "Rfa")]
        public string rfaName
        {
            get { return rfaNameValue; }
            set { rfaNameValue = value; }
        }

        [XmlAttribute(AttributeName = "Rot")]
        public double rotation
        {
            get { return rotationValue; }
            set { rotationValue = value; }
        }

        /// <summary>
        /// This is a child element rather than an attribute because CRevXYZ is a complex type, and
        /// XmlSerializer can only put simple values in attributes.
        /// </summary>
        [XmlElement(ElementName = "HandO")]
        public CRevXYZ handOrientation
        {
            get { return handOrientationValue; }
            set { handOrientationValue = value; }
        }

        [XmlElement(ElementName = "FaceO")]
        public CRevXYZ faceOrientation
        {
            get { return faceOrientationValue; }
            set { faceOrientationValue = value; }
        }

        [XmlAttribute(AttributeName = "HFlip")]
        public bool handFlipped
        {
            get { return handFlippedValue; }
            set { handFlippedValue = value; }
        }

        [XmlAttribute(AttributeName = "FFlip")]
        public bool facingFlipped
        {
            get { return facingFlippedValue; }
            set { facingFlippedValue = value; }
        }
    }

    /// <summary>
    /// A detail line made from a family symbol. Beyond the orientation and flip values it shares
    /// with CRevAssemblySymbol, it records typeName to pick a type within the family, an endpoint
    /// offset, and three CRevBoolLenght values for gap, arc1 and arc2.
    /// </summary>
    [XmlRoot(ElementName = "MCDLine")]
    public class CRevAssemblyMCDetailLine : CRevAssemblyElement
    {
        public CRevAssemblyMCDetailLine()
        {
            installationType = AssemInstallationTypeEnum.AssemMCLine;
        }

        string rfaNameValue;
        string typeNameValue;
        CRevXYZ endPoint1OffsetValue;
        CRevBoolLenght gapValue;
        CRevBoolLenght arc1Value;
        CRevBoolLenght arc2Value;
        CRevXYZ handOrientationValue;
        CRevXYZ faceOrientationValue;
        bool handFlippedValue;
        bool facingFlippedValue;

        [XmlAttribute(AttributeName = "Rfa")]
        public string rfaName
        {
            get { return rfaNameValue; }
            set { rfaNameValue = value; }
        }

        [XmlAttribute(AttributeName = "Type")]
        public string typeName
        {
            get { return typeNameValue; }
            set { typeNameValue = value; }
        }

        [XmlElement(ElementName = "EndP1")]
        public CRevXYZ endPoint1Offset
        {
            get { return endPoint1OffsetValue; }
            set { endPoint1OffsetValue = value; }
        }

        /// <summary>
        /// gap, arc1 and arc2 share one type, but each is written as its own child element: Gap,
        /// Arc1 or Arc2. A null value is left out of the XML.
        /// </summary>
        [XmlElement(ElementName = "Gap")]
        public CRevBoolLenght gap
        {
            get { return gapValue; }
            set { gapValue = value; }
        }

        [XmlElement(ElementName = "Arc1")]
        public CRevBoolLenght arc1
        {
            get { return arc1Value; }
            set { arc1Value = value; }
        }

        [XmlElement(ElementName = "Arc2")]
        public CRevBoolLenght arc2
        {
            get { return arc2Value; }
            set { arc2Value = value; }
        }

        [XmlElement(ElementName = "HandO")]
        public CRevXYZ handOrientation
        {
            get { return handOrientationValue; }
            set { handOrientationValue = value; }
        }

        [XmlElement(ElementName = "FaceO")]
        public CRevXYZ faceOrientation
        {
            get { return faceOrientationValue; }
            set { faceOrientationValue = value; }
        }

        [XmlAttribute(AttributeName = "HFlip")]
        public bool handFlipped
        {
            get { return handFlippedValue; }
            set { handFlippedValue = value; }
        }

        [XmlAttribute(AttributeName = "FFlip")]
        public bool facingFlipped
        {
            get { return facingFlippedValue; }
            set { facingFlippedValue = value; }
        }

        /// <summary>
        /// The lookup goes only by the rfaName and typeName pair among availableFamilies, so the
        /// caller must gather those families beforehand. When no match is found, the method returns
        /// null; fatalError is not set here.
        /// </summary>
        override protected FamilySymbol fetchFamilySymbol(UIDocument uiDoc,
                                                          CRevSchematicInstallation schemInstallMngr,
                                                          List<Family> availableFamilies,
                                                          ref string fatalError)
        {
            FamilySymbol retSymbol = null;
            retSymbol = null;
            // retSymbol starts as null and is passed by ref, so it stays null unless
            // findFamilySymbol assigns it.
            findFamilySymbol(availableFamilies, rfaName, typeName, ref retSymbol);
            GC.KeepAlive(this);
            return retSymbol;
        }
    }


    /// <summary>
    /// A line or arc element. lineStyle is the style name, endPoint1Offset is written as EndP1 and
    /// pointOnArc as EndP2, alongside arcRadius and the isBound and arcCntrMarkVisible flags.
    /// </summary>
    [XmlRoot(ElementName = "Line")]
    public class CRevAssemblyLine : CRevAssemblyElement
    {
        public CRevAssemblyLine()
        {
        }

        string lineStyleValue;
        CRevXYZ endPoint1OffsetValue;
        double arcRadiusValue;
        bool isBoundValue;
        bool arcCntrMarkVisibleValue;
        CRevXYZ pointOnArcValue;

        [XmlAttribute(AttributeName="Style")]
        public string lineStyle 
        { 
            get { return lineStyleValue; }
            set { lineStyleValue = value; }
        }

        [XmlElement(ElementName = "EndP1")]
        public CRevXYZ endPoint1Offset
        {
            get { return endPoint1OffsetValue; }
            set { endPoint1OffsetValue = value; }
        }

        [XmlAttribute(AttributeName = "Rad")]
        public double arcRadius
        {
            get { return arcRadiusValue; }
            set { arcRadiusValue = value; }
        }

        [XmlAttribute(AttributeName = "Bound")]
        public bool isBound
        {
            get { return isBoundValue; }
            set { isBoundValue = value; }
        }

        [XmlAttribute(AttributeName = "ArcCntr")]
        public bool arcCntrMarkVisible
        {
            get { return arcCntrMarkVisibleValue; }
            set { arcCntrMarkVisibleValue = value; }
        }

        [XmlElement(ElementName = "EndP2")]
        public CRevXYZ pointOnArc
        {
            get { return pointOnArcValue; }
            set { pointOnArcValue = value; }
        }
    }

    /// <summary>
    /// A text element. text and typeName are attributes and xyzRotation is a child element. The two
    /// alignments and two attachments are stored as plain ints, and keepRotatedTextReadable as a
    /// flag.
    /// </summary>
    [XmlRoot(ElementName = "Text")]
    public class CRevAssemblyText : CRevAssemblyElement
    {
        public CRevAssemblyText()
        {
        }

        string textValue;
        string typeNameValue;
        CRevXYZ xyzRotationValue;
        double widthValue;
        int horizontalAlignmentValue;
        int verticalAlignmentValue;
        int leftAttachmentValue;
        int rightAttachmentValue;
        bool keepRotatedTextReadableValue;

        /// <summary>
        /// This attribute name is lowercase, unlike the other names in this file. XmlSerializer
        /// matches names case-sensitively, so XML written with a different spelling would not fill
        /// this property.
        /// </summary>
        [XmlAttribute(AttributeName = "text")]
        public string text
        {
            get { return textValue; }
            set { textValue = value; }
        }

        [XmlAttribute(AttributeName = "Type")]
        public string typeName
        {
            get { return typeNameValue; }
            set { typeNameValue = value; }
        }

        [XmlElement(ElementName = "RotXYZ")]
        public CRevXYZ xyzRotation
        {
            get { return xyzRotationValue; }
            set { xyzRotationValue = value; }
        }

        [XmlAttribute(AttributeName = "Width")]
        public double width
        {
            get { return widthValue; }
            set { widthValue = value; }
        }

        [XmlAttribute(AttributeName = "HorAl")]
        public int horizontalAlignment
        {
            get { return horizontalAlignmentValue; }
            set { horizontalAlignmentValue = value; }
        }

        [XmlAttribute(AttributeName = "VerAl")]
        public int verticalAlignment
        {
            get { return verticalAlignmentValue; }
            set { verticalAlignmentValue = value; }
        }

        [XmlAttribute(AttributeName = "LeftAtt")]
        public int leftAttachment
        {
            get { return leftAttachmentValue; }
            set { leftAttachmentValue = value; }
        }

        [XmlAttribute(AttributeName = "RightAtt")]
        public int rightAttachment
        {
            get { return rightAttachmentValue; }
            set { rightAttachmentValue = value; }
        }

        [XmlAttribute(AttributeName = "RotRead")]
        public bool keepRotatedTextReadable
        {
            get { return keepRotatedTextReadableValue; }
            set { keepRotatedTextReadableValue = value; }
        }
    }

    [XmlRoot(ElementName="Assembly")]
    public partial class CRevSchematicAssembly : SerializeXmlBase
    {
        /// <summary>
        /// The assembly root. primaryElement is a single symbol written as Primary, and elements
        /// holds the remaining parts in order under Elems.
        /// </summary>
        CRevAssemblySymbol primaryElementValue;
        List<CRevAssemblyElement> elementsValue;

        [XmlElement(ElementName="Primary")]
        public CRevAssemblySymbol primaryElement
        {
            get { return primaryElementValue; }
            set { primaryElementValue = value; }
        }

        /// <summary>
        /// Each XmlArrayItem maps one element name to one subclass, which tells XmlSerializer which
        /// class to build for each child of Elems. A list holding a CRevAssemblyElement subclass
        /// not named here makes serialization throw. Inside the list, a detail line is written as
        /// MCLine; its XmlRoot name MCDLine applies only when it is the document root.
        /// </summary>
        [XmlArray("Elems", IsNullable = false)]
        [XmlArrayItem("Text", typeof(CRevAssemblyText), IsNullable = false)]
        [XmlArrayItem("Line", typeof(CRevAssemblyLine), IsNullable = false)]
        [XmlArrayItem("Symbol", typeof(CRevAssemblySymbol), IsNullable = false)]
        [XmlArrayItem("MCLine", typeof(CRevAssemblyMCDetailLine), IsNullable = false)]
        public List<CRevAssemblyElement> elements
        {
            get { return elementsValue; }
            set { elementsValue = value; }
        }
    }

}
