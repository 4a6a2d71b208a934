using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Install
{
    public partial class CRevProductInstall
    {
        /// <summary>
        /// Discipline of the view the product is installed in.
        /// </summary>
        public ViewDiscipline activeDiscipline
        {
            get { return m_activeDiscipline; }
            set { m_activeDiscipline = value; }
        }
    }
}
