/*
 * Holds the state of a legend-building dialog. It keeps lists of choices read from a Revit
 * document, such as legend view names, model categories, disciplines, text note types and
 * alignment labels, next to the user's current selections. The protected fetch methods append to
 * those lists from document, so document must be set and the lists created before they run, and
 * calling one twice duplicates entries. selectedLevelNames and selectedTextAlignFlags are worked
 * out again from the stored selections on every read. CRevLegendElementType pairs an element type
 * with its elements, and CRevLegendTableCell holds one cell's text, image, native geometry
 * pointers and text style.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
    public partial class CRevLegendToolDialogData : IDisposable
    {
        /// <summary>
        /// Walks the legend view names, collected by fetchLegendViews or assigned through
        /// legendViewNames, with case-sensitive ordinal comparison. A null list, or a null entry
        /// reached before a match, throws NullReferenceException.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool isViewExist(string viewName)
        {
            bool result;
            string sMCRevViewName = null;
            List<string>.Enumerator enumerator = m_viewNames.GetEnumerator();
            while (enumerator.MoveNext())
            {
                sMCRevViewName = enumerator.Current;
                if (sMCRevViewName.Equals(viewName))
                {
                    GC.KeepAlive(this);
                    result = true;
                    return result;
                }
            }
            result = false;
            return result;
        }
        /// <summary>
        /// The Revit document that every fetch method reads from; set it before calling them.
        /// </summary>
        public Document document
        {
            get
            {
                Document result = m_document;
                return result;
            }
            set
            {
                m_document = value;
            }
        }
        public UIDocument uiDocument
        {
            get
            {
                UIDocument result = m_uiDocument;
                return result;
            }
            set
            {
                m_uiDocument = value;
            }
        }
        /// <summary>
        /// Like the other list setters, this stores the caller's reference, so the dialog and the
        /// caller share one list object and each sees the other's edits.
        /// </summary>
        public List<string> templatesNames
        {
            get
            {
                List<string> result = m_templateNames;
                return result;
            }
            set
            {
                m_templateNames = value;
            }
        }
        /// <summary>
        /// The same list that fetchLegendViews appends to and isViewExist searches.
        /// </summary>
        public List<string> legendViewNames
        {
            get
            {
                List<string> result = m_viewNames;
                return result;
            }
            set
            {
                m_viewNames = value;
            }
        }
        public List<Level> levels
        {
            get
            {
                List<Level> result = m_levels;
                return result;
            }
            set
            {
                m_levels = value;
            }
        }
        public List<CRevCategory> categories
        {
            get
            {
                List<CRevCategory> result = m_categories;
                return result;
            }
            set
            {
                m_categories = value;
            }
        }
        public List<ViewDiscipline> disciplines
        {
            get
            {
                List<ViewDiscipline> result = m_disciplines;
                return result;
            }
            set
            {
                m_disciplines = value;
            }
        }
        public List<int> scales
        {
            get
            {
                List<int> result = m_scales;
                return result;
            }
            set
            {
                m_scales = value;
            }
        }
        public List<TextNoteType> textStyles
        {
            get
            {
                List<TextNoteType> result = m_textStyles;
                return result;
            }
            set
            {
                m_textStyles = value;
            }
        }
        public List<string> textAlignments
        {
            get
            {
                List<string> result = m_textAlignments;
                return result;
            }
            set
            {
                m_textAlignments = value;
            }
        }
        /// <summary>
        /// Range members start at allUsedObjects = 1, so an unassigned field (0) matches no named
        /// member.
        /// </summary>
        public Range defaultRange
        {
            get
            {
                Range result = m_defaultRange;
                return result;
            }
            set
            {
                m_defaultRange = value;
            }
        }
        public string selectedTemplateName
        {
            get
            {
                string result = m_selectedTemplateName;
                return result;
            }
            set
            {
                m_selectedTemplateName = value;
            }
        }
        public string selectedLegendViewName
        {
            get
            {
                string result = m_selectedLegendViewName;
                return result;
            }
            set
            {
                m_selectedLegendViewName = value;
            }
        }
        public Range selectedRange
        {
            get
            {
                Range result = m_selectedRange;
                return result;
            }
            set
            {
                m_selectedRange = value;
            }
        }
        /// <summary>
        /// Builds a new list of Level.Name values in selectedLevels order on each read, so editing
        /// the returned list does not change the selection. A null selectedLevels throws.
        /// </summary>
        public List<string> selectedLevelNames
        {
            get
            {
                List<string> levelNames = null;
                Level cMCREVLevel = null;
                levelNames = new List<string>();
                List<Level>.Enumerator enumerator = selectedLevels.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    cMCREVLevel = enumerator.Current;
                    levelNames.Add(cMCREVLevel.Name);
                }
                GC.KeepAlive(this);
                List<string> result = levelNames;
                return result;
            }
        }
        /// <summary>
        /// Returns the raw unmanaged pointer as it is; nothing here checks it for null, and reading
        /// it needs an unsafe context.
        /// </summary>
        public unsafe MrvBOM.CReportTemplate* selectedReportTemplate
        {
            get
            {
                MrvBOM.CReportTemplate* result = m_selectedReportTemplate;
                return result;
            }
        }
        public int selectedScale
        {
            get
            {
                int result = m_selectedScale;
                return result;
            }
            set
            {
                m_selectedScale = value;
            }
        }
        public List<Level> selectedLevels
        {
            get
            {
                List<Level> result = m_selectedLevels;
                return result;
            }
            set
            {
                m_selectedLevels = value;
            }
        }
        public List<CRevCategory> selectedCategories
        {
            get
            {
                List<CRevCategory> result = m_selectedCategories;
                return result;
            }
            set
            {
                m_selectedCategories = value;
            }
        }
        public TextNoteType selectedTextStyle
        {
            get
            {
                TextNoteType result = m_selectedTextStyle;
                return result;
            }
            set
            {
                m_selectedTextStyle = value;
            }
        }
        /// <summary>
        /// The MarshalAs attributes pass the flag as one byte to interop callers.
        /// </summary>
        public bool useTemplateCategories
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool result = m_useTemplateCategories;
                return result;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_useTemplateCategories = value;
            }
        }
        /// <summary>
        /// Expected to hold one of the labels added by fetchTextAlignments; selectedTextAlignFlags
        /// maps it back to a flag.
        /// </summary>
        public string selectedTextAlignment
        {
            get
            {
                string result = m_selectedTextAlignment;
                return result;
            }
            set
            {
                m_selectedTextAlignment = value;
            }
        }
        /// <summary>
        /// Compares the stored label with the same three CRevString.localStr calls that
        /// fetchTextAlignments uses, so the mapping holds only while both use identical calls.
        /// Null, empty or unmatched text falls back to TEF_ALIGN_LEFT. Example: the Center label
        /// gives TEF_ALIGN_CENTER, while text that differs from it only in case matches nothing and
        /// gives left.
        /// </summary>
        public TextAlignFlags selectedTextAlignFlags
        {
            get
            {
                TextAlignFlags result;
                if (!string.IsNullOrEmpty(selectedTextAlignment))
                {
                    if (selectedTextAlignment.Equals(CRevString.localStr(56732, "Left")))
                    {
                        GC.KeepAlive(this);
                        result = TextAlignFlags.TEF_ALIGN_LEFT;
                        return result;
                    }
                    if (selectedTextAlignment.Equals(CRevString.localStr(56734, "Center")))
                    {
                        GC.KeepAlive(this);
                        result = TextAlignFlags.TEF_ALIGN_CENTER;
                        return result;
                    }
                    if (selectedTextAlignment.Equals(CRevString.localStr(56736, "Right")))
                    {
                        GC.KeepAlive(this);
                        result = TextAlignFlags.TEF_ALIGN_RIGHT;
                        return result;
                    }
                }
                result = TextAlignFlags.TEF_ALIGN_LEFT;
                return result;
            }
        }
        /// <summary>
        /// Stored as a plain int; nothing here ties the value to the 1-to-3 range of SplitOptions.
        /// </summary>
        public int selectedSplitOptions
        {
            get
            {
                int result = m_selectedSplitOptions;
                return result;
            }
            set
            {
                m_selectedSplitOptions = value;
            }
        }
        public int selectedSplitAtRow
        {
            get
            {
                int result = m_selectedSplitAtRow;
                return result;
            }
            set
            {
                m_selectedSplitAtRow = value;
            }
        }
        public int selectedOffsetBetweenLegends
        {
            get
            {
                int result = m_selectedOffsetBetweenLegends;
                return result;
            }
            set
            {
                m_selectedOffsetBetweenLegends = value;
            }
        }
        /// <summary>
        /// Appends the name of each legend view that ElementIter.ViewInstances returns for
        /// document. Existing entries stay, and m_viewNames must already exist.
        /// </summary>
        protected void fetchLegendViews()
        {
            View cMCREVView = null;
            List<View> viewInstances = null;
            cMCREVView = null;
            viewInstances = ElementIter.ViewInstances(document, BuiltInCategory.OST_Views, ViewType.Legend);
            List<View>.Enumerator enumerator = viewInstances.GetEnumerator();
            while (enumerator.MoveNext())
            {
                cMCREVView = enumerator.Current;
                m_viewNames.Add(cMCREVView.Name);
            }
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Wraps each built-in model category in a CRevCategory for document. A category whose
        /// constructor throws InvalidOperationException is skipped. Any other exception leaves the
        /// loop, with the categories added so far kept.
        /// </summary>
        protected void fetchCategories()
        {
            List<BuiltInCategory> list = null;
            list = CRevCategory.modelCategories();
            List<BuiltInCategory>.Enumerator enumerator = list.GetEnumerator();
            while (enumerator.MoveNext())
            {
                BuiltInCategory current = enumerator.Current;
                try
                {
                    m_categories.Add(new CRevCategory(current, document));
                }
                catch (InvalidOperationException)
                {
                    continue;
                }
            }
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Appends the supported disciplines in their given order; earlier contents are kept.
        /// </summary>
        protected void fetchDisciplines()
        {
            List<ViewDiscipline> list = null;
            list = CRevCategory.supportedDisciplines();
            m_disciplines.AddRange(list);
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Stores the TextNoteType objects themselves, not their names, so selectedTextStyle and
        /// cell styles can refer to these same instances.
        /// </summary>
        protected void fetchTextStyles()
        {
            TextNoteType cMCREVTextNoteType = null;
            List<TextNoteType> list = null;
            cMCREVTextNoteType = null;
            list = ElementIterGeneric.ElementTypes<TextNoteType>(document);
            List<TextNoteType>.Enumerator enumerator = list.GetEnumerator();
            while (enumerator.MoveNext())
            {
                cMCREVTextNoteType = enumerator.Current;
                m_textStyles.Add(cMCREVTextNoteType);
            }
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Adds the labels in the order Left, Center, Right; selectedTextAlignFlags depends on
        /// matching these exact strings.
        /// </summary>
        protected void fetchTextAlignments()
        {
            m_textAlignments.Add(CRevString.localStr(56732, "Left"));
            m_textAlignments.Add(CRevString.localStr(56734, "Center"));
            m_textAlignments.Add(CRevString.localStr(56736, "Right"));
            GC.KeepAlive(this);
        }
        /// <summary>
        /// releaseResources runs only on explicit disposal; with disposing false nothing is
        /// released.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                releaseResources();
            }
        }
        /// <summary>
        /// SuppressFinalize keeps any finalizer from running again after explicit disposal.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Numbered from 1: allUsedObjects 1, allObjects 2, selectedObjects 3, currentView 4,
        /// levels 5.
        /// </summary>
        public enum Range
        {
            allUsedObjects = 1,
            allObjects,
            selectedObjects,
            currentView,
            levels
        }
        /// <summary>
        /// noSplit 1, singleSplit 2, multipleSplit 3; the value is held as an int in
        /// selectedSplitOptions.
        /// </summary>
        public enum SplitOptions
        {
            noSplit = 1,
            singleSplit,
            multipleSplit
        }
        private Document m_document;
        private UIDocument m_uiDocument;
        private Range m_defaultRange;
        private string m_selectedTemplateName;
        private string m_selectedLegendViewName;
        private Range m_selectedRange;
        private int m_selectedScale;
        private TextNoteType m_selectedTextStyle;
        private bool m_useTemplateCategories;
        private string m_selectedTextAlignment;
        private int m_selectedSplitOptions;
        private int m_selectedSplitAtRow;
        private int m_selectedOffsetBetweenLegends;
        private List<string> m_templateNames;
        private List<string> m_viewNames;
        private List<Level> m_levels;
        private List<Level> m_selectedLevels;
        private List<CRevCategory> m_categories;
        private List<CRevCategory> m_selectedCategories;
        private List<ViewDiscipline> m_disciplines;
        private List<int> m_scales;
        private List<TextNoteType> m_textStyles;
        private List<string> m_textAlignments;
        private unsafe MrvBOM.CReportTemplate* m_selectedReportTemplate;
    }



    /// <summary>
    /// Every constructor rejects a null ElementType with ArgumentException and always leaves a
    /// non-null element list that this object owns.
    /// </summary>
    public class CRevLegendElementType
    {
        /// <summary>
        /// Copies the given wrappers into its own list, sized to their count, so later changes to
        /// the caller's list do not reach this one. Null entries are copied as they are, and a null
        /// or empty list gives an empty one.
        /// </summary>
        public CRevLegendElementType(ElementType elemType, IList<CRevElement> elems)
        {
            m_elemType = null;
            m_elems = null;
            if (elemType == null)
            {
                throw new ArgumentException("elemType is null");
            }
            m_elemType = elemType;

            int elemsCount;
            if (elems != null)
            {
                elemsCount = elems.Count;
            }
            else
            {
                elemsCount = 0;
            }
            m_elems = new List<CRevElement>(elemsCount);

            if ((elems != null) && (elems.Count > 0))
            {
                m_elems.AddRange(elems);
            }
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Wraps each non-null Revit Element in a new CRevElement and skips nulls, so the list can
        /// be shorter than elems. Example: three items with one null give two wrappers.
        /// </summary>
        public CRevLegendElementType(ElementType elemType, IList<Element> elems)
        {
            m_elemType = null;
            m_elems = null;
            IEnumerator<Element> itRevMCREVElement = null;
            Element revMCREVElement = null;
            if (elemType == null)
            {
                throw new ArgumentException("elemType is null");
            }
            m_elemType = elemType;

            int elemsCount;
            if (elems != null)
            {
                elemsCount = elems.Count;
            }
            else
            {
                elemsCount = 0;
            }
            m_elems = new List<CRevElement>(elemsCount);

            if (elems != null)
            {
                itRevMCREVElement = elems.GetEnumerator();
                try
                {
                    while (itRevMCREVElement.MoveNext())
                    {
                        revMCREVElement = itRevMCREVElement.Current;
                        if (revMCREVElement != null)
                        {
                            m_elems.Add(new CRevElement(revMCREVElement));
                        }
                    }
                }
                finally
                {
                    IDisposable disposable = itRevMCREVElement;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Starts with an empty list; callers fill it through elements, which returns the live
        /// list.
        /// </summary>
        public CRevLegendElementType(ElementType elemType)
        {
            m_elemType = null;
            m_elems = null;
            if (elemType == null)
            {
                throw new ArgumentException("elemType is null");
            }
            m_elemType = elemType;
            m_elems = new List<CRevElement>();
        }

        /// <summary>
        /// Returns its argument unchanged, null included.
        /// </summary>
        public static CRevLegendElementType getLegendElementType(CRevLegendElementType elemTypes)
        {
            CRevLegendElementType result = elemTypes;
            return result;
        }
        /// <summary>
        /// Unlike the constructors, the setter accepts null.
        /// </summary>
        public ElementType elemType
        {
            get
            {
                ElementType result = m_elemType;
                return result;
            }
            set
            {
                m_elemType = value;
            }
        }
        /// <summary>
        /// Returns the internal list itself, not a copy, so callers can add or remove elements.
        /// </summary>
        public IList<CRevElement> elements
        {
            get
            {
                IList<CRevElement> result = m_elems;
                return result;
            }
        }
        protected ElementType m_elemType;
        protected List<CRevElement> m_elems;
    }

    public unsafe partial class CRevLegendTableCell : IDisposable
    {
        public string cellText
        {
            get
            {
                string result = m_cellText;
                return result;
            }
            set
            {
                m_cellText = value;
            }
        }
        public Element legendElement
        {
            get
            {
                Element result = m_legendElement;
                return result;
            }
            set
            {
                m_legendElement = value;
            }
        }
        public System.Drawing.Bitmap cellImage
        {
            get
            {
                System.Drawing.Bitmap result = m_cellImage;
                return result;
            }
            set
            {
                m_cellImage = value;
            }
        }

        /// <summary>
        /// The setter copies only the address; the pointed-to geometry is not duplicated.
        /// </summary>
        public CQ3dGeometry* qmodel
        {
            get
            {
                CQ3dGeometry* result = m_qmodel;
                return result;
            }
            set
            {
                m_qmodel = value;
            }
        }
        /// <summary>
        /// Read-only from outside; a model moves between cells only through moveGmModel.
        /// </summary>
        public CGmModel* gmModel
        {
            get
            {
                CGmModel* result = m_gmModel;
                return result;
            }
        }
        public TextNoteType textNoteType
        {
            get
            {
                TextNoteType result = m_textNoteType;
                return result;
            }
            set
            {
                m_textNoteType = value;
            }
        }
        public int row
        {
            get
            {
                int result = m_row;
                return result;
            }
        }
        public int column
        {
            get
            {
                int result = m_column;
                return result;
            }
        }
        public TextAlignFlags textAllignment
        {
            get
            {
                TextAlignFlags result = m_textAllignment;
                return result;
            }
            set
            {
                m_textAllignment = value;
            }
        }
        /// <summary>
        /// Reads the TEXT_SIZE parameter of textNoteType as a double in Revit's internal length
        /// units. It throws NullReferenceException if textNoteType is null or has no such
        /// parameter.
        /// </summary>
        public double characterWidth
        {
            get
            {
                Parameter cMCREVParameter = null;
                cMCREVParameter = textNoteType.get_Parameter(BuiltInParameter.TEXT_SIZE);
                double num;
                double result = cMCREVParameter.AsDouble();
                GC.KeepAlive(this);
                num = result;
                return num;
            }
        }
        /// <summary>
        /// Estimates the text width as character count × text size × TEXT_WIDTH_SCALE, treating
        /// every character as one text-size wide. Example: 10 characters, size 0.01 and factor 0.8
        /// give 0.08. A null cellText throws.
        /// </summary>
        public double textStringWidth
        {
            get
            {
                Parameter cMCREVParameter = null;
                cMCREVParameter = textNoteType.get_Parameter(BuiltInParameter.TEXT_WIDTH_SCALE);
                double result;
                double result2 = (double)cellText.Length * characterWidth * cMCREVParameter.AsDouble();
                result = result2;
                return result;
            }
        }

        public TwoDSymbolRfaCategory family2DSymbolRfaCategory
        {
            get
            {
                TwoDSymbolRfaCategory result = m_family2DSymbolRfaCategory;
                return result;
            }
            set
            {
                m_family2DSymbolRfaCategory = value;
            }
        }

        /// <summary>
        /// Hands the model pointer to targetCell and clears it here, so only the target keeps it
        /// afterwards. When this cell has no model, it returns false and leaves targetCell
        /// untouched; a null targetCell throws only when there is a model to move.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool moveGmModel(CRevLegendTableCell targetCell)
        {
            bool result;
            if (m_gmModel != null)
            {
                targetCell.m_gmModel = m_gmModel;
                m_gmModel = null;
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// releaseModels runs only on explicit disposal.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                releaseModels();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
        private TwoDSymbolRfaCategory m_family2DSymbolRfaCategory;
        private int m_row;
        private int m_column;
        private double[] m_tableColumnWidths;
        private double[] m_tableRowHeights;
        private double[] m_tableCellCenters_x;
        private double[] m_tableCellCenters_y;
        private string m_cellText;
        private Element m_legendElement;
        private System.Drawing.Bitmap m_cellImage;
        private unsafe CQ3dGeometry* m_qmodel;
        private TextNoteType m_textNoteType;
        private TextAlignFlags m_textAllignment;
        private unsafe CGmModel* m_gmModel;
        private unsafe CGmModel* m_gmModelOriginal;
    }
}
