/*
 * Holds three strings that describe one attached product: its group, class and code, in the order
 * CRevAttachedProduct.attachedProductInfo passes them. The constructor assigns through the public
 * setters, and all three stay settable afterwards. No value is checked, so null is kept as given.
 */
namespace Welvidor.BelviLix
{
    public class CRevAttachedProductInfo
    {
        private string m_attachedProductGroup;
        private string m_attachedProductClass;
        private string m_attachedProductCode;

        public CRevAttachedProductInfo(string attachedProductGroup, string attachedProductClass, string attachedProductCode)
        {
            this.attachedProductGroup = attachedProductGroup;
            this.attachedProductClass = attachedProductClass;
            this.attachedProductCode = attachedProductCode;
        }

        public string attachedProductGroup
        {
            get => 
                this.m_attachedProductGroup;
            set => 
                this.m_attachedProductGroup = value;
        }

        public string attachedProductClass
        {
            get => 
                this.m_attachedProductClass;
            set => 
                this.m_attachedProductClass = value;
        }

        public string attachedProductCode
        {
            get => 
                this.m_attachedProductCode;
            set => 
                this.m_attachedProductCode = value;
        }
    }
}
