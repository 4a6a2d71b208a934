/*
 * Builds a native piping network from the part list and later writes that network's results back
 * to the elements. createPipeCalculationNetwork replaces any native network held in m_mrvNetwork,
 * then adds each part. Products go through addProductToCalc, which picks an add function by
 * category and fitting part type, and every other part is added as a segment. The small add
 * helpers here all end in addPartToCalc, which registers the part under its mapped id. balance
 * runs writePartResults once for each document of the network, and it returns false until a
 * network has been built.
 */
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Document;
using CQpd;

namespace Welvidor.BelviLix.Interop.Calculation
{
    public partial class CRevPipeWorkNew
    {
        /// <summary>
        /// Builds the native piping network of the system kind from the parts: pipes as
        /// segments, fittings and devices through their add functions. A faulty part stops the
        /// build with its exception.
        /// </summary>
        protected unsafe NetworkStatesNew createPipeCalculationNetwork()
        {
            // The previous native network is freed before a new one is made, so a rebuild does not
            // leave the old one allocated; m_mrvNetwork owns it until releaseResources frees it.
            if (m_mrvNetwork != null)
                NativeMethods.deletePwpNetwork(m_mrvNetwork);
            m_mrvNetwork = NativeMethods.newPwpNetwork(m_systemType);

            NetworkStatesNew state = NetworkStatesNew.NetworkOk;
            foreach (CRevDetailedElement part in revElements)
            {
                if (part is CRevProductElement product)
                    state = addProductToCalc(product);
                else
                    state = addPartToCalc(partClassId.LE_SEGMENT, part, 0);
                // The first part whose add does not return NetworkOk ends the loop, the parts
                // after it are never added, and that state becomes m_networkState.
                if (state != NetworkStatesNew.NetworkOk)
                    break;
            }
            m_networkState = state;
            return state;
        }

        /// <summary>
        /// Writes the balanced values of the network's parts to their elements, in every
        /// document of the network.
        /// </summary>
        public override bool balance()
        {
            return documentRange.Execute(writePartResults, CRevString.localStr(22208, "Balancing"));
        }

        private unsafe bool writePartResults(Document doc)
        {
            if (m_mrvNetwork == null)
                return false;
            // The native parts form a list that pwp_first and pwp_next walk until they return
            // null.
            for (CMrvPwp* pwp = mrvModule.pwp_first(m_mrvNetwork); pwp != null; pwp = mrvModule.pwp_next(pwp))
            {
                // The part's element id is mapped back through m_elemIdManager to an element of
                // this document; the check below skips the part when no element is found or the
                // element is no longer valid.
                CRevDetailedElement elem = m_elemIdManager.Element(mrvModule.xwp_element_id((CMrvXwp*)pwp), doc);
                if ((bool)elem && elem.element.IsValidObject)
                    setPipingOrSprinklerCalcParameters(elem, pwp);
            }
            return true;
        }

        private NetworkStatesNew addProductToCalc(CRevProductElement element)
        {
            // Plumbing fixtures are checked first. A pipe fitting whose part type matches none of
            // the six cases falls through to the gas device or component add, as does every other
            // product.
            if (element.category64 == (long)BuiltInCategory.OST_PlumbingFixtures)
                return addPlumbingFixtureToCalc(element);
            if (element.category64 == (long)BuiltInCategory.OST_PipeFitting)
            {
                switch ((PartType)element.partType)
                {
                    case PartType.Elbow: return addElbowToCalc(element);
                    case PartType.Cap: return addCapToCalc(element);
                    case PartType.Cross: return addCrossToCalc(element);
                    case PartType.Tee: return addTeeToCalc(element);
                    case PartType.Union: return addUnionToCalc(element);
                    case PartType.MultiPort: return addNBranchToCalc(element);
                }
            }
            if (m_isGasNetwork)
                return addGasDeviceToCalc(element);
            return addComponentToCalc(element);
        }

        private NetworkStatesNew addPipePartToCalc(partClassId pcId, CRevProductElement element, int noEdgeConnector)
        {
            return addPartToCalc(pcId, element, noEdgeConnector);
        }

        private NetworkStatesNew addWaterPointToCalc(CRevProductElement element)
        {
            return addPartToCalc(partClassId.PC_WATERCONNECTOR, element, 0);
        }

        private NetworkStatesNew addSewerPointToCalc(CRevProductElement element)
        {
            // Unlike the other point kinds, the part class here is the element's own PartTypeQpd
            // value cast to partClassId.
            return addPartToCalc((partClassId)element.PartTypeQpd, element, 0);
        }

        private NetworkStatesNew addOutdoorWellToCalc(CRevProductElement element)
        {
            return addPartToCalc(partClassId.PC_OUTDOORWELL, element, 0);
        }

        private NetworkStatesNew addNonBelvilixHydronicDeviceToCalc(CRevProductElement element)
        {
            return addPartToCalc(partClassId.PCI_PIPE_DEVICE, element, 0);
        }

        private unsafe NetworkStatesNew addPartToCalc(partClassId pcId, CRevDetailedElement element, int noEdgeConnector)
        {
            // The part joins the network's base xnet with its class, the id mapped by
            // m_elemIdManager (the same mapping writePartResults uses to find the element again)
            // and the element's 64-bit id; noEdgeConnector is passed on unchanged.
            CMrvPwp* pwp = NativeMethods.addPwp(&m_mrvNetwork->xnet, (int)pcId, m_elemIdManager.Mapping(element.element), element.Id64, noEdgeConnector);
            checkPermissionToEdit(pwp, element);
            return NetworkStatesNew.NetworkOk;
        }
    }
}
