/*
 * Holds the layout state of a symbol table built on CRevLegendTable: axis directions, user origin
 * and direction, extra gaps, row and column outlines, row heights and column widths, instance
 * locations keyed by id, and flags for ordering, filling empty cells and skipping rotation.
 * Disposal runs this class's dispose() and then the base cleanup.
 */
using System.Collections.Generic;

using Autodesk.Revit;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

using Welvidor;
using Welvidor.BelviLix;

namespace Welvidor.BelviLix
{
    public partial class CRevSymbolTable : CRevLegendTable
    {
        protected XYZ m_horizontalX;
        protected XYZ m_horizontalY;
        protected XYZ m_userOrigin;
        protected XYZ m_userDirection;

        protected double m_extraGapX;
        protected double m_extraGapY;
        protected bool m_bottomInsFirst;
        protected CSymbolAlignmetToRefPoint m_alignmentToRefPoint;
        protected Dictionary<long, XYZ> m_instanceLocArr;
        protected Dictionary<long, FamilyInstance> m_instanceArrayById;
        protected List<Outline> m_rowsAsOutline;
        protected List<Outline> m_columnsAsOutline;
        protected double[] m_bottomHeight;
        protected double[] m_leftWidth;
        protected bool m_moveToFillEmptyCells;
        protected bool m_skipSmbRotation;
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            if ((disposing))
            {
                try
                {
                    // The finally block makes sure base.Dispose(true) still runs when dispose()
                    // throws.
                    dispose();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
