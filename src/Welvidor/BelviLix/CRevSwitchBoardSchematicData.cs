/*
 * Holds the data of a switchboard schematic drawn on Revit sheets: curve, connector and
 * circuit-parameter holders, plus the row logic that ties a placed row family to the annotations
 * around it. A row reads its sheet's schema angle and its circuit link when it is built. It finds
 * its symbols by taking its family type's bounding box, moving it to the row's insertion point,
 * and keeping the view's elements that fall inside that box. Two static caches are shared by every
 * row: outlines keyed by family type, and symbol ids keyed by row instance. They persist between
 * calls until resetSymbolCache replaces them, or until a row's entry is removed when its symbols
 * are deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.RevitCommonUtils;
using Autodesk.Revit.UI.Selection;
using Welvidor.RevitAPI.Element;
using Autodesk.Revit.DB.Electrical;

namespace Welvidor.BelviLix
{
    public partial class CRevSwitchBoardSchematic
    {
        /// <summary>
        /// Returns the stored list object itself, so callers that change it change the schematic's
        /// own circuit list.
        /// </summary>
        public List<ElectricalSystem> circuitSet
        {
            get { return m_circuitSet; }
        }

        public String panelName
        {
            get { return m_panelName; }
        }

        ElectricalSystemType m_systemType;
        List<ElectricalSystem> m_circuitSet;
        String m_panelName;
        Document m_document;

        public static String RowFamilyIdentifier
        {
            get { return "MC_"; }
        }

        public static String DataRowFamilyIdentifier
        {
            get { return "DATA"; }
        }

        public static String FeederRowFamilyIdentifier
        {
            get { return "FEEDER"; }
        }
    }

    /// <summary>
    /// Wraps one detail curve. The endpoints, direction and adjacent rows start unset and are
    /// assigned later through the setters.
    /// </summary>
    public class CRevSwbSchematicCurveData
    {
        public ElementId lineStyle
        {
            // Reads the curve's LineStyle on every call rather than storing it.
            get { return m_detailCurve.LineStyle.Id; }
        }
        public DetailCurve detailCurve
        {
            get { return m_detailCurve; }
        }
        public XYZ startPoint
        {
            get { return m_startPoint; }

            set { m_startPoint = value; }
        }
        public XYZ endPoint
        {
            get { return m_endPoint; }

            set { m_endPoint = value; }
        }

        public XYZ direction
        {
            get { return m_direction; }

            set { m_direction = value; }
        }

        public Boolean hasDirection
        {
            // False both for a null direction and for the zero vector, so a freshly built instance
            // reports no direction until one is assigned.
            get { return this.direction != null && !this.direction.IsZeroLength(); }
        }

        public CRevSwbSchematicRow startRow
        {
            get { return m_startRow; }

            set { m_startRow = value; }
        }

        public CRevSwbSchematicRow endRow
        {
            get { return m_endRow; }

            set { m_endRow = value; }
        }

        public Boolean isLine
        {
            // Classifies the live geometry curve each time it is asked, so it follows later edits
            // to the detail curve.
            get { return CRevGeomUtils.isLine(m_detailCurve.GeometryCurve); }
        }

        public Boolean isArc
        {
            get { return CRevGeomUtils.isArc(m_detailCurve.GeometryCurve); }
        }

        public CRevSwbSchematicCurveData(DetailCurve detailCurve)
        {
            // The curve is required because lineStyle, isLine and isArc all dereference it without
            // checks.
            if (detailCurve == null)
            {
                throw new ArgumentNullException("detailCurve is null");
            }
            m_detailCurve = detailCurve;
            m_startPoint = null;
            m_endPoint = null;
            // Direction starts as XYZ.Zero rather than null; hasDirection treats both the same.
            m_direction = XYZ.Zero;
            m_startRow = null;
            m_endRow = null;
        }

        DetailCurve m_detailCurve;
        XYZ m_startPoint;
        XYZ m_endPoint;
        XYZ m_direction;
        CRevSwbSchematicRow m_startRow;
        CRevSwbSchematicRow m_endRow;
    }

    /// <summary>
    /// Plain record of one node: the circuit id seen there, the XYZ cctOrgToNode, and a flag
    /// marking the id as temporary.
    /// </summary>
    public class CRevSwbSchematicConnectorCurveNodeCircuitData
    {
        public String circuitIdAtNode;
        public XYZ cctOrgToNode;
        public Boolean isTemporaryCircuitId;
        public CRevSwbSchematicConnectorCurveNodeCircuitData(string circuitIdAtNode, XYZ cctOrgToNode, Boolean isTemporaryCircuitId)
        {
            this.circuitIdAtNode = circuitIdAtNode;
            this.cctOrgToNode = cctOrgToNode;
            this.isTemporaryCircuitId = isTemporaryCircuitId;
        }
    }

    /// <summary>
    /// Both properties hand back the stored references directly, with no copying or null handling.
    /// </summary>
    public class CRevSwbSchematicConnectorCurve
    {
        public DetailCurve detailCurve
        {
            get { return m_detailCurve; }
        }
        public List<CRevSwbSchematicConnectorCurveNodeCircuitData> circuitIdsAtNodes
        {
            get { return m_circuitIdsAtNodes; }
        }

        DetailCurve m_detailCurve;
        List<CRevSwbSchematicConnectorCurveNodeCircuitData> m_circuitIdsAtNodes;
    }

    public partial class CRevSwbSchematicRow
    {
        /// <summary>
        /// The row must sit in a sheet view, because the owner view is cast directly to ViewSheet.
        /// </summary>
        public CRevSwbSchematicRow(FamilyInstance rowFamilyInstance)
        {
            m_orginalSymbols = new List<Element>();

            m_instance = rowFamilyInstance;
            m_hostSheet = (ViewSheet)m_instance.Document.GetElement(m_instance.OwnerViewId);
            m_symbolOutline = null;

            // The angle starts at 0.0 and is passed by ref. If the sheet parameter is not written,
            // the direction falls back to (1, 0, 0).
            double shemaAngle = 0.0;

            using (
                CElementParameters schemaSheetParams =
                    new CElementParameters((Element)this.m_hostSheet))
            {
                schemaSheetParams.tryGetValue(CSharedParamRepository.get(CSharedParamRepository.Names.SheetSwbSchemaDirParam), ref shemaAngle);
            }

            // Math.Cos and Math.Sin take radians; an angle of π/2 gives the direction (0, 1, 0).
            // The vector always lies in the XY plane and has unit length.
            m_shemaDirection = new XYZ(Math.Cos(shemaAngle), Math.Sin(shemaAngle), 0.0);

            using (CElementParameters rowFamilyParams = new CElementParameters(m_instance))
            {
                // m_orginalCircuitId keeps whatever value it had, null for a new row, if the
                // family has no readable "MC_Model_circuit_link" value.
                rowFamilyParams.tryGetValue("MC_Model_circuit_link", ref m_orginalCircuitId);
            }

            Location instanceLocation = m_instance.Location;
            LocationPoint instanceLocationPoint = instanceLocation as LocationPoint;
            // The row needs a point-based location; for any other location the as-cast yields null
            // and reading Point throws.
            m_origin = instanceLocationPoint.Point;
        }

        public FamilyInstance instance
        {
            get { return m_instance; }
        }

        public ViewSheet hostSheet
        {
            get { return m_hostSheet; }
        }

        public XYZ origin
        {
            get { return m_origin; }
        }

        public List<Element> orginalSymbols
        {
            get
            {
                return m_orginalSymbols;
            }
            set
            {
                m_orginalSymbols = value;
            }
        }

        public String orginalCircuitId
        {
            get
            {
                return m_orginalCircuitId;
            }
            set
            {
                m_orginalCircuitId = value;
            }
        }

        public XYZ shemaDirection
        {
            get
            {
                return m_shemaDirection;
            }
            set
            {
                m_shemaDirection = value;
            }
        }

        public ElectricalSystem circuitByProject
        {
            get { return m_circuitByProject; }
            set { m_circuitByProject = value; }
        }

        /// <summary>
        /// Scans symbolElements in order and returns the id of the first base symbol it finds, or
        /// String.Empty when there is none.
        /// </summary>
        public String baseSymbolId
        {
            get
            {
                foreach (Element symbolElement in this.symbolElements)
                {
                    String symbolId = null;
                    if (isBaseSymbol(symbolElement, ref symbolId))
                        return symbolId;
                }
                return String.Empty;
            }
        }

        /// <summary>
        /// Builds a new list on each call by resolving symbolElementIds, and leaves out ids that no
        /// longer resolve to an element.
        /// </summary>
        public List<Element> symbolElements
        {
            get
            {
                List<Element> map = new List<Element>();

                Element element = null;
                foreach (ElementId symbolElementId in this.symbolElementIds)
                {
                    element = this.m_instance.Document.GetElement(symbolElementId);
                    if (element != null)
                    {
                        map.Add(element);
                    }
                }
                return map;
            }
        }

        /// <summary>
        /// On the first call for a row, the ids come from a spatial query over getSymbolArea. Later
        /// calls reuse the cached ids and drop any whose element is gone or invalid. Both paths
        /// write the result back, so the cached entry only shrinks until it is removed.
        /// </summary>
        public List<ElementId> symbolElementIds
        {
            get
            {
                List<ElementId> map = new List<ElementId>();

                if (!sm_symbolElementCache.ContainsKey(m_instance.Id.GetValue()))
                {
                    List<Element> symbolElements = CRevSwbSchematicRow.getSymbols(this.m_instance.Document, this.m_instance.OwnerViewId, this.getSymbolArea());
                    foreach (Element symbol in symbolElements)
                        map.Add(symbol.Id);
                }
                else
                {
                    List<ElementId> elementIds = sm_symbolElementCache[m_instance.Id.GetValue()];

                    Element element = null;
                    foreach (ElementId elementId in elementIds)
                    {
                        element = this.m_instance.Document.GetElement(elementId);
                        if (element != null && element.IsValidObject)
                        {
                            map.Add(elementId);
                        }
                    }
                }

                // The returned list is the same object stored in the cache, so a caller that
                // changes it also changes the cached entry.
                sm_symbolElementCache[m_instance.Id.GetValue()] = map;

                return map;
            }
        }

        /// <summary>
        /// Example: a cached type outline of (0,0)-(10,2) for a row placed at (5,3) gives the area
        /// (5,3)-(15,5).
        /// </summary>
        public Outline getSymbolArea()
        {
            Location rowInstanceLocation = this.m_instance.Location;
            LocationPoint rowInstanceLocationPoint = rowInstanceLocation as LocationPoint;

            Outline symbolOutline = null;

            // Outlines are cached per family type, not per instance, and are taken from the
            // bounding box in the document's active view at the first request. Every row of that
            // type reuses this outline; only the translation below differs.
            if (!sm_symbolOutlineCache.ContainsKey(this.m_instance.Symbol.Id.GetValue()))
            {
                BoundingBoxXYZ symbolBoundingBox = this.m_instance.Symbol.get_BoundingBox(this.m_hostSheet.Document.ActiveView);

                symbolOutline = new Outline(symbolBoundingBox.Min, symbolBoundingBox.Max);

                sm_symbolOutlineCache.Add(
                    this.m_instance.Symbol.Id.GetValue(),
                    symbolOutline
                );
            }
            else
            {
                symbolOutline = sm_symbolOutlineCache[this.m_instance.Symbol.Id.GetValue()];
            }

            Outline translatedOutline = new Outline(
                symbolOutline.MinimumPoint.Add(rowInstanceLocationPoint.Point),
                symbolOutline.MaximumPoint.Add(rowInstanceLocationPoint.Point)
            );
            return translatedOutline;
        }

        /// <summary>
        /// Filters the elements the symbols manager lists for the view, with a rule for each
        /// category. Lines count when both ends are inside the box, generic annotations and detail
        /// components when their location point is inside, and text notes when their Coord is
        /// inside. Elements of any other category are never returned.
        /// </summary>
        public static List<Element> getSymbols(Document document, ElementId viewId, Outline scopeBox)
        {
            List<Element> symbols = CRevSwbSchematicSheets.get_allSymbolsManager(document).InstancesByViewId(viewId);

            List<Element> retVal = new List<Element>();

            Element element = null;
            Location elementLocation = null;
            LocationCurve elementLocationCurve = null;
            XYZ curveStart = null, curveEnd = null;
            LocationPoint elementLocationPoint = null ;
            XYZ elementPt = null;
            TextNote elementTextNote = null;
            XYZ titlePt = null;
            foreach (Element symbol in symbols)
            {
                element = symbol;

                // Deleted elements can still be listed by the manager, so they are skipped before
                // their Location is read.
                if (!element.IsValidObject)
                    continue;

                elementLocation = element.Location;

                if (element.Category.Id.GetCategoryValue() == BuiltInCategory.OST_Lines)
                {
                    elementLocationCurve = elementLocation as LocationCurve;

                    curveStart = null; curveEnd = null;

                    // An unbound curve has no endpoints, so the point at raw parameter 0 stands in
                    // for both ends.
                    if (elementLocationCurve.Curve.IsBound)
                    {
                        curveStart = elementLocationCurve.Curve.GetEndPoint(0);
                        curveEnd = elementLocationCurve.Curve.GetEndPoint(1);
                    }
                    else
                    {
                        curveStart = elementLocationCurve.Curve.Evaluate(0.0, false);
                        curveEnd = curveStart;
                    }

                    // A line whose vector has a dot product with the schematic direction close to
                    // zero is tested strictly, with no tolerance; all other lines get
                    // symbolAreaTolerance. A zero-length line, as in the unbound case, always has
                    // a zero dot product and so is tested strictly.
                    double tolerance;
                    if (IsLineParallelToDataRowDirection(curveStart, curveEnd, document.GetElement(viewId)))
                        tolerance = 0.0;
                    else
                        tolerance = symbolAreaTolerance;

                    if (scopeBox.Contains(curveStart, tolerance) && scopeBox.Contains(curveEnd, tolerance))
                        retVal.Add(element);
                }
                else if ((element.Category.Id.GetCategoryValue() == BuiltInCategory.OST_GenericAnnotation)
                    || (element.Category.Id.GetCategoryValue() == BuiltInCategory.OST_DetailComponents))
                {
                    CRevSwbSchematicRowType type = CRevSwbSchematicSheets.rowType(element);

                    // Data-row and feeder-row instances are annotations too; skipping them keeps
                    // such row instances out of another row's symbols.
                    if (type == CRevSwbSchematicRowType.DataRow || type == CRevSwbSchematicRowType.FeederRow)
                        continue;

                    // Like the row itself, these elements are assumed to be point-based; otherwise
                    // the as-cast gives null and reading Point throws.
                    elementLocationPoint = elementLocation as LocationPoint;
                    elementPt = elementLocationPoint.Point;

                    if (scopeBox.Contains(elementPt, 0.0))
                        retVal.Add(element);
                }
                else if ((element.Category.Id.GetCategoryValue() == BuiltInCategory.OST_TextNotes))
                {
                    elementTextNote = (TextNote)element;

                    titlePt = elementTextNote.Coord;

                    if (scopeBox.Contains(titlePt, 0.0))
                        retVal.Add(element);
                }

            }

            return retVal;
        }

        /// <summary>
        /// Only family instances qualify. A non-empty "MC_Symbol_ID" decides the result alone, by
        /// whether it contains "MCX08", so a name with the marker is ignored when that id lacks it.
        /// symbolId is written only when the method returns true.
        /// </summary>
        public static bool isBaseSymbol(Element elem, ref String symbolId)
        {
            using (CRevElement revelem = new CRevElement(elem))
            {
                if (revelem.famInstance == null)
                {
                    return false;
                }

                // The family's settings are loaded anew for every element checked.
                CRevElementSettings revelemSettings =
                    new CRevElementSettings(revelem.famInstance.Symbol.Family);
                revelemSettings.load();

                String symbolIdParam = revelemSettings.value("MC_Symbol_ID");
                if (!String.IsNullOrEmpty(symbolIdParam))
                {
                    if (symbolIdParam.Contains("MCX08"))
                    {
                        symbolId = symbolIdParam;
                        return true;
                    }
                }
                else if (elem.Name.Contains("MCX08"))
                {
                    symbolId = elem.Name;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Runs the same test as the overload above and discards the symbol id.
        /// </summary>
        public static bool isBaseSymbol(Element elem)
        {
            String symbolId = String.Empty;
            return isBaseSymbol(elem, ref symbolId);
        }

        /// <summary>
        /// Swaps in new dictionaries, so every row's outline and symbol list is recomputed on its
        /// next request.
        /// </summary>
        public static void resetSymbolCache()
        {
            sm_symbolOutlineCache = new Dictionary<long, Outline>();
            sm_symbolElementCache = new Dictionary<long, List<ElementId>>();
        }

        /// <summary>Deletes the row's base symbols; the other symbols stay.</summary>
        public void clearBaseSymbol()
        {
            // Document.Delete is called only when at least one base symbol was found.
            List<ElementId> ids = new List<ElementId>();
            foreach (Element symbol in this.symbolElements)
            {
                if (isBaseSymbol(symbol))
                    ids.Add(symbol.Id);
            }
            if (ids.Count > 0)
                m_instance.Document.Delete(ids);
            // Dropping the entry makes the next symbolElementIds call query the area again instead
            // of filtering the old list.
            sm_symbolElementCache.Remove(m_instance.Id.GetValue());
        }

        /// <summary>Deletes every symbol of the row and the row itself.</summary>
        public void clearAll()
        {
            // This list is the cached one. Removing the cache entry before adding the row's own id
            // keeps that id out of any later lookup.
            List<ElementId> ids = this.symbolElementIds;
            sm_symbolElementCache.Remove(m_instance.Id.GetValue());
            ids.Add(m_instance.Id);
            m_instance.Document.Delete(ids);
        }

        /// <summary>
        /// Returns true when the dot product of the line vector and the sheet's schematic direction
        /// is below 1e-6 in absolute value. The line vector is not normalized, so the test is
        /// stricter for longer lines. Example: direction (1,0,0) and a line from (0,0,0) to (0,5,0)
        /// give 0, so true. Null inputs, or a view that is not a sheet, give false.
        /// </summary>
        static private bool IsLineParallelToDataRowDirection(XYZ startP, XYZ endP, Element schemaSheetElement)
        {
            if (startP == null || endP == null || schemaSheetElement == null) return false;
            ViewSheet schemaSheet = schemaSheetElement as ViewSheet;
            if (schemaSheet == null) return false;
            XYZ rowDir = CRevSwbSchematicSheets.getSchematicDirection(schemaSheet);
            if (rowDir == null) return false;
            XYZ lineDir = startP.Subtract(endP);
            if (Math.Abs(rowDir.DotProduct(lineDir)) < 0.000001) return true;
            return false;
        }

        List<Element> m_orginalSymbols;
        FamilyInstance m_instance;
        XYZ m_origin;
        ViewSheet m_hostSheet;
        String m_orginalCircuitId;
        ElectricalSystem m_circuitByProject;
        XYZ m_shemaDirection;
        Outline m_symbolOutline;

        /// <summary>
        /// 0.25 mm expressed in Revit's internal feet, about 0.00082 ft. getSymbols uses it as the
        /// containment margin for lines that fail the direction test.
        /// </summary>
        static public double symbolAreaTolerance = UnitUtils.ConvertToInternalUnits(0.25, UnitTypeId.Millimeters);

        /// <summary>
        /// Both caches are keyed by element id values. They are shared by every row and live until
        /// resetSymbolCache or the removal of a single entry.
        /// </summary>
        static Dictionary<long, Outline> sm_symbolOutlineCache = new Dictionary<long, Outline>();
        static Dictionary<long, List<ElementId>> sm_symbolElementCache = new Dictionary<long, List<ElementId>>();
    }

    /// <summary>
    /// Holds one value tagged with a storage code: 1 for int, 2 for double, 3 for string. Only the
    /// field that matches the code holds meaningful data; the others keep their defaults.
    /// </summary>
    public class CRevCircuitParameter
    {
        public int storageType
        {
            get { return m_storageType; }
        }

        public double asDouble
        {
            get { return m_valueDbl; }
        }

        public int asInteger
        {
            get { return m_valueInt; }
        }

        public String asString
        {
            get { return m_valueStr; }
        }

        public CRevCircuitParameter(String valueStr)
        {
            m_storageType = 3; // string
            m_valueStr = valueStr;
        }

        public CRevCircuitParameter(int valueInt)
        {
            m_storageType = 1; // int
            m_valueInt = valueInt;
        }

        public CRevCircuitParameter(double valueDbl)
        {
            m_storageType = 2; // double
            m_valueDbl = valueDbl;
        }

        /// <summary>
        /// A parameter whose storage is not double, integer or string leaves the code at 0 and
        /// every value at its default.
        /// </summary>
        public CRevCircuitParameter(Parameter parameter)
        {
            if (parameter.StorageType == StorageType.Double)
            {
                m_storageType = 2;
                m_valueDbl = parameter.AsDouble();
            }
            else if (parameter.StorageType == StorageType.Integer)
            {
                m_storageType = 1;
                m_valueInt = parameter.AsInteger();
            }
            else if (parameter.StorageType == StorageType.String)
            {
                m_storageType = 3;
                m_valueStr = parameter.AsString();
            }
        }

        int m_storageType;
        double m_valueDbl;
        int m_valueInt;
        String m_valueStr;
    }
}
