using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Interop.Calculation
{
    public partial class CRevDuctProductionModelUpdater
    {
        /// <summary>
        /// Takes the products next to the network into it for this run, so that the product
        /// selection sees what the branch joins; their ids are kept as temporary.
        /// </summary>
        private void addNeigbourElementsTemporaryToNetwork(CRevNetworkNew network)
        {
            m_temporaryElemIds.Clear();
            foreach (Element neighbour in network.getExternalNeighbours(false))
            {
                if (neighbour is FamilyInstance && !network.containsElement(neighbour) && network.addElement(neighbour))
                    m_temporaryElemIds.Add(neighbour.Id);
            }
        }

        /// <summary>
        /// Takes the temporary products for which the selection picked no product back out of
        /// the calculation, so the report covers only the kept elements.
        /// </summary>
        private unsafe void deleteNonSelectedTemporaryProducts()
        {
            foreach (ElementId id in m_temporaryElemIds)
            {
                Element elem = m_mainDocument.document.GetElement(id);
                if (elem == null)
                    continue;
                CMrvDwp* part = Module1.MrvElementById(ductWork.calculationNetwork(), ductWork.idManager.Mapping(elem));
                if (part == null || mrvModule.xwp_product_id((CMrvXwp*)part).Length == 0)
                    m_partWork.removeElement(elem);
            }
            m_temporaryElemIds.Clear();
        }
    }
}
