using Welvidor.RevitAPI.Document;
using CQpd;

namespace Welvidor.BelviLix.Interop.Calculation
{
    public partial class CRevDuctWorkNew
    {
        /// <summary>
        /// Builds the native duct network from the parts: ducts as segments, products by their
        /// part class, pressure measuring points with their behaviour.
        /// </summary>
        public unsafe NetworkStatesNew createDuctCalculationNetwork()
        {
            if (m_mrvNetwork != null)
                NativeMethods.deleteDwpNetwork(m_mrvNetwork);
            m_mrvNetwork = NativeMethods.newDwpNetwork();

            foreach (CRevDetailedElement part in revElements)
            {
                CRevProductElement product = part as CRevProductElement;
                int partClass = product != null ? product.PartTypeQpd : (int)partClassId.LE_SEGMENT;
                CMrvDwp* dwp = NativeMethods.addDwp(&m_mrvNetwork->xnet, partClass, m_elemIdManager.Mapping(part.element), part.Id64);
                checkPermissionToEdit(dwp, part);
                if (product != null)
                    setPressureMeasurerPropValuesToCalc((CMrvDwpComponent*)dwp, product);
            }
            m_networkState = NetworkStatesNew.NetworkOk;
            return m_networkState;
        }
    }
}
