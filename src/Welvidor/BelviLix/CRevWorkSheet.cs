using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Mechanical;

using OfficeOpenXml;
using OfficeOpenXml.Style;

namespace Welvidor.BelviLix
{
    public class CRevWorkSheet
    {
        private OfficeOpenXml.ExcelWorksheet m_workSheet;
        private CRevWorkSheetData m_workSheetData;
        private OfficeOpenXml.ExcelWorkbook m_workbook;

        /// <summary>
        /// A sheet is usable only if its used range is at least 3 by 3 and its first two header
        /// cells contain "Element ID" and "Type Name", in that order.
        /// </summary>
        private bool isValid()
        {
            if (m_workSheet == null || m_workSheet.Dimension == null)
                return false;

	        // measure the end of the used range of cells.
            int nFirstColHeaderIndex = 1;
            int nFirstRowHeaderIndex = 1;
            int nMaxColIndex = m_workSheet.Dimension.End.Column;
            int nMaxRowIndex = m_workSheet.Dimension.End.Row;

            // the minimum amount of columns and rows is 3 because we want to have at least 1 parameter to sync
            // the table must have the Element ID and Type Name as required columns
            if (nMaxColIndex < 3 || nMaxRowIndex < 3)
                return false;

            string colValue      = getValueOfCell(nFirstRowHeaderIndex, nFirstColHeaderIndex);
            string colValueSecond  = getValueOfCell(nFirstRowHeaderIndex, nFirstColHeaderIndex + 1);

            // first column has to be ElementId and second has to be typeName
            if (!(colValue.Contains("Element ID") && colValueSecond.Contains("Type Name")))
                return false;


            return true;

        }


        /////////////////////////////////////////////////////////////////////////
        private string getValueOfCell(int rowIndex, int columnIndex, string defValue)
        {
            object value = null;
            value = m_workSheet.Cells[rowIndex, columnIndex].Value;
            return (value != null) ? value.ToString() : defValue;
        }

        /////////////////////////////////////////////////////////////////////////
        private string getValueOfCell(int rowIndex, int columnIndex)
        {
            var ret = getValueOfCell(rowIndex, columnIndex, string.Empty);
            return ret;
        }

        /////////////////////////////////////////////////////////////////////////
        private void setValueOfCell(int rowIndex, int columnIndex, string value)
        {
            m_workSheet.Cells[rowIndex, columnIndex].Value = value;
        }

        /////////////////////////////////////////////////////////////////////////
        private OfficeOpenXml.ExcelComment getCommentOfCell(int rowIndex, int columnIndex)
        {
            OfficeOpenXml.ExcelRange colRange = null;

            colRange = m_workSheet.Cells[rowIndex, columnIndex];
            return colRange.Comment;
        }
    }
}
