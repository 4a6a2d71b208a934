// Stand-in for the native engine's CMrvProject design data tables: the rows (id, name, description) of each table.
using System.Collections.Generic;

public unsafe partial struct CMrvProject
{
    public List<(int id, string name, string description)> designDataRows(designDataTableId table)
    {
        fixed (CMrvProject* p = &this)
        {
            string key = "designData_" + table;
            List<(int id, string name, string description)> rows = NativeHeap.Get<List<(int id, string name, string description)>>(p, key);
            if (rows == null)
            {
                rows = new List<(int id, string name, string description)>();
                NativeHeap.Set(p, key, rows);
            }
            return rows;
        }
    }
}
