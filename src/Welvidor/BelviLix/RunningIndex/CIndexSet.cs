/*
 * Builds the inclusive run of indexes from start to end, both as integers and as their decimal
 * strings. The two lists are kept parallel, so the same position holds the same index.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.RunningIndex
{
    public partial class CIndexSet
    {
        private List<string> m_indexList;
        private readonly List<int> m_indexListInt = new List<int>();

        public void init(int start, int end)
        {
            // start equal to end is allowed and gives a single entry.
            if (end < start)
                throw new ArgumentException("End cannot be smaller than start.");

            // Reuses an existing string list so references handed out by indexesStr stay valid
            // across calls.
            if (m_indexList != null)
                m_indexList.Clear();
            else
                m_indexList = new List<string>();

            m_indexListInt.Clear();

            // For example, init(3, 5) fills 3, 4, 5 and "3", "4", "5".
            for (int index = start; index <= end; ++index)
            {
                m_indexList.Add(index.ToString());
                m_indexListInt.Add(index);
            }
        }

        public int count
        {
            get
            {
                return m_indexListInt.Count;
            }
        }

        public IList<int> indexes
        {
            get { return m_indexListInt; }
        }

        /// <summary>
        /// Stays null until init is first called.
        /// </summary>
        public IList<string> indexesStr
        {
            get { return m_indexList; }
        }
    };
}
