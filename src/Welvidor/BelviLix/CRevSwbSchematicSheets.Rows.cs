using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;

namespace Welvidor.BelviLix
{
    public partial class CRevSwbSchematicSheets
    {
        /// <summary>The row parameters that make up a row's circuit data: those its symbols show and the model circuit link.</summary>
        private static readonly string[] sm_rowDataParameters = CRevSwbSchematicRow.sm_rowTextParameters.Concat(new[] { "MC_Model_circuit_link" }).ToArray();

        /// <summary>
        /// Inserts the circuits as new rows at startRow (0-based, over the panel's model sheets
        /// in order): the rows from there move down by the number of circuits, and the freed
        /// rows are linked to the circuits. False when the panel has too few empty rows at its end.
        /// </summary>
        public static bool insertRows(Document document, string panelName, int startRow, List<ElectricalSystem> circuits)
        {
            List<FamilyInstance> rows = panelDataRows(document, panelName);
            int n = circuits.Count;
            if (startRow < 0 || startRow + n > rows.Count)
                return false;
            for (int i = rows.Count - n; i < rows.Count; i++)
            {
                if (!string.IsNullOrEmpty(rows[i].LookupParameter("MC_Model_circuit_link")?.AsString()))
                    return false;
            }

            using (Transaction transaction = new Transaction(document, "Insert circuits"))
            {
                transaction.Start();
                List<Dictionary<string, object>> data = new List<Dictionary<string, object>>();
                foreach (FamilyInstance row in rows)
                    data.Add(rowData(row));
                data.RemoveRange(rows.Count - n, n);
                for (int k = 0; k < n; k++)
                {
                    Dictionary<string, object> circuitRow = new Dictionary<string, object>();
                    circuitRow["GN"] = circuits[k].CircuitNumber;
                    circuitRow["MC_Model_circuit_link"] = circuits[k].UniqueId;
                    data.Insert(startRow + k, circuitRow);
                }
                writeRows(rows, data, startRow);
                transaction.Commit();
            }
            return true;
        }

        /// <summary>
        /// Moves nRows rows starting at startRow so that they start at targetRow (0-based, over
        /// the panel's model sheets in order); the rows between close up. False for rows outside
        /// the panel's rows.
        /// </summary>
        public static bool moveRows(Document document, string panelName, int startRow, int targetRow, int nRows)
        {
            List<FamilyInstance> rows = panelDataRows(document, panelName);
            if (nRows <= 0 || startRow < 0 || targetRow < 0 || startRow + nRows > rows.Count || targetRow + nRows > rows.Count)
                return false;

            using (Transaction transaction = new Transaction(document, "Move circuits"))
            {
                transaction.Start();
                List<Dictionary<string, object>> data = new List<Dictionary<string, object>>();
                foreach (FamilyInstance row in rows)
                    data.Add(rowData(row));
                List<Dictionary<string, object>> block = data.GetRange(startRow, nRows);
                data.RemoveRange(startRow, nRows);
                data.InsertRange(targetRow, block);
                writeRows(rows, data, System.Math.Min(startRow, targetRow));
                transaction.Commit();
            }
            return true;
        }

        /// <summary>The circuit rows of the panel's model sheets, sheet by sheet.</summary>
        private static List<FamilyInstance> panelDataRows(Document document, string panelName)
        {
            List<FamilyInstance> rows = new List<FamilyInstance>();
            foreach (ViewSheet sheet in getAllSheets(document, panelName, CRevSwbSchematicSheetType.Model, true))
                rows.AddRange(getDataRowsInSheet(sheet));
            return rows;
        }

        private static Dictionary<string, object> rowData(FamilyInstance row)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            foreach (string name in sm_rowDataParameters)
            {
                Parameter parameter = row.LookupParameter(name);
                if (parameter == null)
                    continue;
                switch (parameter.StorageType)
                {
                    case StorageType.String: data[name] = parameter.AsString(); break;
                    case StorageType.Double: data[name] = parameter.AsDouble(); break;
                    case StorageType.Integer: data[name] = parameter.AsInteger(); break;
                }
            }
            return data;
        }

        /// <summary>
        /// Writes the data to the rows from the given row on; missing values are cleared. A row
        /// linked to a circuit is made the circuit's model row, and its symbols are refreshed.
        /// </summary>
        private static void writeRows(List<FamilyInstance> rows, List<Dictionary<string, object>> data, int fromRow)
        {
            for (int i = fromRow; i < rows.Count && i < data.Count; i++)
            {
                FamilyInstance row = rows[i];
                foreach (string name in sm_rowDataParameters)
                {
                    Parameter parameter = row.LookupParameter(name);
                    if (parameter == null || parameter.IsReadOnly)
                        continue;
                    object value;
                    data[i].TryGetValue(name, out value);
                    switch (parameter.StorageType)
                    {
                        case StorageType.String: parameter.Set(value as string ?? string.Empty); break;
                        case StorageType.Double: parameter.Set(value is double d ? d : 0.0); break;
                        case StorageType.Integer: parameter.Set(value is int n ? n : 0); break;
                    }
                }

                object link;
                if (data[i].TryGetValue("MC_Model_circuit_link", out link) && link is string circuitId && circuitId.Length > 0)
                {
                    Element circuit = row.Document.GetElement(circuitId);
                    if (circuit != null)
                        Welvidor.RevitCommonUtils.CElementParameters.setValue(circuit, Welvidor.RevitCommonUtils.CSharedParamId.MC_ModelCircuit, row.UniqueId);
                }
                new CRevSwbSchematicRow(row).updateSymbolsByRow();
            }
        }
    }
}
