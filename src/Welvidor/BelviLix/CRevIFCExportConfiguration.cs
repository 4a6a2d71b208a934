/*
 * Holds one IFC export configuration as XML-serializable properties. fromNative fills a new
 * instance by copying every field from a native CIfcExportConfiguration, including its parameter
 * configuration ids and storey mappings. updateStoreyData later pushes the Revit levels into each
 * storey mapping. The class declares no constructor, so an instance made with new has
 * storeyMappings null. fromNative or deserialization must set the list before updateStoreyData
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using Native;

namespace Welvidor.BelviLix
{
    public class CRevIFCExportConfiguration
    {
        /// <summary>
        /// The implicit values are risUnknown 0, risIFC2X3 1 and risIFC4 2. schemaId stores these
        /// values as plain integers.
        /// </summary>
        protected enum RevIfcSchema
        {
            risUnknown,
            risIFC2X3,
            risIFC4
        }

        [XmlAttribute(AttributeName = "Action")]
        public Int32 action { get; set; }
        [XmlAttribute(AttributeName = "Name")]
        public String name { get; set; }
        [XmlAttribute(AttributeName = "TargetPath")]
        public String path { get; set; }
        [XmlAttribute(AttributeName = "FileFormat")]
        public String fileFormat { get; set; }
        /// <summary>
        /// Raw element id value, taken from the native viewId.m_id in fromNative.
        /// </summary>
        [XmlAttribute(AttributeName = "ViewId")]
        public long view { get; set; }
        [XmlAttribute(AttributeName = "IsActive")]
        public Boolean isActive { get; set; }
        /// <summary>
        /// Holds a RevIfcSchema cast to Int32; for example, 2 means IFC4.
        /// </summary>
        [XmlAttribute(AttributeName = "SchemaId")]
        public Int32 schemaId { get; set; }

        /// <summary>
        /// With XmlElement on a list, each id is written as its own repeated PSetConfiguration
        /// element with no wrapper element.
        /// </summary>
        [XmlElement(ElementName = "PSetConfiguration")]
        public List<Int32> configurations { get; set; }

        [XmlElement(ElementName = "StoreyMapping")]
        public List<CRevIFCStoreyMapping> storeyMappings { get; set; }

        [XmlAttribute(AttributeName = "EntireProject")]
        public Boolean entireProject { get; set; }

        [XmlAttribute(AttributeName = "OriginType")]
        public Int32 originType { get; set; }

        [XmlAttribute(AttributeName = "ParameterMappingConfigurationId")]
        public Int32 parameterMappingConfigurationId { get; set; }

        /// <summary>
        /// Serialized as a child element, while the surrounding settings are attributes.
        /// </summary>
        [XmlElement(ElementName = "TessellationLevel")]
        public Int32 tessellationLevel { get; set; }

        [XmlAttribute(AttributeName = "UseTrueNorth")]
        public Boolean useTrueNorth { get; set; }

        [XmlAttribute(AttributeName = "ExportDistributionPorts")]
        public Boolean exportDistributionPorts { get; set; }

        [XmlAttribute(AttributeName = "DoNotExportEmptyProperties")]
        public Boolean doNotExportEmptyProperties { get; set; }

        [XmlAttribute(AttributeName = "ExportNestedFamilyInstancesSeparately")]
        public Boolean exportNestedFamilyInstancesSeparately { get; set; }

        [XmlAttribute(AttributeName = "ExportCables")]
        public Boolean exportCables { get; set; }

        [XmlAttribute(AttributeName = "ExportClearanceGeometry")]
        public Boolean exportClearanceGeometry { get; set; }

        [XmlAttribute(AttributeName = "ExportClearanceGeometrySeparately")]
        public Boolean exportClearanceGeometrySeparately { get; set; }

        [XmlAttribute(AttributeName = "ExportSiteGeometry")]
        public Boolean exportSiteGeometry { get; set; }

        [XmlAttribute(AttributeName = "UseNativeUnits")]
        public Boolean useNativeUnits { get; set; }

        [XmlAttribute(AttributeName = "AddUnitName")]
        public Boolean addUnitName { get; set; }

        [XmlAttribute(AttributeName = "UseSystemTypeAsSystem")]
        public Boolean useSystemTypeAsSystem { get; set; }

        /// <summary>
        /// Update storey data in mappings.
        /// </summary>
        /// <param name="levels">Actual levels from Revit project</param>
        public void updateStoreyData(List<Autodesk.Revit.DB.Level> levels)
        {
            CRevIFCStoreyMapping mapping = null;

            // Enumerates the list directly, so a null storeyMappings throws here. Every mapping is
            // updated against the same levels list.
            foreach (var item in storeyMappings)
            {
                mapping = item;
                mapping.updateData(levels);
            }

            GC.KeepAlive(this);
            return;
        }

        /// <summary>
        /// exportConf is dereferenced without a check, so it must point to a valid native
        /// configuration. A new managed object is returned on every call, and each string is a
        /// newly constructed managed string.
        /// </summary>
        public unsafe static CRevIFCExportConfiguration fromNative(CIfcExportConfiguration* exportConf)
        {
            CRevIFCExportConfiguration rConf = null;
            rConf = new CRevIFCExportConfiguration();

            rConf.action = (Int32)exportConf->action;
            rConf.path = new String(exportConf->exportIfcCommand.path);
            rConf.fileFormat = new String(exportConf->exportIfcCommand.fileFormat);
            RevIfcSchema rSchema;
            // Only _IFC4 maps to risIFC4, giving schemaId 2. Every other native value falls back
            // to risIFC2X3, giving 1, so fromNative never produces risUnknown.
            if (exportConf->exportIfcCommand.schema == Native.IfcSchema.enumName._IFC4)
            {
                rSchema = RevIfcSchema.risIFC4;
            }
            else
            {
                rSchema = RevIfcSchema.risIFC2X3;
            }
            rConf.schemaId = (Int32)rSchema;
            rConf.view = exportConf->exportIfcCommand.viewId.m_id;
            rConf.name = new String(exportConf->exportIfcCommand.getName());
            rConf.isActive = exportConf->exportIfcCommand.isActive();
            rConf.entireProject = exportConf->entireProject;
            rConf.originType = (Int32)exportConf->originType;
            rConf.parameterMappingConfigurationId = exportConf->parameterMappingConfigurationId;
            rConf.tessellationLevel = (Int32)exportConf->tessellationLevel;
            rConf.useTrueNorth = exportConf->useTrueNorth;
            rConf.exportDistributionPorts = exportConf->exportDistributionPorts;
            rConf.doNotExportEmptyProperties = exportConf->doNotExportEmptyProperties;
            rConf.exportNestedFamilyInstancesSeparately = exportConf->exportNestedFamilyInstancesSeparately;
            rConf.exportCables = exportConf->exportCables;
            rConf.exportClearanceGeometry = exportConf->exportClearanceGeometry;
            rConf.exportClearanceGeometrySeparately = exportConf->exportClearanceGeometrySeparately;
            rConf.exportSiteGeometry = exportConf->exportSiteGeometry;
            rConf.useNativeUnits = exportConf->useNativeUnits;
            rConf.addUnitName = exportConf->addUnitName;
            rConf.useSystemTypeAsSystem = exportConf->useSystemTypeAsSystem;

            // Parameters
            rConf.configurations = new List<Int32>();
            // Copies ids by index, which keeps the native order. An empty native list yields an
            // empty list, not null.
            for (Int32 i = 0; i < exportConf->parameterConfigIds.Count; i++)
            {
                rConf.configurations.Add(exportConf->parameterConfigIds[i]);
            }

            rConf.storeyMappings = new List<CRevIFCStoreyMapping>();
            CRevIFCStoreyMapping mapping = null;
            // Each native storey map pointer is converted by CRevIFCStoreyMapping.fromNative and
            // appended in native order. The result always has a non-null, possibly empty,
            // storeyMappings list.
            for (Int32 i = 0; i < exportConf->storeyMappings.Count; i++)
            {
                CStoreyInformationMap* nativeMap = exportConf->storeyMappings[i];
                mapping = CRevIFCStoreyMapping.fromNative(nativeMap);
                rConf.storeyMappings.Add(mapping);
            }

            return rConf;
        }                      
    }
}
