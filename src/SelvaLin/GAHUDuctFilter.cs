/*
 * Limits interactive picking to ducts. An element passes only if its runtime type is exactly Duct,
 * its mechanical system matches the requested system type when one was given, and none of its
 * connectors has an oval profile. Picking by reference is always refused.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI.Selection;

namespace SelvaLin
{
    public class GAHUDuctFilter : ISelectionFilter
    {
        private DuctSystemType m_ductSystemType = DuctSystemType.UndefinedSystemType;

        public GAHUDuctFilter(DuctSystemType ductSystemType)
        {
            m_ductSystemType = ductSystemType;
        }

        public virtual bool AllowElement(Element elem)
        {

            // This compares the exact type, so subclasses of Duct are rejected too.
            if (elem.GetType() != typeof(Duct))
                return false;
            Duct refElem = elem as Duct;
            // UndefinedSystemType turns off the system check. A duct with no system, or with a
            // system that is not a MechanicalSystem, also skips it.
            if (m_ductSystemType != DuctSystemType.UndefinedSystemType && refElem.MEPSystem != null)
            {
                MechanicalSystem mechanicalSystem = refElem.MEPSystem as MechanicalSystem;
                if (mechanicalSystem != null)
                {
                    if (mechanicalSystem.SystemType != m_ductSystemType)
                        return false;
                }
            }
            bool bAlreadyWall = false;
            // One oval connector is enough to reject the duct; round and rectangular connectors
            // pass.
            foreach (Connector conn in refElem.ConnectorManager.Connectors)
            {
                if (conn.Shape == ConnectorProfileType.Oval)
                    bAlreadyWall = true;
            }
            if (!bAlreadyWall)
                return true;
            else
                return false;
        }

        public virtual bool AllowReference(Reference refer, XYZ point)
        {
            return false;
        }
    }

}
