/*
 * Lays out a legend as a grid of cells in a view, keeping row heights, column widths, cell centres
 * and a cell array. These arrays are sized together by init, so all row-indexed arrays share one
 * length and all column-indexed arrays share another. Static helpers compute an element's bounding
 * box, adding the annotation geometry of electrical device families, and classify a family by the
 * category of its first nested 2D symbol family. getCombinedLength builds the summed-length text
 * shown for one element type.
 */
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Document;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using CommandResult = Autodesk.Revit.UI.Result;
using System.Collections.Generic;
using System;
using Welvidor.BelviLix.Common.Element;

namespace Welvidor.BelviLix
{
    public partial class CRevLegendTable : IDisposable
    {
        //'=========================================================================
        //' CREVLEGENDTABLE
        //'=========================================================================

        protected XYZ m_topLeft;
        protected View m_view;
        protected int m_rows;
        protected int m_columns;
        protected double[] m_rowHeights;
        protected double[] m_columnWidths;
        protected double[] m_cellCenters_x;
        protected double[] m_cellCenters_y;
        protected CRevLegendTableCell[,] m_cellArray;
        protected List<CRevLegendElementType> m_elements;
        protected TextNoteType m_textNoteType;
        protected unsafe MrvBOM.CReportTemplate* m_reportTemplate;
        protected TextAlignFlags m_textAlignment;
        protected bool m_isAppending;
        protected long m_copiedTemplateLegendComponentId;

        public double[] rowHeights => m_rowHeights;

        public double[] columnWidths => m_columnWidths;

        public double[] cellCenters_x => m_cellCenters_x;

        public double[] cellCenters_y => m_cellCenters_y;

        public int rows => m_rows;

        public int columns => m_columns;

        public CRevLegendTableCell[,] cellArray => m_cellArray;

        /// <summary>
        /// Allocates every layout array from the two counts: x centres follow columns and y centres
        /// follow rows. For example, init(3, 2) gives three row heights and y centres, two column
        /// widths and x centres, and a 3 by 2 cell array. Entries start at zero or null, and a
        /// second call replaces the earlier arrays.
        /// </summary>
        protected void init(int nmbOfRows, int nmbOfColumns)
        {
            m_rowHeights = new double[nmbOfRows];
            m_columnWidths = new double[nmbOfColumns];
            m_cellCenters_x = new double[nmbOfColumns];
            m_cellCenters_y = new double[nmbOfRows];
            m_cellArray = new CRevLegendTableCell[nmbOfRows, nmbOfColumns];
        }

        /// <summary>
        /// Returns an empty string for a null type or for a type without combined length. Otherwise
        /// it sums the special combined-length property over the non-null elements, rounds to two
        /// decimals and formats the result with ToString. For example, 1.234 plus 2.005 gives
        /// 3.239, which is shown as "3.24". A type with no elements gives "0".
        /// </summary>
        protected string getCombinedLength(CRevLegendElementType elemType)
        {
            if (elemType == null)
            {
                return string.Empty;
            }
            if (CRevElementUtil.isElementWithCombinedLength(elemType.elemType) == false)
            {
                return string.Empty;
            }
            double combinedLength = 0.0;
            foreach (CRevElement re in elemType.elements)
            {
                if (re == null)
                {
                    continue;
                }
                combinedLength = combinedLength + CRevElementUtil.getSpecialPropertyValue(re.element, CRvtProperty.Id.ELEM_CONDUITS_SPECIAL_CALCULATED_COMBINED_LENGTH);
            }
            combinedLength = Math.Round(combinedLength, 2);
            return combinedLength.ToString();
        }

