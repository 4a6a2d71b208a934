/*
 * Provides the shared pieces of the bill-of-materials report. Property sources pair a numeric id
 * with a category and optional family, duct, fan or part-class detail, and classify themselves by
 * fixed id ranges. Parameter readers turn a Revit element's property into a report value that
 * carries raw data and display text. Those values are collected in report elements, which also
 * carry quantity totals. Static helpers filter elements by category and level, test for instances,
 * and turn native property and value arrays into a generic spreadsheet exporter.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Welvidor.BelviLix.Common.Export;
using Welvidor.RevitAPI.Element;

#nullable enable
namespace Welvidor.BelviLix
{
    public static partial class CRevBOM
    {
        /// <summary>
        /// Thrown to abandon a report run; carries only a message and an optional inner exception.
        /// </summary>
        public class CancelOperationException : Exception
        {
            #region Constructors: -------------------------------------------------------------------------------------------

            public CancelOperationException(string message, Exception innerException) : base(message, innerException) { }
            public CancelOperationException(string message) : base(message) { }
            public CancelOperationException() { }

            #endregion
        }

        public class CPropertySource
        {
            public enum DuctType
            {
                Unknown,
                Rectangular,
                Round
            }

            public enum FanType
            {
                Unknown,
                Duct,
                Roof,
                AHU
            }

            /// <summary>
            /// Every constructor calls init first, so fields a constructor does not set keep init's
            /// defaults.
            /// </summary>
            protected MrvBOM.CPropertySource.Id m_id;
            protected string m_name;
            protected Autodesk.Revit.DB.BuiltInCategory m_cat;
            protected int m_partClass;
            protected CRevBOM.CPropertySource.DuctType m_ductType;
            protected CRevBOM.CPropertySource.FanType m_fanType;
            protected string m_familyName;

            public CPropertySource(MrvBOM.CPropertySource.Id id, string name,
                Autodesk.Revit.DB.BuiltInCategory cat, string familyName)
            {
                // init runs before the family check, so an empty name throws before a null family
                // is looked at; an empty family string is accepted.
                init(id, name);
                if (familyName == null)
                    throw new ArgumentException("familyName is null");
                m_cat = cat;
                m_familyName = familyName;
            }

            public CPropertySource(MrvBOM.CPropertySource.Id id, string name,
                Autodesk.Revit.DB.BuiltInCategory cat,
                CRevBOM.CPropertySource.FanType fanType)
            {
                init(id, name);
                m_cat = cat;
                // Fan sources always get part class 210, whatever the caller passes.
                m_partClass = 210;
                m_fanType = fanType;
            }

            public CPropertySource(MrvBOM.CPropertySource.Id id, string name,
                Autodesk.Revit.DB.BuiltInCategory cat,
                CRevBOM.CPropertySource.DuctType ductType)
            {
                init(id, name);
                m_cat = cat;
                m_ductType = ductType;
            }

            public CPropertySource(MrvBOM.CPropertySource.Id id, string name, BuiltInCategory cat, int partClass)
            {
                init(id, name);
                m_cat = cat;
                m_partClass = partClass;
            }

            public CPropertySource(MrvBOM.CPropertySource.Id id, string name, BuiltInCategory cat)
            {
                init(id, name);
                m_cat = cat;
            }

            public MrvBOM.CPropertySource.Id id => m_id;

            public string name => m_name;

            public Autodesk.Revit.DB.BuiltInCategory category => m_cat;

            public int partClass => m_partClass;

            public CRevBOM.CPropertySource.DuctType ductType => m_ductType;

            public CRevBOM.CPropertySource.FanType fanType => m_fanType;

            public string familyName => m_familyName;

            [return: MarshalAs(UnmanagedType.U1)]
            public bool isVentilation()
            {
                int id = (int)m_id;
                // Classifies by fixed id ranges, inclusive at both ends; 187 falls outside this
                // test because the ranges stop at 186 and resume at 188.
                return (id >= 101 && id <= 105) || (id >= 121 && id <= 127) || (id >= 141 && id <= 152)
                    || (id >= 161 && id <= 164) || (id >= 181 && id <= 186) || id == 188
                    || id == 201 || id == 221;
            }

            [return: MarshalAs(UnmanagedType.U1)]
            public bool isPiping()
            {
                int id = (int)m_id;
                // 327 is excluded here because the ranges 321–326 and 328–331 skip it.
                return (id >= 301 && id <= 309) || (id >= 321 && id <= 326) || (id >= 328 && id <= 331)
                    || (id >= 341 && id <= 342) || (id >= 361 && id <= 369) || id == 381
                    || (id >= 501 && id <= 503) || (id >= 521 && id <= 527) || (id >= 541 && id <= 549)
                    || (id >= 561 && id <= 562) || (id >= 581 && id <= 589) || (id >= 701 && id <= 702)
                    || (id >= 721 && id <= 723) || (id >= 741 && id <= 744) || (id >= 761 && id <= 762)
                    || (id >= 781 && id <= 789);
            }

            [return: MarshalAs(UnmanagedType.U1)]
            public bool isSewer()
            {
                int id = (int)m_id;
                return (id >= 901 && id <= 903) || (id >= 910 && id <= 911) || id == 921
                    || (id >= 941 && id <= 950) || (id >= 961 && id <= 962);
            }

            [return: MarshalAs(UnmanagedType.U1)]
            public bool isElectrical()
            {
                int id = (int)m_id;
                return id == 1101 || (id >= 1121 && id <= 1127) || (id >= 1141 && id <= 1142)
                    || (id >= 1161 && id <= 1169) || (id >= 1181 && id <= 1192) || (id >= 1201 && id <= 1202)
                    || (id >= 1211 && id <= 1218) || id == 1321 || id == 1601;
            }

            [return: MarshalAs(UnmanagedType.U1)]
            public bool isTeleData()
            {
                int id = (int)m_id;
                return (id >= 1221 && id <= 1228) || (id >= 1241 && id <= 1250) || (id >= 1261 && id <= 1265)
                    || (id >= 1281 && id <= 1286) || (id >= 1301 && id <= 1306) || (id >= 1322 && id <= 1328);
            }

            [return: MarshalAs(UnmanagedType.U1)]
            public bool isPipingOther()
            {
                int id = (int)m_id;
                // Overlaps the other tests: 305 and 306 also satisfy isPiping, while 187 and 327
                // match only here.
                return id == 187 || id == 305 || id == 306 || id == 327;
            }

            protected void init(MrvBOM.CPropertySource.Id id, string name)
            {
                // Rejects null and empty names alike with ArgumentException.
                if (string.IsNullOrEmpty(name))
                    throw new ArgumentException("name is null or empty");
                m_id = id;
                m_name = name;
                m_cat = BuiltInCategory.INVALID;
                m_partClass = 0;
                m_ductType = CRevBOM.CPropertySource.DuctType.Unknown;
                m_fanType = CRevBOM.CPropertySource.FanType.Unknown;
                m_familyName = string.Empty;
            }
        }

        public class CElement
        {
            protected Autodesk.Revit.DB.Element? m_elem;
            protected CRevBOM.CPropertySource? m_source;

            /// <summary>
            /// Both checks throw ArgumentException, so element and source are never null once the
            /// object exists, despite their nullable types.
            /// </summary>
            public CElement(Autodesk.Revit.DB.Element? elem, CRevBOM.CPropertySource? source)
            {
                if (elem == null)
                    throw new ArgumentException("elem is null");
                if (source == null)
                    throw new ArgumentException("source is null");
                m_elem = elem;
                m_source = source;
            }

            public Autodesk.Revit.DB.Element? element => m_elem;

            public CRevBOM.CPropertySource? source => m_source;
        }

        public class CReportValue
        {
            protected object? m_valueData;
            protected string? m_valueStr;
            public CReportValue(object? data, string? str)
	    {
		m_valueData = data;
		m_valueStr = str;
	    }

            public CReportValue()
            {
                m_valueData = default;
                m_valueStr = default;
            }

            public object? valueData { get => m_valueData; set => m_valueData = value; }

            /// <summary>
            /// Null text is read back as an empty string; valueData stays null when unset.
            /// </summary>
            public string valueStr { get => m_valueStr ?? string.Empty; set => m_valueStr = value; }
        }

        public class CReportElement
        {
            protected List<CRevBOM.CReportValue> m_values;
            protected int m_count;
            protected double m_length;
            protected double m_cableLength;
            protected double m_area;
            protected double m_surfaceArea;

            public CReportElement()
            {
                m_values = new List<CRevBOM.CReportValue>();
                // A new row counts as one item; surfaceArea is not set here and keeps its field
                // default of 0.0.
                m_count = 1;
                m_length = 0.0;
                m_cableLength = 0.0;
                m_area = 0.0;
            }

            public IList<CRevBOM.CReportValue> values => (IList<CRevBOM.CReportValue>)m_values;

            public int count { get => m_count; set => m_count = value; }

            public double length { get => m_length; set => m_length = value; }

            public double cableLength { get => m_cableLength; set => m_cableLength = value; }

            public double area { get => m_area; set => m_area = value; }

            public double surfaceArea { get => m_surfaceArea; set => m_surfaceArea = value; }

            public string getValueString()
            {
                var str1 = new System.Text.StringBuilder();
                // Joins every value's text in list order with no separator; values "A" and "12"
                // give "A12".
                foreach (CRevBOM.CReportValue reportValue in m_values)
                    str1.Append(reportValue.valueStr);
                string str2 = str1.ToString();
                // Keeps the object alive until the string is built.
                GC.KeepAlive((object)this);
                return str2;
            }
        }

        public class CUserMessageException : Exception
        {
            public CUserMessageException(string message, Exception innerException) : base(message, innerException) { }
            public CUserMessageException(string message) : base(message) { }
            public CUserMessageException() { }
        }

        #region Functions: --------------------------------------------------------------------------------------------------

        /// <summary>
        /// Reads a shared parameter by GUID into a report value. A malformed guidStr throws from
        /// the Guid constructor.
        /// </summary>
        public static CRevBOM.CReportValue getPropertyValue(CRevElement elem, string guidStr, string defaultName)
        {
            Welvidor.RevitCommonUtils.CParameter? parameter = (Welvidor.RevitCommonUtils.CParameter)null;
            object? data = default;
            Autodesk.Revit.DB.ElementId? elementId = (Autodesk.Revit.DB.ElementId)null;
            var guid = new Guid(guidStr);
            parameter = elem.Parameters.parameter(guid);
            if (parameter == null || !parameter.paramExists)
                parameter = elem.TypeParameters.parameter(guid);
            if (parameter == null || !parameter.paramExists)
                return new CRevBOM.CReportValue(null, string.Empty);
            data = (object)null;
            // Data is boxed as int, double, string or long by storage type, and a parameter with
            // no value gets 0, 0.0, "" or 0. Any other storage type leaves data null.
            if (parameter.storageType == StorageType.Integer)
            {
                int num = parameter.hasValue ? parameter.asInteger() : 0;
                data = (object)num;
            }
            else if (parameter.storageType == StorageType.Double)
            {
                double num = parameter.hasValue ? parameter.asDouble() : 0.0;
                data = (object)num;
            }
            else if (parameter.storageType == StorageType.String)
            {
                string str = parameter.hasValue ? parameter.asString() : string.Empty;
                data = (object)str;
            }
            else if (parameter.storageType == StorageType.ElementId)
            {
                long num = 0;
                if (parameter.hasValue)
                {
                    elementId = parameter.asElementId();
                    if (elementId != (Autodesk.Revit.DB.ElementId)null)
                        num = ElemId.GetValue(elementId);
                }
                data = (object)num;
            }
            // Text is empty when there is no value, so a zero in data with empty text means the
            // value is unset. Otherwise the text is formatted in the UI units.
            string str1 = !parameter.hasValue ? string.Empty : CRevUtil.parameterValueToString(parameter.parameter, UnitConversionMethod.ConvertToBelvilixUiUnits);
            return new CRevBOM.CReportValue(data, str1);
        }

        public static CRevBOM.CReportValue getPropertyValue(CRevElement elem, CRvtProperty.Id propertyId)
        {
            var property = new CRevProperty(propertyId, elem);
            // Unit conversion is set before either read, so the display string is in UI units.
            property.unitConversionMethod = UnitConversionMethod.ConvertToBelvilixUiUnits;
            var valueStr = property.valueAsString();
            var data = property.rawValueAsObject();
            return new CRevBOM.CReportValue(data, valueStr);
        }

        public static List<Autodesk.Revit.DB.Element> findElements(Document doc,
            List<BuiltInCategory> cats, List<string> levels)
        {
            // Forwards with null as the fourth list.
            return CRevBOM.findElements(doc, cats, levels, (List<string>)null);
        }

        public static List<Autodesk.Revit.DB.Element> findElements(Document doc,
            BuiltInCategory cat, List<string> levels)
        {
            // Wraps the single category in a one-item list and reuses the list overload.
            var cats = new List<BuiltInCategory>();
            cats.Add(cat);
            List<Autodesk.Revit.DB.Element> elements = CRevBOM.findElements(doc, cats, levels);
            return elements;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool isInstance(Autodesk.Revit.DB.Element elem)
        {
            // Null is not an instance; electrical systems always count without a type check. Any
            // other element counts only if GetTypeId returns a non-null id other than
            // InvalidElementId.
            bool flag;
            Autodesk.Revit.DB.ElementId elementId = (Autodesk.Revit.DB.ElementId)null;
            if (elem == null)
                flag = false;
            else if (elem is ElectricalSystem)
            {
                flag = true;
            }
            else
            {
                elementId = elem.GetTypeId();
                flag = elementId != (Autodesk.Revit.DB.ElementId)null &&
                       elementId != Autodesk.Revit.DB.ElementId.InvalidElementId;
            }

            return flag;
        }

        public static List<BuiltInCategory> makeCategoryList(IEnumerable<BuiltInCategory> cats)
        {
            // Always returns a new list; null input gives an empty list rather than null.
            var builtInCategoryList = new List<BuiltInCategory>();
            if (cats != null)
                builtInCategoryList.AddRange(cats);
            return builtInCategoryList;
        }

        public static unsafe GenericExport? createBomExporter(MrvBOM.CBomPropertyArray* bomProperties,
            MrvBOM.CReportValueArray* repValues)
        {
            var exportColumnList = new List<GenericExportColumn>();
            var stringList = new List<string>();
            // Null property entries are skipped, so the column count can be lower than the array
            // size; 3 properties with one null give 2 columns.
            for (int index = 0; index < NativeBom.getSize((CObjArray*)bomProperties); ++index)
            {
                MrvBOM.CBomProperty* property = NativeBom.getProperty(bomProperties, index);
                if (property != null)
                {
                    // Internal name and display name are copied out of native buffers into managed
                    // strings.
                    var name1 = new string(NativeBom.getBuffer(NativeBom.getName(property)));
                    var name2 = new string(NativeBom.getBuffer(NativeBom.getDisplayName(property)));
                    GenericExportColumn exportColumn =
                        new GenericExportColumn(name1, name2, NativeBom.getColumnFormat(property));
                    exportColumnList.Add(exportColumn);
                }
            }

            // Values are gathered independently of the columns, with null entries skipped, so the
            // two lists need not line up in length.
            for (int index = 0; index < NativeBom.getSize((CObjArray*)repValues); ++index)
            {
                MrvBOM.CReportValue* repValue = NativeBom.getValue(repValues, index);
                if (repValue != null)
                    stringList.Add(new string(NativeBom.getBuffer(NativeBom.getValueText(repValue))));
            }

            // The template path is built from the install directory with a fixed relative path and
            // a backslash separator.
            string str = new string(NativeBom.getInstallDir()) + "\\Design\\BOM Template.xlsx";
            return new GenericExport(exportColumnList, stringList,
                CRevString.localStr(46770, "Bill of Materials"), str);
        }

        #endregion
    }
}
