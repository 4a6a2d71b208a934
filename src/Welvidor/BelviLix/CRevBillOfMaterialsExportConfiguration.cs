/*
 * Holds one bill-of-materials export setup as a plain property bag for XmlSerializer. Each public
 * property only reads or writes its private field, and its attribute fixes the XML name. The name,
 * view id, both export flags, the active flag and the path are written as attributes. The template
 * id, range and parent-system count are written as child elements. Nothing is validated or
 * defaulted, so fields keep null, 0 or false until set, and the three lists stay null unless
 * assigned.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Welvidor.BelviLix
{
  public class CRevBillOfMaterialsExportConfiguration
  {
    private string m_name;
    private int m_reportTemplateId;
    private int m_range;
    private string m_viewUniqueId;
    private List<string> m_selectionAreas;
    private List<string> m_levels;
    private List<CRevBoMSystem> m_systems;
    private int m_parentSystems;
    private bool m_exportMethodSpreadsheet;
    private bool m_exportMethodPdf;
    private bool m_isActive;
    private string m_path;

    /// <summary>
    /// The XML name is "Name" whatever the property is called, so renaming the property is
    /// harmless, but changing AttributeName stops previously written data from loading.
    /// </summary>
    [XmlAttribute(AttributeName = "Name")]
    public string name
    {
      get { return this.m_name; }
      set { this.m_name = value; }
    }

    [XmlElement(ElementName = "ReportTemplateId")]
    public int ReportTemplateId
    {
      get { return this.m_reportTemplateId; }
      set { this.m_reportTemplateId = value; }
    }

    [XmlElement(ElementName = "Range")]
    public int range
    {
      get { return this.m_range; }
      set { this.m_range = value; }
    }

    [XmlAttribute(AttributeName = "ViewId")]
    public string viewUniqueId
    {
      get { return this.m_viewUniqueId; }
      set { this.m_viewUniqueId = value; }
    }

    /// <summary>
    /// XmlElement on a list writes no wrapper element: each string becomes its own SelectionAreas
    /// element, and Levels and Systems below follow the same flattened form.
    /// </summary>
    [XmlElement(ElementName = "SelectionAreas")]
    public List<string> selectionAreas
    {
      get { return m_selectionAreas; }
      set { this.m_selectionAreas = value; }
    }

    [XmlElement(ElementName = "Levels")]
    public List<string> levels
    {
      get { return this.m_levels; }
      set { this.m_levels = value; }
    }

    /// <summary>
    /// Each entry is written as a Systems element whose members are attributes, as declared in
    /// CRevBoMSystem.
    /// </summary>
    [XmlElement(ElementName = "Systems")]
    public List<CRevBoMSystem> systems
    {
      get { return this.m_systems; }
      set { this.m_systems = value; }
    }


    [XmlElement(ElementName = "ParentSystems")]
    public int parentSystems
    {
      get { return this.m_parentSystems; }
      set { this.m_parentSystems = value; }
    }

    [XmlAttribute(AttributeName = "ExportMethodSpreadsheet")]
    public bool exportMethodSpreadsheet
    {
      get { return this.m_exportMethodSpreadsheet; }
      set { this.m_exportMethodSpreadsheet = value; }
    }
    
        [XmlAttribute(AttributeName = "ExportMethodPdf")]
    public bool exportMethodPdf
    {
      get { return this.m_exportMethodPdf; }
      set { this.m_exportMethodPdf = value; }
    }

    /// <summary>
    /// Unlike the other names this one starts in lower case, and it must stay exactly "isActive"
    /// for stored data to match.
    /// </summary>
    [XmlAttribute(AttributeName = "isActive")]
    public bool isActive
    {
      get { return this.m_isActive; }
      set { this.m_isActive = value; }
    }

    [XmlAttribute(AttributeName = "Path")]
    public string path
    {
      get { return this.m_path; }
      set { this.m_path = value; }
    }
  }
}
