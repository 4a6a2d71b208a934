/*
 * Plain data holders for workbook contents: a CRevWorkBookData holds a list of CRevWorkSheetData.
 * Each sheet keeps its name, a string-keyed dictionary of CRevParameterData, a data table and a
 * formatting table. Each parameter entry carries a name, data type, guid, built-in parameter name
 * and read-only and instance flags. Every value is set once in a constructor and exposed through
 * getters only. The getters return the same dictionary, table and list references that were passed
 * in, so changes made through them reach every holder of those objects.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using System.Data;
using Welvidor.BelviLix.Import;

namespace Welvidor.BelviLix
{
    public class CRevParameterData
    {
        private string m_name;
        private string m_dataType;
        private string m_guid;
        private string m_builtInParamName;
        private bool m_isReadOnly;
        private bool m_isInstance;

        public CRevParameterData(string name, string dataType, string guid, string builtInParamName, bool isReadOnly, bool isInstance)
        {
            m_name = name;
            m_dataType = dataType;
            m_guid = guid;
            m_builtInParamName = builtInParamName;
            m_isReadOnly = isReadOnly;
            m_isInstance = isInstance;
        }

        public override String ToString()
        {
            // m_isInstance is not part of the text, so two entries that differ only in the
            // instance flag print the same.
            var ret = "Name: " + m_name +
                "   DataType: " + m_dataType +
                "   Guid: " + m_guid +
                "   BuiltInParamName: " + m_builtInParamName +
                "   IsReadOnly: " + m_isReadOnly;
            return ret;
        }

        public string name
        {
            get { return m_name; }
        }

        public string dataType
        {
            get { return m_dataType; }
        }

        public string guid
        {
            get { return m_guid; }
        }

        public string builtInParamName
        {
            get { return m_builtInParamName; }
        }

        public bool isReadOnly
        {
            get { return m_isReadOnly; }
        }

        public bool isInstance
        {
            get { return m_isInstance; }
        }
    }

    public class CRevWorkSheetData
    {
        private string m_name;
        private Dictionary<string, CRevParameterData> m_parameters;
        private DataTable m_data;
        private DataTable m_formatting;
        private int m_columns;
        private int m_rows;

        public CRevWorkSheetData(string name, Dictionary<string, CRevParameterData> parameters,
                                    DataTable data, DataTable formatting)
        {
            m_name = name;
            m_parameters = parameters;
            m_data = data;
            m_formatting = formatting;
            // A data table with 5 columns gives columns = 4; a null table gives 0 rather than -1.
            m_columns = m_data != null ? m_data.Columns.Count - 1 : 0; // -1, because Id column don't processed
            // A data table with 10 rows gives rows = 12; a null table gives 0, not 2, so the two
            // extra rows are counted only when data exists.
            m_rows = m_data != null ? m_data.Rows.Count + 2 : 0;       // +2, because row there's first info row and one with headers
        }

        public string name
        {
            get { return m_name; }
        }

        public int columns
        {
            get { return m_columns; }
        }

        public int rows
        {
            get { return m_rows; }
        }

        public Dictionary<string, CRevParameterData> parameters
        {
            get { return m_parameters; }
        }

        public DataTable data
        {
            get { return m_data; }
        }

        public DataTable formatting
        {
            get { return m_formatting; }
        }
    }

    public class CRevWorkBookData
    {
        private List<CRevWorkSheetData> m_workSheets;

        public CRevWorkBookData(List<CRevWorkSheetData> workSheets)
        {
            m_workSheets = workSheets;
        }

        public List<CRevWorkSheetData> workSheets
        {
            get { return m_workSheets; }
        }
    }
}
