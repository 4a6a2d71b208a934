/*
 * Gives a data set the Categories, Elements and Parameters tables, keyed by an element id column.
 * Update then writes each edited value column back to the parameter of the same name on the row's
 * element. It keeps the per-row outcome counts in m_updateInfo and logs each changed or failed row
 * in an info table built from the data set.
 */
using System;
using System.Data;
using System.Data.Common;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevDataAdapter
    {
        public MissingMappingAction MissingMappingAction { get; set; } = MissingMappingAction.Passthrough;

        public MissingSchemaAction MissingSchemaAction { get; set; } = MissingSchemaAction.Add;

        public ITableMappingCollection TableMappings { get; } = new DataTableMappingCollection();

        public IDataParameter[] GetFillParameters()
        {
            return new IDataParameter[0];
        }

        /// <summary>Adds the Categories, Elements and Parameters tables the adapter works on.</summary>
        public DataTable[] FillSchema(DataSet dataSet, SchemaType schemaType)
        {
            if (dataSet == null)
                throw new ArgumentNullException("dataSet");
            // A table that already exists is reused, so calling FillSchema again adds no duplicate
            // tables or id columns; the id column is named "Id" when m_elemIdColumn is null.
            string[] names = { "Categories", "Elements", "Parameters" };
            var tables = new DataTable[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                tables[i] = dataSet.Tables.Contains(names[i]) ? dataSet.Tables[names[i]] : dataSet.Tables.Add(names[i]);
                if (!tables[i].Columns.Contains(m_elemIdColumn ?? "Id"))
                    tables[i].Columns.Add(m_elemIdColumn ?? "Id", typeof(string));
            }
            return tables;
        }

        /// <summary>Gives the data set its schema; the rows are the caller's (one per element, with
        /// a "…_NEW_" column beside each value column holding the value to write).</summary>
        public int Fill(DataSet dataSet)
        {
            // Fill adds no rows, so the count is whatever the caller already put in Elements, for
            // example 0 on a fresh data set.
            FillSchema(dataSet, SchemaType.Source);
            return dataSet.Tables["Elements"].Rows.Count;
        }

        /// <summary>
        /// Writes each changed "…_NEW_" value of the Elements table to the parameter of the same
        /// name on the element of the row's Id, and counts changed, unchanged and failed rows.
        /// </summary>
        public int Update(DataSet dataSet)
        {
            if (!hasValidSchema(dataSet))
                throw new ArgumentException("Invalid schema", "dataSet");
            // Counters start from zero on each call, so m_updateInfo describes only the latest
            // Update.
            m_updateInfo = new CRevDataUpdateInfo();
            DataTable info = createUpdateInfoTable(dataSet);
            m_updateInfo.updateInfoTable = info;
            DataTable elements = dataSet.Tables["Elements"];
            foreach (DataRow row in elements.Rows)
            {
                bool changed = false;
                bool failed = false;
                // With no id column, or an id that does not parse as a long, elem stays null, so
                // every edited value in that row counts as failed.
                string idText = elements.Columns.Contains(m_elemIdColumn) ? Convert.ToString(row[m_elemIdColumn]) : null;
                Element elem = null;
                if (m_doc != null && long.TryParse(idText, out long idValue))
                    elem = m_doc.document.GetElement(new ElementId(idValue));
                foreach (DataColumn col in elements.Columns)
                {
                    if (!col.ColumnName.EndsWith(newValueColumnSuffix))
                        continue;
                    // Removing the suffix gives the column of the current value; new-value columns
                    // with no such column, or whose value equals the current one, are skipped and
                    // count as no change.
                    string name = col.ColumnName.Substring(0, col.ColumnName.Length - newValueColumnSuffix.Length);
                    if (!elements.Columns.Contains(name) || Equals(row[name], row[col]))
                        continue;
                    Parameter p = elem?.LookupParameter(name);
                    // A missing or read-only parameter marks the row failed, but the row's other
                    // columns are still written.
                    if (p == null || p.IsReadOnly)
                    {
                        failed = true;
                        continue;
                    }
                    // The parameter is recorded before the write, so it is listed even when both
                    // writes fail.
                    m_parameters.Add(p);
                    // SetValueString is tried first; Set with the raw text is the fallback when it
                    // returns false.
                    if (p.SetValueString(Convert.ToString(row[col])) || p.Set(Convert.ToString(row[col])))
                        changed = true;
                    else
                        failed = true;
                }
                // Each row lands in exactly one counter, and any failure outranks a change: a row
                // with one written value and one failed value is an error.
                if (failed)
                    m_updateInfo.errors++;
                else if (changed)
                    m_updateInfo.changedElements++;
                else
                    m_updateInfo.unChangedElements++;
                // Unchanged rows are only counted; each logged row gets a fresh GUID as its
                // uniqId.
                if (changed || failed)
                {
                    DataRow infoRow = info.NewRow();
                    infoRow["uniqId"] = Guid.NewGuid().ToString();
                    infoRow[m_elemIdColumn] = idText;
                    infoRow[m_elemNameColumn] = elem?.Name;
                    info.Rows.Add(infoRow);
                }
            }
            return m_updateInfo.changedElements;
        }
    }
}
