/*
 * Supports a data adapter that moves element data through a DataSet. It builds the keyed
 * "UpdateInfo" report table, checks that an incoming DataSet holds exactly the Categories,
 * Elements and Parameters tables, and makes unique "name(n)" variants for names that collide.
 * createUpdateInfoTable stores the id and type-name column headings in fields, so it must run
 * before anything reads m_elemIdColumn or m_elemNameColumn. Update counts live in a
 * CRevDataUpdateInfo kept in m_updateInfo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevDataAdapter : IDataAdapter
    {
        /// <summary>
        /// Returns the same CRevDataUpdateInfo object held in m_updateInfo, not a copy, so counter
        /// changes made through it are seen by the adapter.
        /// </summary>
        public CRevDataUpdateInfo dataUpdateInfo
        {
            get
            {
                CRevDataUpdateInfo result = m_updateInfo;
                return result;
            }
        }
        public static string newValueColumnSuffix
        {
            get
            {
                string result = "_NEW_";
                return result;
            }
        }
        /// <summary>
        /// Returns the first "pName(n)" not in reservedNames, with n counting up from 1; pName
        /// itself is never returned, even when it is free. Example: pName "Width" with reserved
        /// {"Width(1)", "Width(2)"} gives "Width(3)". The result is not added to reservedNames, so
        /// a caller that needs several unique names must add each one before the next call. A null
        /// reservedNames throws NullReferenceException at Contains.
        /// </summary>
        public static string addParameterNameSuffix(string pName, ICollection<string> reservedNames)
        {
            string result;
            int num;
            string sMCREV_Candidate = null;
            num = 1;
            sMCREV_Candidate = string.Format("{0}({1})", pName, num);
            while (reservedNames.Contains(sMCREV_Candidate))
            {
                num++;
                sMCREV_Candidate = string.Format("{0}({1})", pName, num);
            }
            result = sMCREV_Candidate;
            return result;
        }
        /// <summary>
        /// Builds an empty "UpdateInfo" table with three string columns: "uniqId", then element id
        /// and type-name columns headed by CRevString.localStr results. Those headings are stored
        /// in m_elemIdColumn and m_elemNameColumn so later code can address the same columns. The
        /// ds argument is not read.
        /// </summary>
        protected DataTable createUpdateInfoTable(DataSet ds)
        {
            DataTable cMCREVDataTable = null;
            DataColumn[] dCMCREVKeys = null;
            m_elemIdColumn = CRevString.localStr(33534, "Id");
            m_elemNameColumn = CRevString.localStr(33592, "Type name");

            cMCREVDataTable = new DataTable("UpdateInfo");
            dCMCREVKeys = new DataColumn[1];
            dCMCREVKeys[0] = new DataColumn("uniqId", typeof(string));

            cMCREVDataTable.Columns.Add(dCMCREVKeys[0]);
            cMCREVDataTable.Columns.Add(new DataColumn(m_elemIdColumn, typeof(string)));
            cMCREVDataTable.Columns.Add(new DataColumn(m_elemNameColumn, typeof(string)));

            // With uniqId as the only primary key, adding a row with a duplicate or null uniqId
            // throws, and Rows.Find can look rows up by that id.
            cMCREVDataTable.PrimaryKey = dCMCREVKeys;
            GC.KeepAlive(this);
            DataTable result = cMCREVDataTable;
            return result;
        }

        /// <summary>
        /// Accepts a DataSet only when it has exactly three tables and each name is,
        /// case-sensitively, "Categories", "Elements" or "Parameters"; columns are not checked. A
        /// null ds throws ArgumentNullException. A wrong count, an unnamed table or any other name
        /// returns false. Example: Categories, Elements, Parameters and Log make four tables, so
        /// the count check returns false before any name is read.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected bool hasValidSchema(DataSet ds)
        {
            DataTable cMCREVDataTable = null;
            bool result;
            IEnumerator er = null;
            cMCREVDataTable = null;
            if (ds == null)
            {
                throw new ArgumentNullException("ds");
            }
            if (ds.Tables.Count != 3)
            {
                GC.KeepAlive(this);
                result = false;
            }
            else
            {
                er = ds.Tables.GetEnumerator();
                try
                {
                    while (er.MoveNext())
                    {
                        cMCREVDataTable = (DataTable)er.Current;
                        if (string.IsNullOrEmpty(cMCREVDataTable.TableName))
                        {
                            GC.KeepAlive(this);
                            return false;
                        }
                        if (!cMCREVDataTable.TableName.Equals("Categories") && !cMCREVDataTable.TableName.Equals("Elements") && !cMCREVDataTable.TableName.Equals("Parameters"))
                        {
                            GC.KeepAlive(this);
                            return false;
                        }
                    }
                }
                finally
                {
                    IDisposable disposable = er as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
                GC.KeepAlive(this);
                result = true;
            }
            return result;
        }
        public CRevDataAdapter()
        {
        }
        /// <summary>
        /// Readonly, so the list reference stays fixed for the adapter's lifetime, though its
        /// contents can change.
        /// </summary>
        private readonly List<Parameter> m_parameters = new List<Parameter>();
        private CRevDocument m_doc;
        /// <summary>
        /// Set by createUpdateInfoTable to the heading of the element id column.
        /// </summary>
        private string m_elemIdColumn;
        /// <summary>
        /// Set by createUpdateInfoTable to the heading of the type-name column.
        /// </summary>
        private string m_elemNameColumn;
        private CRevDataUpdateInfo m_updateInfo;
    }
}