        /// <summary>
        /// Starts from the geometry wrapper's bounding box and its visible curves. For
        /// device-category elements whose family symbol is electrical, it adds the annotation
        /// symbol curves and the edges of annotation faces. It then merges box and curves. The
        /// caller's Options object is changed, and IncludeNonVisibleObjects keeps whichever value
        /// was set last.
        /// </summary>
        public static BoundingBoxXYZ boundingBoxbyDetailLevel(Element element, Options option)
        {
            BoundingBoxXYZ boundingBox = element.get_BoundingBox(null);
            CRevElementGeometry eGeo = new CRevElementGeometry(element, false);

            boundingBox = eGeo.boundingBox;
            option.IncludeNonVisibleObjects = false;

            List<Curve> eGeoCurves = eGeo.getGeometryCurves(option);
            long category = element.CategoryOf64();

            if (category == CBelviLixFamilyCategories.BELVILIX_DEVICE())
            {
                ElementId ownerFamilySymId = null;
                FamilySymbol firstSymbol = null;
                using (CElementParameters param = new CElementParameters(element))
                {
                    // The element's family symbol is found through its family-and-type parameter;
                    // if that fails, firstSymbol stays null and no annotation geometry is added.
                    if (param.tryGetValue(BuiltInParameter.ELEM_FAMILY_AND_TYPE_PARAM, ref ownerFamilySymId))
                    {
                        firstSymbol = element.Document.GetElement(ownerFamilySymId) as FamilySymbol;
                    }
                }

                if (firstSymbol != null)
                {
                    using (CRevElement revElement = new CRevElement(firstSymbol))
                    {
                        if (revElement.isElectrical())
                        {
                            //CRevElement is only for getting reliable, clean electrical flag for the 
                            //The family symbol of device element.
                            option.IncludeNonVisibleObjects = true; //We need this flag on for view info family instances use in switchboard devices.
                            // Annotation curves and faces are read with non-visible objects
                            // included.
                            List<Curve> viewInfoCurves = eGeo.getAnnotationSymbolCurves(option);
                            List<Face> viewInfoFaces = eGeo.getAnnotationSymbolFaces(option);
                            //------------------------------
                            foreach (Face face in viewInfoFaces)
                            {
                                // Every edge of every loop on each annotation face becomes a
                                // curve, so faces add to the box only through their outlines.
                                foreach (EdgeArray edgeArrs in face.EdgeLoops)
                                {
                                    foreach (Edge edge in edgeArrs)
                                    {
                                        Curve newCurve = edge.AsCurve();
                                        viewInfoCurves.Add(newCurve);
                                    }
                                }
                            }
                            eGeoCurves.AddRange(viewInfoCurves);
                        }
                    }
                }
            }

            // A null result from the merge is returned as null, so callers must handle a missing
            // box.
            var newBoundingbox = CRevElementGeometry.boundingBoxByFacesAndCurves(boundingBox, eGeoCurves);
            if (newBoundingbox == null) return newBoundingbox;
            else { boundingBox = newBoundingbox; }

            return boundingBox;
        }
        //! Families in MEP 2D Symbols category can be divided into 5 types:
        //! - Annotatives (Annotation)
        //! - Control lines (Detail Items)
        //! - Two Dimensional Towns / Tags (Detail Items)
        //! - Silhouettes (Generic 3D in Detail Items)
        //! - Reference views(Detail Items)
        //!
        //! This function is capable of recognising categories Annotative, Detail item and Generic 3D families.
        //! Two dimensional Text and Control lines are Detail items
        //! Annotatives are annotative families
        //! Three Dimensional Generic Symbol families are 3D generic
        public static TwoDSymbolRfaCategory familyTwoDSymbolType(ElementType elementType)
        {
            // Returns None for a null type, for a type that is not a FamilySymbol and for a
            // non-editable family. Otherwise it opens the family document and collects its nested
            // 2D symbol families. Only the first collected family decides the result. Generic
            // annotation maps to Annotative, detail components to DetailItem and generic models to
            // ThreeDGeneric, and any other category stays None.
            List<Family> rfas = new List<Family>();
            if (elementType == null)
                return TwoDSymbolRfaCategory.None;

            FamilySymbol symbol = elementType as FamilySymbol;
            if (symbol == null)
                return TwoDSymbolRfaCategory.None;

            if (symbol.Family.IsEditable == false)
                return TwoDSymbolRfaCategory.None;

            // The family document is opened here and closed just before the return, so nothing
            // that reads from it may follow the close.
            CRevFamilyDocument familyDoc = new CRevFamilyDocument(symbol.Family);
            {
                familyDoc.get2DSymbolFamilies(rfas);
                TwoDSymbolRfaCategory category = TwoDSymbolRfaCategory.None;

                if (rfas.Count > 0)
                {
                    if (rfas[0].FamilyCategory.Id.GetCategoryValue() == BuiltInCategory.OST_GenericAnnotation)
                    {
                        category = TwoDSymbolRfaCategory.Annotative;
                    }
                    else if (rfas[0].FamilyCategory.Id.GetCategoryValue() == BuiltInCategory.OST_DetailComponents)
                    {
                        //OST_DetailComponents 2D-Symbols categoty
                        category = TwoDSymbolRfaCategory.DetailItem;
                    }
                    else if (rfas[0].FamilyCategory.Id.GetCategoryValue() == BuiltInCategory.OST_GenericModel)
                    {
                        //OST_GenericModel Generic Symbol 3D category
                        category = TwoDSymbolRfaCategory.ThreeDGeneric;
                    }
                }

                // The family document is closed before returning.
                familyDoc.close();
                return category;
            }
        }

        /// <summary>
        /// Releases through remDisposes only when disposing is true; a call with false does
        /// nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                remDisposes();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            // Keeps the instance reachable until disposal has finished.
            GC.KeepAlive(this);
        }
    };
}
