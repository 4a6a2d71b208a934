using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    public partial class CRevRadiator
    {
        /// <summary>
        /// The radiator offers one attached product, of its attached product class (the valve
        /// set on it), with no product chosen yet; none when the class is not set.
        /// </summary>
        public virtual List<CRevAttachedProductInfo> attachedProductInfo
        {
            get
            {
                List<CRevAttachedProductInfo> list = new List<CRevAttachedProductInfo>();
                if (this.attachedProductClass != 0)
                {
                    string partClassName = CRevUtil.getPartClassName(this.attachedProductClass);
                    list.Add(new CRevAttachedProductInfo(CRevString.localStr(0x112a8, "Attached product"), partClassName, string.Empty));
                }
                return list;
            }
        }
    }
}
