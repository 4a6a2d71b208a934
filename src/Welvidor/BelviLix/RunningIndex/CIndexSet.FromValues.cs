using System.Collections.Generic;
using System.Linq;

namespace Welvidor.BelviLix.RunningIndex
{
    public partial class CIndexSet
    {
        /// <summary>
        /// Keeps every value (trimmed) as text, in order; the values that read as whole numbers
        /// become the indexes.
        /// </summary>
        public CIndexSet(List<string> values)
        {
            m_indexList = new List<string>();
            foreach (string value in values)
            {
                string text = value.Trim();
                m_indexList.Add(text);
                int index;
                if (int.TryParse(text, out index))
                {
                    m_indexListInt.Add(index);
                }
            }
        }

        /// <summary>The highest index, or 0 when there is none.</summary>
        public int max
        {
            get { return m_indexListInt.Count == 0 ? 0 : m_indexListInt.Max(); }
        }
    }
}
