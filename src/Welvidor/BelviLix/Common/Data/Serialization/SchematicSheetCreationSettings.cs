/*
 * Settings for creating schematic sheets, saved and loaded as XML through SerializeXmlBase. They
 * record which title, feeder block and data block sheet templates are selected, how sheets are
 * numbered and named, and whether the sheets appear on the sheet list. Numbering and naming share
 * one five-part type.
 */
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization;

[XmlRoot (ElementName="SchematicSheetCreationSettings")]
public class SchematicSheetCreationSettings : SerializeXmlBase
{
    public SchematicSheetCreationSettings ()
    {
        // Every nested object is created up front, so a new settings object serializes complete
        // elements. When loading, the serializer replaces each one with the value found in the XML
        // and keeps these defaults for absent elements.
        TitleSheetTemplate = new SchematicSheetTemplateSelection();
        FeederBlockSheetTemplate = new SchematicSheetTemplateSelection();
        DataBlockSheetTemplate = new SchematicSheetTemplateSelection();
        SheetNumbering = new SchematicSheetNaming();
        SheetNaming = new SchematicSheetNaming();
        AppearOnSheetList = false;
    }

    [XmlElement (ElementName = "TitleSheetTemplate")]
    public SchematicSheetTemplateSelection TitleSheetTemplate { get; set; }

    [XmlElement (ElementName = "FeederBlockSheetTemplate")]
    public SchematicSheetTemplateSelection FeederBlockSheetTemplate { get; set; }

    [XmlElement (ElementName = "DataBlockSheetTemplate")]
    public SchematicSheetTemplateSelection DataBlockSheetTemplate { get; set; }

    [XmlElement (ElementName = "SheetNumbering")]
    public SchematicSheetNaming SheetNumbering { get; set; }

    [XmlElement (ElementName = "SheetNaming")]
    public SchematicSheetNaming SheetNaming { get; set; }

    [XmlElement (ElementName = "AppearOnSheetList")]
    public bool AppearOnSheetList { get; set; }
}

public class SchematicSheetTemplateSelection
{
    public SchematicSheetTemplateSelection ()
    {
        // Defaults to no template selected and a null id. A null SelectedTemplateId is left out of
        // the XML rather than written as an empty element.
        IsSelected = false;
        SelectedTemplateId = null;
    }
    public SchematicSheetTemplateSelection(bool isSelected, string selectedTemplateId)
    {
        IsSelected = isSelected;
        SelectedTemplateId = selectedTemplateId;
    }

    [XmlElement ("IsSelected")]
    public bool IsSelected { get; set; }

    [XmlElement(ElementName = "SelectedTemplateId")]
    public string SelectedTemplateId { get; set; }
}

public class SchematicSheetNaming
{
    public SchematicSheetNaming()
    {
        // All five parts start null. The serializer omits null string elements, so an unset part
        // leaves no element in the XML.
        FirstPart = null;
        SecondPartId = null;
        ThirdPart = null;
        FourthPartId = null;
        FifthPart = null;
    }
    public SchematicSheetNaming(string firstPart, string secondPartId, string thirdPart, string fourthPartId, string fifthPart)
    {
        // The parts are stored as given, in order, with no checks.
        FirstPart = firstPart;
        SecondPartId = secondPartId;
        ThirdPart = thirdPart;
        FourthPartId = fourthPartId;
        FifthPart = fifthPart;
    }

    [XmlElement ("FirstPart")]
    public string FirstPart { get; set; }

    [XmlElement("SecondPartId")]
    public string SecondPartId { get; set; }

    [XmlElement("ThirdPart")]
    public string ThirdPart { get; set; }

    [XmlElement("FourthPartId")]
    public string FourthPartId { get; set; }

    [XmlElement ("FifthPart")]
    public string FifthPart { get; set; }
}
