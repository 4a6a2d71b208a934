/*
 * Tracks which index numbers are in use and which elements carry each one.
 */
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.RunningIndex
{
    /// <summary>
    /// Holds info on indexes used in the model. Values are ordered in an ascending order.
    /// </summary>
    public class CIndexInfo
    {
        /// <summary>
        /// Sorted by key, so the first and last keys are the lowest and highest used index.
        /// </summary>
        protected SortedDictionary<int, List<CRevElement>> m_usedIndexes = new SortedDictionary<int, List<CRevElement>>();
        public CIndexInfo() { }

        /// <summary>
        /// Exposes the live dictionary, so entries added through it are reflected in firstUsedIndex
        /// and lastUsedIndex.
        /// </summary>
        public IDictionary<int, List<CRevElement>> usedIndexes
        {
            get { return m_usedIndexes; }
        }

        public int firstUsedIndex
        {
            get
            {
                // An empty map yields 0 here and in lastUsedIndex, so a result of 0 alone does not
                // show whether index 0 is actually in use.
                if (m_usedIndexes != null && m_usedIndexes.Count > 0)
                {
                    return m_usedIndexes.Keys.First();
                }
                return 0;
            }
        }

        public int lastUsedIndex
        {
            get
            {
                if (m_usedIndexes != null && m_usedIndexes.Count > 0)
                {
                    return m_usedIndexes.Keys.Last();
                }
                return 0;
            }
        }

        public void clearUsedIndexes()
        {
            m_usedIndexes.Clear();
        }

        public void removeUsedIndex(int index)
        {
            // Removing an index that is not present does nothing.
            m_usedIndexes.Remove(index);
        }
    }
}
