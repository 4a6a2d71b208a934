using System;

namespace Welvidor.BelviLix
{
    public partial class CRevDisciplineFilterRule
    {
        /// <summary>
        /// Accepts the discipline's part classes (the engine names each part class's discipline).
        /// </summary>
        public bool addCondition(Int32 discipline)
        {
            if (!m_disciplines.Add(discipline))
                return false;
            foreach (CQpd.partClassId partClass in Enum.GetValues(typeof(CQpd.partClassId)))
            {
                if ((Int32)global::Module1.bdwf(partClass) == discipline)
                    m_partClassFilter.addCondition((Int32)partClass);
            }
            return true;
        }
    }
}
