using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Welvidor.BelviLix.Interop.Calculation
{
    /// <summary>
    /// New way to allow all systems to be calculated for given part class.
    /// 
    /// IMPORTANT: Only to be used as temporary solution as the preferred approach is to enable transferring 
    /// the system name through elements (pipe.Id == "Id", parameter("PipeId") == "Id")
    /// </summary>
    public class SystemRuleForPartClassNew
    {
        /// <summary>
        /// Part classes for which every system is allowed; duplicates are allowed and do not change
        /// the result.
        /// </summary>
        private List<int> _forceAllowAllSystemsPartClassList;

        public SystemRuleForPartClassNew()
        {
            forceAllowAllSystemsPartClassList = new List<int>();

        }

        public void addPartClass(int partClass)
        {
            forceAllowAllSystemsPartClassList.Add(partClass);

            GC.KeepAlive(this);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool allowElement(CRevElement elem)
        {
            int partClass;
            bool ret;


            // Matching uses the element's Qpd part type against the registered part classes; an
            // empty list rejects every element.
            partClass = elem.PartTypeQpd;
            ret = forceAllowAllSystemsPartClassList.Contains(partClass);

            GC.KeepAlive(this);
            return ret;
        }

        protected List<int> forceAllowAllSystemsPartClassList
        {
            get { return _forceAllowAllSystemsPartClassList; }
            set { _forceAllowAllSystemsPartClassList = value; }
        }
    }
}
