using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    public partial class CRevIFCBatchProject
    {
        /// <summary>The names of the worksets the project is opened with, in list order.</summary>
        public List<string> getOpenedWorksetNames()
        {
            List<string> names = new List<string>();
            foreach (CRevIFCBatchWorkset workset in m_worksets ?? new List<CRevIFCBatchWorkset>())
            {
                if (workset.isOpen)
                    names.Add(workset.name);
            }
            return names;
        }
    }
}
