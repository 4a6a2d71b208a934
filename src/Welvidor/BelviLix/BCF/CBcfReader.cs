/*
 * Reads a BCF zip archive into a CBcfProject and fills two caller-supplied dictionaries, both
 * keyed by viewpoint guid. The constructor opens the archive. read then parses project.bcfp if it
 * exists and finds every "<folder>/markup.bcf" entry. For each topic it loads the referenced
 * viewpoint XML and snapshot image from the same folder. Every entry is extracted into memory and
 * parsed with LINQ to XML, and the readTopic, readViewpoint, readPoint and readDouble helpers map
 * elements onto the BCF model. read must be called before Dispose, which closes the archive and
 * clears the handle.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Drawing;
using Autodesk.Revit.DB;
using Ionic.Zip;
using System.Globalization;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace Welvidor.BelviLix.BCF
{
  /// <summary>
  /// CBcfReader
  /// </summary>
  class CBcfReader : IDisposable
  {
    /// <summary>
    /// Wraps the open ZipFile. It is set once by the constructor and cleared by Dispose; any member
    /// that reads an entry after that point fails on the null handle.
    /// </summary>
    protected CBcfHandle m_handle = null;
    protected bool m_disposed = false;

    /// <summary>
    /// Check if archive file exists
    /// </summary>
    /// <param name="file">Relative file path i.e. includes the name of the file</param>
    /// <returns>Whether the file exists</returns>
    [return: MarshalAs(UnmanagedType.Bool)]
    protected bool archiveFileExists( String file )
    {
      // The archive's indexer matches names case-insensitively.
      ZipEntry zipEntry = null;
      zipEntry = m_handle.file[file];
      GC.KeepAlive(this);
      return (zipEntry != null);
    }

    /// <summary>
    /// Convert a string into bitmap format. Case insensitive
    /// </summary>
    /// <param name="str">the string to convert</param>
    /// <returns>Enum value of the bitmap</returns>
    protected CBcfvBitmap.BitmapFormat viewpointBitmapFormatFromStr( String str )
    {
      // Null and empty input map to Unknown without a comparison. Otherwise the match is
      // case-insensitive, so "png" and "PNG" both give Png, while "jpeg" gives Unknown.
      if (String.IsNullOrEmpty(str))
      {
        GC.KeepAlive(this);
        return CBcfvBitmap.BitmapFormat.Unknown;
      }

      if (String.Compare(str, "JPG", true) == 0)
      {
        GC.KeepAlive(this);
        return CBcfvBitmap.BitmapFormat.Jpg;
      }
      if (String.Compare(str, "PNG", true) == 0)
      {
        GC.KeepAlive(this);
        return CBcfvBitmap.BitmapFormat.Png;
      }

      return CBcfvBitmap.BitmapFormat.Unknown;
    }

    /// <summary>
    /// Convert a hex string into a Color instance
    /// </summary>
    /// <param name="str">the hexstring to convert</param>
    /// <returns>Color instance of the string</returns>
    protected ValueType colorFromHexStr(String str)
    {
      // The input must be exactly eight hex digits in AARRGGBB order. Byte.Parse with HexNumber
      // accepts either letter case and throws FormatException on non-hex characters. For example,
      // "FF0080C0" gives A=255, R=0, G=128 and B=192, and the writer's lowercase "ff0080c0" reads
      // back the same. The Color is returned boxed as a ValueType.
      if (String.IsNullOrEmpty(str))
        throw new System.FormatException("value - null or empty");

      if (str.Length != 8)
        throw new System.FormatException("value - invalid length");

      /* Expected format: AARRGGBB */
      Byte a = Byte.Parse(str.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
      Byte r = Byte.Parse(str.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
      Byte g = Byte.Parse(str.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
      Byte b = Byte.Parse(str.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);

      ValueType ret = System.Drawing.Color.FromArgb(a, r, g, b);
      GC.KeepAlive(this);
      return ret;
    }

    /// <summary>
    /// Opens a .bcfzip archive for reading.
    /// </summary>
    public CBcfReader( String fileName )
    {
      // ZipFile.Read opens and indexes the archive here, so a missing or unreadable file fails in
      // the constructor, not later in read.
      m_handle = new CBcfHandle(ZipFile.Read(fileName));
    }

    /// <summary>
    /// Reads the project, every topic's markup, the viewpoint files (by viewpoint guid) and the
    /// snapshots (by viewpoint guid).
    /// </summary>
    public CBcfProject read( IDictionary<Guid, CBcfvViewpoint> viewpoints, IDictionary<Guid, Bitmap> snapshots )
    {
      CBcfProject project = new CBcfProject();
      // projectInfo is created whenever project.bcfp exists, even if it has no Project element, so
      // it is null only when the file itself is missing. RelativeOrAbsolute accepts a schema
      // reference with or without a scheme.
      if (archiveFileExists("project.bcfp"))
      {
        XElement ext = readXml("project.bcfp");
        XElement prj = ext.Element("Project");
        project.projectInfo = new CBcfProjectInfo();
        if (prj != null)
        {
          project.projectInfo.projectId = (string)prj.Attribute("ProjectId");
          project.projectInfo.name = (string)prj.Element("Name");
        }
        string schema = (string)ext.Element("ExtensionSchema");
        if (!String.IsNullOrEmpty(schema))
          project.projectInfo.extensionSchema = new Uri(schema, UriKind.RelativeOrAbsolute);
      }
      // Entries are copied into a list before the loop, so the loop walks a fixed snapshot of the
      // archive's entry collection.
      foreach (ZipEntry entry in m_handle.file.Entries.ToList())
      {
        // Only entries exactly one folder deep count as topics. For example, "abc/markup.bcf"
        // splits into two parts and is read, while "markup.bcf" at the root or "a/b/markup.bcf" is
        // skipped. The file name is compared case-insensitively.
        string[] parts = entry.FileName.Split('/');
        if (parts.Length != 2 || String.Compare(parts[1], "markup.bcf", true) != 0)
          continue;
        CBcfTopic topic = readTopic(parts[0], readXml(entry.FileName));
        project.topics.Add(topic);
        foreach (CBcfViewpoint vp in topic.viewpoints)
        {
          // The viewpoint and snapshot names are resolved inside the topic's own folder. A
          // referenced file that is not in the archive is skipped silently. A viewpoint guid that
          // appears twice overwrites the earlier dictionary value.
          if (!String.IsNullOrEmpty(vp.viewpointFile) && archiveFileExists(parts[0] + "/" + vp.viewpointFile))
            viewpoints[vp.id] = readViewpoint(readXml(parts[0] + "/" + vp.viewpointFile));
          if (!String.IsNullOrEmpty(vp.snapshotFile) && archiveFileExists(parts[0] + "/" + vp.snapshotFile))
          {
            using (MemoryStream ms = new MemoryStream())
            {
              // The snapshot is extracted into memory and rewound before a Bitmap is built from
              // the stream.
              m_handle.file[parts[0] + "/" + vp.snapshotFile].Extract(ms);
              ms.Position = 0;
              snapshots[vp.id] = new Bitmap(ms);
            }
          }
        }
      }
      GC.KeepAlive(this);
      return project;
    }

    protected XElement readXml( String file )
    {
      using (MemoryStream ms = new MemoryStream())
      {
        // The entry is looked up by name without an existence check. The callers check with
        // archiveFileExists first or pass a name taken from the archive's own entry list.
        m_handle.file[file].Extract(ms);
        ms.Position = 0;
        return XDocument.Load(ms).Root;
      }
    }

    /// <summary>
    /// The folder name is used only as a fallback topic id. The explicit XAttribute-to-Guid and
    /// XElement-to-Guid casts throw when the attribute is missing or malformed. The nullable casts
    /// (bool?, int?, DateTime?, Guid?) yield null when the element or attribute is absent.
    /// </summary>
    protected CBcfTopic readTopic( String folder, XElement markup )
    {
      CBcfTopic topic = new CBcfTopic();
      XElement header = markup.Element("Header");
      if (header != null)
      {
        topic.header = new CBcfHeader();
        foreach (XElement f in header.Elements("File"))
        {
          CBcfIfcFile file = new CBcfIfcFile();
          file.ifcProject = (string)f.Attribute("IfcProject");
          file.ifcSpatialStructureElement = (string)f.Attribute("IfcSpatialStructureElement");
          // isExternal defaults to true when the attribute is absent.
          file.isExternal = (bool?)f.Attribute("isExternal") ?? true;
          file.fileName = (string)f.Element("Filename");
          file.date = (DateTime?)f.Element("Date");
          file.reference = (string)f.Element("Reference");
          topic.header.ifcFiles.Add(file);
        }
      }
      XElement t = markup.Element("Topic");
      // The Guid attribute is required when a Topic element is present. Without a Topic element,
      // the folder name must parse as a guid or the Guid constructor throws FormatException.
      topic.id = t != null ? (Guid)t.Attribute("Guid") : new Guid(folder);
      if (t != null)
      {
        CBcfTopicInfo info = new CBcfTopicInfo();
        info.topicType = (string)t.Attribute("TopicType");
        info.topicStatus = (string)t.Attribute("TopicStatus");
        topic.title = (string)t.Element("Title");
        info.referenceLink = (string)t.Element("ReferenceLink");
        info.priority = (string)t.Element("Priority");
        // Index stays null when absent. The int? cast throws FormatException on non-integer text.
        info.index = (int?)t.Element("Index");
        foreach (XElement l in t.Elements("Labels"))
          info.labels.Add((string)l);
        info.creationDate = (DateTime?)t.Element("CreationDate");
        info.creationAuthor = (string)t.Element("CreationAuthor");
        info.modifiedDate = (DateTime?)t.Element("ModifiedDate");
        info.modifiedAuthor = (string)t.Element("ModifiedAuthor");
        info.assignedTo = (string)t.Element("AssignedTo");
        info.description = (string)t.Element("Description");
        foreach (XElement r in t.Elements("RelatedTopic"))
          info.relatedTopics.Add((Guid)r.Attribute("Guid"));
        topic.topicInfo = info;
      }
      foreach (XElement c in markup.Elements("Comment"))
      {
        CBcfComment comment = new CBcfComment();
        comment.id = (Guid)c.Attribute("Guid");
        comment.date = (DateTime?)c.Element("Date");
        comment.author = (string)c.Element("Author");
        comment.text = (string)c.Element("Comment");
        comment.status = (string)c.Element("Status");
        comment.verbalStatus = (string)c.Element("VerbalStatus");
        // The null-conditional operator lets a comment with no Viewpoint or ReplyToComment element
        // produce a null reference instead of throwing.
        comment.viewpoint = (Guid?)c.Element("Viewpoint")?.Attribute("Guid");
        comment.replyToComment = (Guid?)c.Element("ReplyToComment")?.Attribute("Guid");
        comment.modifiedDate = (DateTime?)c.Element("ModifiedDate");
        comment.modifiedAuthor = (string)c.Element("ModifiedAuthor");
        topic.comments.Add(comment);
      }
      // Each Viewpoints element becomes one CBcfViewpoint that holds only the viewpoint and
      // snapshot file names. read later uses these names to load the actual files from the topic
      // folder.
      foreach (XElement v in markup.Elements("Viewpoints"))
      {
        CBcfViewpoint vp = new CBcfViewpoint();
        vp.id = (Guid)v.Attribute("Guid");
        vp.viewpointFile = (string)v.Element("Viewpoint");
        vp.snapshotFile = (string)v.Element("Snapshot");
        topic.viewpoints.Add(vp);
      }
      GC.KeepAlive(this);
      return topic;
    }

    /// <summary>
    /// Every section is optional. A missing camera leaves that camera null, and missing Lines,
    /// ClippingPlanes or Bitmaps elements give empty lists, because Elements() on an empty sequence
    /// yields nothing.
    /// </summary>
    protected CBcfvViewpoint readViewpoint( XElement info )
    {
      CBcfvViewpoint vp = new CBcfvViewpoint();
      XElement components = info.Element("Components");
      if (components != null)
      {
        foreach (XElement c in components.Elements("Component"))
        {
          CBcfvComponent component = new CBcfvComponent();
          component.ifcGuid = (string)c.Attribute("IfcGuid");
          // The defaults are not selected and visible. A Color attribute that is present must pass
          // colorFromHexStr, or the whole read throws.
          component.selected = (bool?)c.Attribute("Selected") ?? false;
          component.visible = (bool?)c.Attribute("Visible") ?? true;
          string color = (string)c.Attribute("Color");
          if (!String.IsNullOrEmpty(color))
            component.color = colorFromHexStr(color);
          component.originatingSystem = (string)c.Element("OriginatingSystem");
          component.authoringToolId = (string)c.Element("AuthoringToolId");
          vp.components.Add(component);
        }
      }
      XElement o = info.Element("OrthogonalCamera");
      if (o != null)
      {
        vp.orthogonalCamera = new CBcfvOrthogonalCamera();
        // readPoint returns null for a missing vector element, and readDouble gives 0.0 for a
        // missing scale.
        vp.orthogonalCamera.viewpoint = readPoint(o.Element("CameraViewPoint"));
        vp.orthogonalCamera.direction = readPoint(o.Element("CameraDirection"));
        vp.orthogonalCamera.upVector = readPoint(o.Element("CameraUpVector"));
        vp.orthogonalCamera.viewToWorldScale = readDouble(o.Element("ViewToWorldScale"));
      }
      XElement p = info.Element("PerspectiveCamera");
      if (p != null)
      {
        vp.perspectiveCamera = new CBcfvPerspectiveCamera();
        vp.perspectiveCamera.viewpoint = readPoint(p.Element("CameraViewPoint"));
        vp.perspectiveCamera.direction = readPoint(p.Element("CameraDirection"));
        vp.perspectiveCamera.upVector = readPoint(p.Element("CameraUpVector"));
        vp.perspectiveCamera.fieldOfView = readDouble(p.Element("FieldOfView"));
      }
      foreach (XElement l in info.Elements("Lines").Elements("Line"))
      {
        CBcfvLine line = new CBcfvLine();
        line.startPoint = readPoint(l.Element("StartPoint"));
        line.endPoint = readPoint(l.Element("EndPoint"));
        vp.lines.Add(line);
      }
      foreach (XElement c in info.Elements("ClippingPlanes").Elements("ClippingPlane"))
      {
        CBcfvClippingPlane plane = new CBcfvClippingPlane();
        plane.location = readPoint(c.Element("Location"));
        plane.direction = readPoint(c.Element("Direction"));
        vp.clippingPlanes.Add(plane);
      }
      // Each Bitmaps element holds a single bitmap, so the element repeats once per bitmap instead
      // of wrapping Bitmap children.
      foreach (XElement b in info.Elements("Bitmaps"))
      {
        CBcfvBitmap bitmap = new CBcfvBitmap();
        bitmap.format = viewpointBitmapFormatFromStr((string)b.Element("Bitmap"));
        bitmap.reference = (string)b.Element("Reference");
        bitmap.location = readPoint(b.Element("Location"));
        bitmap.normal = readPoint(b.Element("Normal"));
        bitmap.upVector = readPoint(b.Element("Up"));
        bitmap.height = readDouble(b.Element("Height"));
        vp.bitmaps.Add(bitmap);
      }
      GC.KeepAlive(this);
      return vp;
    }

    /// <summary>
    /// A missing point element gives null, but a present element with a missing coordinate gives
    /// 0.0 for that axis. For example, a point with only &lt;X&gt;2&lt;/X&gt; reads as (2, 0, 0).
    /// </summary>
    protected XYZ readPoint( XElement point )
    {
      if (point == null)
        return null;
      return new XYZ(readDouble(point.Element("X")), readDouble(point.Element("Y")), readDouble(point.Element("Z")));
    }

    protected static double readDouble( XElement value )
    {
      // InvariantCulture makes "1.5" parse the same under every system locale, matching the
      // writer's XML number format. Non-numeric text throws FormatException.
      return value == null ? 0.0 : Double.Parse(value.Value, CultureInfo.InvariantCulture);
    }

    #region destructor
    /// <summary>
    /// Closes the archive and drops the handle.
    /// </summary>
    protected virtual void Dispose([MarshalAs(UnmanagedType.Bool)] bool disposing)
    {
      // The archive is released only on the disposing path. Setting the handle to null turns a
      // second Dispose call into a no-op.
      if (disposing)
      {
        if (m_handle != null && m_handle.file != null)
          m_handle.file.Dispose();
        m_handle = null;
      }
    }
    public void Dispose()
    {
      // GC.SuppressFinalize is called after cleanup so the runtime does not queue the object for
      // finalization.
      Dispose(true);
      GC.SuppressFinalize(this); // remove from finalization list
      GC.KeepAlive(this);
    }
    #endregion 
  }
}
