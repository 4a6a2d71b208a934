/*
 * Builds a BCF zip archive in memory and saves it to a path given at construction. write adds a
 * bcf.version entry and, when project info exists, a project.bcfp entry. For each topic it adds
 * "<topic guid>/markup.bcf" plus viewpoint files and PNG snapshots, looked up in the caller's
 * dictionaries by viewpoint guid. Each part is built by markupXml or viewpointXml as an XElement
 * tree, serialized by addXml into a MemoryStream and added as a zip entry. Nothing touches disk
 * until zip.Save at the end of write. Null values are left out of the XML through the optional and
 * pointXml helpers, which return null, and XElement construction ignores null content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Drawing;
using Ionic.Zip;
using Autodesk.Revit.DB;
using System.IO;
using System.Xml.Linq;


namespace Welvidor.BelviLix.BCF
{
  /// <summary>
  /// CBcfWriter
  /// </summary>  
  class CBcfWriter : IDisposable
  {
    #region inner classes

    /// <summary>
    /// Holds a reference to a writer, a map of entries keyed by name and an error flag exposed
    /// read-only through haveError.
    /// </summary>
    protected class CBatchWriter
    {
      protected CBcfWriter m_writer = null;
      protected IDictionary<String, object> m_entries = null;

      protected bool m_haveError = false;

      public bool haveError
      {
        [return: MarshalAs(UnmanagedType.Bool)]
        get
        {
          return m_haveError;
        }
      }
    }

    #endregion


    protected CBcfHandle m_handle = null;
    protected bool m_disposed = false;

    /// <summary>
    /// Convert a color instance into hex string
    /// </summary>
    /// <param name="value">Color instance</param>
    /// <returns>Color as hex string</returns>
    protected string colorToHexStr(System.Drawing.Color value)
    {
      // The bytes are in A, R, G, B order to match the AARRGGBB layout that the reader's
      // colorFromHexStr expects.
      byte[] abgr = new byte[] { value.A, value.R, value.G, value.B };

      StringBuilder builder = new StringBuilder();

      foreach (byte i in abgr)
      {
        // "x2" writes each byte as two lowercase hex digits. For example, A=255, R=0, G=128, B=192
        // gives "ff0080c0".
        builder.Append(i.ToString("x2"));
      }

      string ret = builder.ToString();

      GC.KeepAlive(this);
      return ret;
    }

    /// <summary>
    /// Starts a new .bcfzip archive, written to fileName by write.
    /// </summary>
    public CBcfWriter( String fileName )
    {
      m_fileName = fileName;
      // Only the path is stored here. The archive stays in memory until write saves it to that
      // path.
      m_handle = new CBcfHandle(new ZipFile());
    }

    protected String m_fileName = null;

    /// <summary>
    /// Writes bcf.version, project.bcfp and, per topic, markup.bcf with its viewpoint files and
    /// PNG snapshots (both looked up by viewpoint guid), then saves the archive.
    /// </summary>
    public void write( CBcfProject project, IDictionary<Guid, CBcfvViewpoint> viewpoints, IDictionary<Guid, Image> snapshots )
    {
      ZipFile zip = m_handle.file;
      // The version entry is written first, with fixed version values, whatever the project holds.
      addXml("bcf.version", new XElement("Version", new XAttribute("VersionId", "2.1"), new XElement("DetailedVersion", "2.1")));
      // project.bcfp is skipped when projectInfo is null. A null ProjectId or schema is written as
      // an empty string, and a null name gives an empty Name element.
      if (project.projectInfo != null)
      {
        addXml("project.bcfp", new XElement("ProjectExtension",
          new XElement("Project", new XAttribute("ProjectId", project.projectInfo.projectId ?? String.Empty),
            new XElement("Name", project.projectInfo.name)),
          new XElement("ExtensionSchema", project.projectInfo.extensionSchema != null ? project.projectInfo.extensionSchema.ToString() : String.Empty)));
      }
      foreach (CBcfTopic topic in project.topics)
      {
        // Each topic's folder is named after its guid in the default hyphenated form. This is why
        // file names such as "snapshot.png" can repeat across topics without colliding.
        String folder = topic.id.ToString() + "/";
        addXml(folder + "markup.bcf", markupXml(topic));
        foreach (CBcfViewpoint vp in topic.viewpoints)
        {
          CBcfvViewpoint vpData;
          // A viewpoint file is written only if the topic names one and the dictionary holds
          // non-null data for that guid. Otherwise markup.bcf still lists the file name, but the
          // archive has no such entry.
          if (!String.IsNullOrEmpty(vp.viewpointFile) && viewpoints != null && viewpoints.TryGetValue(vp.id, out vpData) && vpData != null)
            addXml(folder + vp.viewpointFile, viewpointXml(vp.id, vpData));
          Image snapshot;
          if (!String.IsNullOrEmpty(vp.snapshotFile) && snapshots != null && snapshots.TryGetValue(vp.id, out snapshot) && snapshot != null)
          {
            MemoryStream ms = new MemoryStream();
            // The snapshot is always encoded as PNG, whatever extension snapshotFile carries.
            snapshot.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
            ms.Position = 0;
            // The stream is left open because the zip library reads entry streams when Save runs.
            zip.AddEntry(folder + vp.snapshotFile, ms);
          }
        }
      }
      // A failure while saving surfaces here, after all entries have been built. Calling Dispose
      // before write leaves no archive to save.
      zip.Save(m_fileName);
      GC.KeepAlive(this);
    }

    protected void addXml( String file, XElement root )
    {
      MemoryStream ms = new MemoryStream();
      // The UTF-8 declaration sets the encoding that XDocument.Save uses for the stream, so every
      // XML entry is written as UTF-8.
      new XDocument(new XDeclaration("1.0", "UTF-8", null), root).Save(ms);
      ms.Position = 0;
      m_handle.file.AddEntry(file, ms);
    }

    protected XElement markupXml( CBcfTopic topic )
    {
      XElement markup = new XElement("Markup");
      // A Header element is written only when the topic has a header. This mirrors the reader,
      // which creates a header only when the element is present.
      if (topic.header != null)
      {
        XElement header = new XElement("Header");
        foreach (CBcfIfcFile f in topic.header.ifcFiles)
        {
          // isExternal is always written, as "true" or "false". Null project references become
          // null attributes and are dropped.
          header.Add(new XElement("File",
            f.ifcProject != null ? new XAttribute("IfcProject", f.ifcProject) : null,
            f.ifcSpatialStructureElement != null ? new XAttribute("IfcSpatialStructureElement", f.ifcSpatialStructureElement) : null,
            new XAttribute("isExternal", f.isExternal),
            optional("Filename", f.fileName), optional("Date", f.date), optional("Reference", f.reference)));
        }
        markup.Add(header);
      }
      // A topic without topicInfo is written from a fresh CBcfTopicInfo, so the Topic element
      // still appears and carries the required Guid and Title.
      CBcfTopicInfo info = topic.topicInfo ?? new CBcfTopicInfo();
      // The Guid attribute and Title element are always emitted, with Title empty when null.
      // Labels and RelatedTopic repeat once per entry, so empty lists add nothing.
      XElement t = new XElement("Topic", new XAttribute("Guid", topic.id),
        info.topicType != null ? new XAttribute("TopicType", info.topicType) : null,
        info.topicStatus != null ? new XAttribute("TopicStatus", info.topicStatus) : null,
        optional("ReferenceLink", info.referenceLink), new XElement("Title", topic.title ?? String.Empty),
        optional("Priority", info.priority), optional("Index", info.index),
        info.labels.Select(l => new XElement("Labels", l)),
        optional("CreationDate", info.creationDate), optional("CreationAuthor", info.creationAuthor),
        optional("ModifiedDate", info.modifiedDate), optional("ModifiedAuthor", info.modifiedAuthor),
        optional("AssignedTo", info.assignedTo), optional("Description", info.description),
        info.relatedTopics.Select(g => new XElement("RelatedTopic", new XAttribute("Guid", g))));
      markup.Add(t);
      foreach (CBcfComment c in topic.comments)
      {
        // The inner Comment text element is always present, even when empty. The Viewpoint and
        // ReplyToComment links are written only when their guids are set.
        markup.Add(new XElement("Comment", new XAttribute("Guid", c.id),
          optional("Date", c.date), optional("Author", c.author), new XElement("Comment", c.text ?? String.Empty),
          c.viewpoint != null ? new XElement("Viewpoint", new XAttribute("Guid", c.viewpoint)) : null,
          c.replyToComment != null ? new XElement("ReplyToComment", new XAttribute("Guid", c.replyToComment)) : null,
          optional("ModifiedDate", c.modifiedDate), optional("ModifiedAuthor", c.modifiedAuthor),
          optional("Status", c.status), optional("VerbalStatus", c.verbalStatus)));
      }
      foreach (CBcfViewpoint vp in topic.viewpoints)
      {
        markup.Add(new XElement("Viewpoints", new XAttribute("Guid", vp.id),
          optional("Viewpoint", vp.viewpointFile), optional("Snapshot", vp.snapshotFile)));
      }
      GC.KeepAlive(this);
      return markup;
    }

    protected XElement viewpointXml( Guid id, CBcfvViewpoint vp )
    {
      XElement info = new XElement("VisualizationInfo", new XAttribute("Guid", id));
      // Components is added even when the list is empty. Lines and ClippingPlanes below are added
      // only when they have entries.
      XElement components = new XElement("Components");
      foreach (CBcfvComponent c in vp.components)
      {
        // Selected and Visible are always written. A stored color is unboxed to
        // System.Drawing.Color before conversion, so it must hold that type.
        components.Add(new XElement("Component",
          c.ifcGuid != null ? new XAttribute("IfcGuid", c.ifcGuid) : null,
          new XAttribute("Selected", c.selected), new XAttribute("Visible", c.visible),
          c.color != null ? new XAttribute("Color", colorToHexStr((System.Drawing.Color)c.color)) : null,
          optional("OriginatingSystem", c.originatingSystem), optional("AuthoringToolId", c.authoringToolId)));
      }
      info.Add(components);
      if (vp.orthogonalCamera != null)
      {
        info.Add(new XElement("OrthogonalCamera",
          pointXml("CameraViewPoint", vp.orthogonalCamera.viewpoint), pointXml("CameraDirection", vp.orthogonalCamera.direction),
          pointXml("CameraUpVector", vp.orthogonalCamera.upVector), new XElement("ViewToWorldScale", vp.orthogonalCamera.viewToWorldScale)));
      }
      if (vp.perspectiveCamera != null)
      {
        info.Add(new XElement("PerspectiveCamera",
          pointXml("CameraViewPoint", vp.perspectiveCamera.viewpoint), pointXml("CameraDirection", vp.perspectiveCamera.direction),
          pointXml("CameraUpVector", vp.perspectiveCamera.upVector), new XElement("FieldOfView", vp.perspectiveCamera.fieldOfView)));
      }
      if (vp.lines.Count > 0)
        info.Add(new XElement("Lines", vp.lines.Select(l => new XElement("Line", pointXml("StartPoint", l.startPoint), pointXml("EndPoint", l.endPoint)))));
      if (vp.clippingPlanes.Count > 0)
        info.Add(new XElement("ClippingPlanes", vp.clippingPlanes.Select(c => new XElement("ClippingPlane", pointXml("Location", c.location), pointXml("Direction", c.direction)))));
      foreach (CBcfvBitmap b in vp.bitmaps)
      {
        // The format is written in upper case. Png becomes "PNG" and Jpg becomes "JPG", which the
        // reader maps back. Unknown becomes "UNKNOWN", which reads back as Unknown.
        info.Add(new XElement("Bitmaps", new XElement("Bitmap", b.format.ToString().ToUpperInvariant()), optional("Reference", b.reference),
          pointXml("Location", b.location), pointXml("Normal", b.normal), pointXml("Up", b.upVector), new XElement("Height", b.height)));
      }
      GC.KeepAlive(this);
      return info;
    }

    protected static XElement pointXml( String name, XYZ point )
    {
      if (point == null)
        return null;
      // Coordinates go through LINQ to XML's culture-independent number formatting, which is what
      // the reader's InvariantCulture parse expects. A null point returns null, so its element is
      // left out.
      return new XElement(name, new XElement("X", point.X), new XElement("Y", point.Y), new XElement("Z", point.Z));
    }

    protected static XElement optional( String name, object value )
    {
      // Returns null for a null value so that callers can pass the result straight into an
      // XElement constructor, which drops it. A nullable such as int? or DateTime? with no value
      // boxes to null and is also left out.
      return value == null ? null : new XElement(name, value);
    }

    #region destructor
    protected virtual void Dispose([MarshalAs(UnmanagedType.Bool)] bool disposing)
    {
      // Disposing the ZipFile releases it without saving. Only write calls Save.
      if (disposing)
      {
        if (m_handle != null && m_handle.file != null)
          m_handle.file.Dispose();
        m_handle = null;
      }
    }
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this); // remove from finalization list
      GC.KeepAlive(this);
    }
    #endregion 

  }
}
