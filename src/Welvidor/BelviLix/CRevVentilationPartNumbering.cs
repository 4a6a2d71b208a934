/*
 * Groups raw ventilation elements into connected duct networks and then numbers the parts of each
 * network. Numbering starts at an open end of the network, and the running index gives each part's
 * position along it.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

using Welvidor.RevitAPI.Element;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Interop.Calculation;

namespace Welvidor.BelviLix
{
    public class CRevVentilationPartNumbering
    {
        #region members

        protected List<Element> m_rawElementSet;

        #endregion

        #region constructors

        public CRevVentilationPartNumbering(List<Element> elementSet)
        {
            m_rawElementSet = elementSet;
        }

        public CRevVentilationPartNumbering(Welvidor.RevitAPI.Element.IElementProvider elementSet)
        {
            m_rawElementSet = new List<Element>();
            m_rawElementSet.AddRange(elementSet.Elements);
        }

        #endregion

        #region public methods

        /// <summary>
        /// First, any remaining element is taken as a seed. Its network is built and all members
        /// are removed, and this repeats until no element is left. Each network is then rebuilt
        /// from its first open-end part so the order follows the run, and parts are numbered 1..n
        /// in that order. Networks with no open end are not in the result.
        /// </summary>
        public List<CRevNetworkNew> Networks()
        {
            var networks = new List<CRevNetworkNew>();

            if (m_rawElementSet.Count == 0) {
                return networks;
            }

            // Classify elements to networks
            var networksBuilder = new CRevNetWorkBuilderNew();
            networksBuilder.sortedNetwork = true;

            Dictionary<long, Element> rawElementsDict = new Dictionary<long, Element>();
            foreach (Element elem in m_rawElementSet) {
                // Dictionary.Add throws on a duplicate id, so the input must not list an element
                // twice.
                rawElementsDict.Add(ElemId.GetValue(elem.Id), elem);
            }

            while (true) {
                Element elem = null;
                // This takes whichever element the dictionary enumerates first; the seed choice
                // does not affect which elements end up in a network.
                foreach (Element element in rawElementsDict.Values) {
                    elem = element;
                    break;
                }

                using (var duct = new CRevElement(elem)) {
                    CRevNetworkNew network = networksBuilder.buildDuctNetwork(duct);
                    networks.Add(network);
                    foreach (Element elemToRemove in network.elements) {
                        if (rawElementsDict.ContainsKey(ElemId.GetValue(elemToRemove.Id))) {
                            rawElementsDict.Remove(ElemId.GetValue(elemToRemove.Id));
                        }
                    }
                    if (rawElementsDict.Values.Count == 0) {
                        break;
                    }
                }
            }

            // After networks has been build, then build numbering
            List<CRevDetailedElement> firstElements = new List<CRevDetailedElement>();
            foreach (var network in networks)
            {
                var openEndNumbers = CRevNetWorkBuilderNew.openEndParts(network.revElements);
                if (openEndNumbers.Count > 0)
                {
                    firstElements.Add(openEndNumbers[0]);
                }
            }

            var networksByRunningIndex = new List<CRevNetworkNew>();
            foreach (var firstElement in firstElements)
            {
                var newNetwork = networksBuilder.buildDuctNetwork(firstElement);
                // Example: a rebuilt network of three parts gets PysicalRunningIndex 1, 2 and 3 in
                // the builder's sorted order.
                int i = 0;
                foreach (var elem in newNetwork.revElements)
                {
                    ++i;
                    elem.PartData.PysicalRunningIndex = i;
                }

                if (newNetwork != null)
                {
                    networksByRunningIndex.Add(newNetwork);
                }
            }
            return networksByRunningIndex;
        }

        #endregion

    }
}
