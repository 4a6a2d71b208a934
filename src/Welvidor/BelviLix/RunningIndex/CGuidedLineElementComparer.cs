/*
 * Adapts CGuidedLineElement.compare to IComparer with a fixed reverse flag, so lists of records
 * can be sorted directly.
 */
using System.Collections.Generic;

namespace Welvidor.BelviLix.RunningIndex
{
    public class CGuidedLineElementComparer : IComparer<CGuidedLineElement>
    {
        protected bool m_reverse = false;

        public CGuidedLineElementComparer(bool reverse)
        {
            m_reverse = reverse;
        }

        /// <summary>
        /// Leaves m_reverse false, so lower z wins ties.
        /// </summary>
        public CGuidedLineElementComparer()
        { }

        public virtual int Compare(CGuidedLineElement elem1, CGuidedLineElement elem2)
        {
            return CGuidedLineElement.compare(elem1, elem2, m_reverse);
        }
    }
}
