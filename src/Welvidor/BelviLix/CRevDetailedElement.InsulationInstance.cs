using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevDetailedElement
    {
        public InsulationLiningBase insulationInstance
        {
            get
            {
                // Like liningInstance: a null result is cached through m_insuSearched until init.
                if (this.m_insulationInstance == null && !this.m_insuSearched)
                    this.findInsulation();
                return this.m_insulationInstance;
            }
        }
    }
}
