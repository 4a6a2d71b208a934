/*
 * Two settings classes that XmlSerializer maps to and from XML, one holding spreadsheet export
 * choices and one holding general export choices. Both derive from CRevSerializeXmlBase and set
 * its format value in their constructors. Each public property only wraps a private field with no
 * extra logic, so the XmlElement names, not the property names, fix the XML layout that stored
 * files must match.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;


namespace Welvidor.BelviLix
{

    [XmlRoot(ElementName = "SpreadSheetSelections")]
    public partial class CRevExcelSelections : CRevSerializeXmlBase
    {
        /// <summary>
        /// XmlSerializer calls this parameterless constructor before it reads any elements, so
        /// format keeps this value unless the incoming XML supplies one for it.
        /// </summary>
        public CRevExcelSelections()
        {
            format = "163";
        }

        /// <summary>
        /// Boolean elements default to false on a new instance and whenever the element is absent
        /// from the XML being read.
        /// </summary>
        [XmlElement(ElementName = "AllToOneSheet")]
        public bool allToOneSheet
        {
            get { return _allToOneSheet; }
            set { _allToOneSheet = value; }
        }
        private bool _allToOneSheet;

        [XmlElement(ElementName = "DoNotOverwriteData")]
        public bool doNotOverwriteData
        {
            get { return _doNotOverwriteData; }
            set { _doNotOverwriteData = value; }
        }
        private bool _doNotOverwriteData;

        [XmlElement(ElementName = "NumberFormat")]
        public string numberFormat
        {
            get { return _numberFormat; }
            set { _numberFormat = value; }
        }
        private string _numberFormat;

        /// <summary>
        /// An absent Range element leaves this at 0.
        /// </summary>
        [XmlElement(ElementName = "Range")]
        public int range
        {
            get { return _range; }
            set { _range = value; }
        }
        private int _range;

        /// <summary>
        /// Because XmlElement is applied to a list, each item is written as its own Category
        /// element directly under the root, with no wrapping element; IsNullable = false makes a
        /// null list produce no elements instead of one marked nil.
        /// </summary>
        [XmlElement(ElementName = "Category", IsNullable = false)]
        public List<Common.Data.Serialization.Selection.SelectionItem> categories
        {
            get { return _categories; }
            set { _categories = value; }
        }
        private List<Common.Data.Serialization.Selection.SelectionItem> _categories;


        /// <summary>
        /// Uses the same flat layout as categories, one Parameter element per item.
        /// </summary>
        [XmlElement(ElementName = "Parameter", IsNullable = false)]
        public List<Common.Data.Serialization.Selection.SelectionItem> parameters
        {
            get { return _parameters; }
            set { _parameters = value; }
        }
        private List<Common.Data.Serialization.Selection.SelectionItem> _parameters;


        /// <summary>
        /// The backing field is not initialised, so on a new instance this list is null until it is
        /// assigned.
        /// </summary>
        [XmlElement(ElementName = "Level", IsNullable = false)]
        public List<Common.Data.Serialization.Selection.SelectionItem> levels
        {
            get { return _levels; }
            set { _levels = value; }
        }
        private List<Common.Data.Serialization.Selection.SelectionItem> _levels;

        /// <summary>
        /// A null path writes no TargetPath element.
        /// </summary>
        [XmlElement(ElementName = "TargetPath")]
        public string targetPath
        {
            get { return _targetPath; }
            set { _targetPath = value; }
        }
        private string _targetPath;
    }


    [XmlRoot(ElementName = "GenaralExportSelections")]
    public partial class CRevGenExportSelections : CRevSerializeXmlBase
    {
        /// <summary>
        /// The root element name is matched exactly as spelled in the XmlRoot attribute, so saved
        /// XML loads back only while that spelling is kept; the constructor sets a different format
        /// value from the spreadsheet class.
        /// </summary>
        public CRevGenExportSelections()
        {
            format = "191";
        }

        /// <summary>
        /// These element names keep the lower-case first letter of the properties, unlike the
        /// spreadsheet class, and must stay as written for saved XML to bind back to them.
        /// </summary>
        [XmlElement(ElementName = "isAudit")]
        public bool isAudit
        {
            get { return _IsAudit; }
            set { _IsAudit = value; }
        }
        private bool _IsAudit;

        [XmlElement(ElementName = "isDelRevisions")]
        public bool isDelRevisions
        {
            get { return _IsDelRevisions; }
            set { _IsDelRevisions = value; }
        }
        private bool _IsDelRevisions;

        [XmlElement(ElementName = "isCompactFile")]
        public bool isCompactFile
        {
            get { return _IsCompactFile; }
            set { _IsCompactFile = value; }
        }
        private bool _IsCompactFile;

        [XmlElement(ElementName = "isOpenForPurge")]
        public bool isOpenForPurge
        {
            get { return _IsOpenForPurge; }
            set { _IsOpenForPurge = value; }
        }
        private bool _IsOpenForPurge;

        [XmlElement(ElementName = "removeMafData")]
        public bool removeMafData
        {
            get { return _RemoveMafData; }
            set { _RemoveMafData = value; }
        }
        private bool _RemoveMafData;

        [XmlElement(ElementName = "renameFamiName")]
        public bool renameFamiName
        {
            get { return _RenameFamiName; }
            set { _RenameFamiName = value; }
        }
        private bool _RenameFamiName;

        [XmlElement(ElementName = "renameTypeName")]
        public bool renameTypeName
        {
            get { return _RenameTypeName; }
            set { _RenameTypeName = value; }
        }
        private bool _RenameTypeName;

        [XmlElement(ElementName = "removeAllMafData")]
        public bool removeAllMafData
        {
            get { return _RemoveAllMafData; }
            set { _RemoveAllMafData = value; }
        }
        private bool _RemoveAllMafData;

        [XmlElement(ElementName = "removeAllURLLinks")]
        public bool removeAllURLLinks
        {
            get { return _removeAllURLLinks; }
            set { _removeAllURLLinks = value; }
        }
        private bool _removeAllURLLinks;

        [XmlElement(ElementName = "removeAllSchneiderElectricData")]
        public bool removeAllSchneiderElectricData
        {
            get { return _removeAllSchneiderElectricData; }
            set { _removeAllSchneiderElectricData = value; }
        }
        private bool _removeAllSchneiderElectricData;

        /// <summary>
        /// Kept as a plain integer with 0 as the default; no range is enforced here.
        /// </summary>
        [XmlElement(ElementName = "worksharingSettings")]
        public int worksharingSettings
        {
            get { return _WorkSharingSettings; }
            set { _WorkSharingSettings = value; }
        }
        private int _WorkSharingSettings;

        /// <summary>
        /// Each link item becomes its own Links element, so the plural name repeats once per item
        /// rather than wrapping the group.
        /// </summary>
        [XmlElement(ElementName = "Links", IsNullable = false)]
        public List<Common.Data.Serialization.Selection.SelectionItem> links
        {
            get { return _links; }
            set { _links = value; }
        }
        private List<Common.Data.Serialization.Selection.SelectionItem> _links;


        [XmlElement(ElementName = "ViewSheet", IsNullable = false)]
        public List<Common.Data.Serialization.Selection.SelectionItem> viewSheet
        {
            get { return _viewSheet; }
            set { _viewSheet = value; }
        }
        private List<Common.Data.Serialization.Selection.SelectionItem> _viewSheet;

        /// <summary>
        /// The property name differs from its ScheduLegends element name; only the element name
        /// matters to the stored XML.
        /// </summary>
        [XmlElement(ElementName = "ScheduLegends", IsNullable = false)]
        public List<Common.Data.Serialization.Selection.SelectionItem> schuLegds
        {
            get { return _schuLegds; }
            set { _schuLegds = value; }
        }
        private List<Common.Data.Serialization.Selection.SelectionItem> _schuLegds;


        [XmlElement(ElementName = "Categories", IsNullable = false)]
        public List<Common.Data.Serialization.Selection.SelectionItem> categories
        {
            get { return _categories; }
            set { _categories = value; }
        }
        private List<Common.Data.Serialization.Selection.SelectionItem> _categories;


        [XmlElement(ElementName = "TargetPath")]
        public string targetPath
        {
            get { return _targetPath; }
            set { _targetPath = value; }
        }
        private string _targetPath;


        /// <summary>
        /// Like targetPath, a null value is omitted from the output rather than written as an empty
        /// element.
        /// </summary>
        [XmlElement(ElementName = "OpenPath")]
        public string openPath
        {
            get { return _OpenPath; }
            set { _OpenPath = value; }
        }
        private string _OpenPath;




    }
}
