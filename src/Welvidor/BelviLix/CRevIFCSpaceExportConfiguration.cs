/*
 * Holds the settings for an IFC space export as an XML document with root
 * IFCSpaceExportConfiguration. The constructor stamps format "152" on the serialization base and
 * starts storeyMappings as an empty list, so updateStoreyData works on a fresh instance.
 * fromXmlString hands the text to the base class's generic deserializer for this type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    [XmlRoot(ElementName = "IFCSpaceExportConfiguration")]
    public class CRevIFCSpaceExportConfiguration : Welvidor.BelviLix.CRevSerializeXmlBase
    {
        /// <summary>
        /// Declared separately from the export configuration's enum but numbered the same way:
        /// risUnknown 0, risIFC2X3 1, risIFC4 2.
        /// </summary>
        protected enum RevIfcSchema
        {
            risUnknown,
            risIFC2X3,
            risIFC4
        }

        public CRevIFCSpaceExportConfiguration()
        {
            base.format = "152";
            storeyMappings = new List<CRevIFCStoreyMapping>();
        }

        [XmlAttribute(AttributeName = "Action")]
        public Int32 action { get; set; }
        [XmlAttribute(AttributeName = "TargetPath")]
        public String path { get; set; }
        [XmlAttribute(AttributeName = "LinkedDoc")]
        public String linkedDoc { get; set; }
        [XmlAttribute(AttributeName = "ViewId")]
        public long view { get; set; }
        /// <summary>
        /// Stored as a plain integer; the code shown here does not interpret its bits.
        /// </summary>
        [XmlAttribute(AttributeName = "Flags")]
        public Int32 flags { get; set; }
        [XmlAttribute(AttributeName = "SchemaId")]
        public Int32 schemaId { get; set; }
        [XmlAttribute(AttributeName = "FileType")]
        public Int32 fileType { get; set; }

        [XmlElement(ElementName = "StoreyMapping")]
        public List<CRevIFCStoreyMapping> storeyMappings { get; set; }

        [XmlAttribute(AttributeName = "EntireProject")]
        public Boolean entireProject { get; set; }

        /// <summary>
        /// Update storey data in mappings.
        /// </summary>
        /// <param name="levels">Actual levels from Revit project</param>
        public void updateStoreyData(List<Autodesk.Revit.DB.Level> levels)
        {
            CRevIFCStoreyMapping mapping = null;

            // Each mapping updates itself against the same levels list. A list emptied or nulled
            // after construction gives no work or an exception, respectively.
            foreach (var item in storeyMappings)
            {
                mapping = item;
                mapping.updateData(levels);
            }

            GC.KeepAlive(this);
            return;
        }

        /// <summary>
        /// Returns exactly what the base generic helper produces for this type.
        /// </summary>
        public static CRevIFCSpaceExportConfiguration fromXmlString(string data)
        {
            CRevIFCSpaceExportConfiguration rlist = fromXmlString<CRevIFCSpaceExportConfiguration>(data);
            return rlist;
        }
    }
}
