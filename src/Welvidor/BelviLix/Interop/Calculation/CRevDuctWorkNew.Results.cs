/*
 * Writes the native duct network's results back to the Revit document and checks the network
 * afterwards. resize and updateProductData walk the elements of one document, step the progress
 * bar once per element, and look up each element's engine part in m_mrvNetwork. Both return false
 * only when no network exists. The two check methods change no element; they add warnings to the
 * result passed in. The static helpers ask the virtual database and the network for union
 * families, suitable products and sound levels.
 */
using System.Collections.Generic;
using System.Globalization;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Interop.Calculation
{
    public partial class CRevDuctWorkNew
    {
        /// <summary>Gives the network's parts in the document the sizes the engine chose; size-locked parts keep theirs.</summary>
        public override unsafe bool resize(Document doc)
        {
            // m_mrvNetwork is null until createDuctCalculationNetwork runs and again after
            // releaseNativeData, so there is nothing to size from.
            if (m_mrvNetwork == null)
                return false;
            // A new result on each call, so messages from an earlier sizing do not carry over.
            m_sizingResult = new CRevOperationResult();
            foreach (CRevDetailedElement elem in elemsOfDocument(doc))
            {
                // The step comes before the skip checks, so skipped elements advance the bar too
                // and it counts every element of the document.
                stepProgressBar();
                // Deleted elements and those locked by object status or by group keep their
                // current size.
                if (!elem.element.IsValidObject || isSizeLockedByObjectStatus(elem) || isSizeLockedByGroups(elem))
                    continue;
                // Null when the engine holds no part for the element; that element is left
                // unchanged.
                CMrvXwp* part = partOf(&m_mrvNetwork->xnet, elem);
                if (part != null)
                    applyPartSizes(elem, part);
            }
            return true;
        }

        public override unsafe bool updateNodeNumbers(Document doc)
        {
            // Short-circuits: with no network the writer is not called and the result is false.
            return m_mrvNetwork != null && writeNodeNumbers(doc, &m_mrvNetwork->xnet, true);
        }

        /// <summary>Writes the products the engine picked for the parts in the document onto their elements.</summary>
        public unsafe bool updateProductData(Document doc)
        {
            if (m_mrvNetwork == null)
                return false;
            foreach (CRevDetailedElement elem in elemsOfDocument(doc))
            {
                stepProgressBar();
                // An invalid element is never passed to partOf.
                CMrvXwp* part = elem.element.IsValidObject ? partOf(&m_mrvNetwork->xnet, elem) : null;
                if (part == null)
                    continue;
                string productId = mrvModule.xwp_product_id(part);
                // An empty id means the engine picked no product, so the element's product data is
                // not touched.
                if (productId.Length == 0)
                    continue;
                elem.calculationData.newProductId = productId;
                elem.setInstanceParameters();
            }
            return true;
        }

        /// <summary>Reports fittings whose ends no longer meet the ends of the neighbours they are connected to.</summary>
        public void checkFittingPosition(CRevOperationResult result)
        {
            // 1 mm in Revit's internal feet, about 0.00328; ends farther apart than this count as
            // separated.
            double tolerance = UnitUtils.ConvertToInternalUnits(1.0, UnitTypeId.Millimeters);
            foreach (CRevDetailedElement elem in revElements)
            {
                if (!elem.element.IsValidObject || !elem.isFitting())
                    continue;
                foreach (CRevConnector end in elem.endConnectors)
                {
                    CRevConnector neighbour = end.neighbour();
                    // Unconnected ends and invalid neighbours are not measured.
                    if (neighbour != null && neighbour.isValid && end.connector.Origin.DistanceTo(neighbour.connector.Origin) > tolerance)
                    {
                        result.addResultMessage(CRevString.localStr(22444, "Unable to keep connectivity in the network!"), 22444,
                            CRevResultMessage.ResultType.Warning, new List<object> { elem.element, neighbour.owner });
                        // One warning per fitting, however many of its ends are off.
                        break;
                    }
                }
            }
        }

        /// <summary>Reports straight ducts shorter than the length the engine gives as their least ("minLength", mm).</summary>
        public unsafe void checkDuctsMinLength(CRevOperationResult result)
        {
            if (m_mrvNetwork == null)
                return;
            foreach (CRevDetailedElement elem in revElements)
            {
                // Only valid curve elements are checked; fittings and products are skipped.
                if (!(elem is CRevCurveElement duct) || !duct.isValid)
                    continue;
                CMrvXwp* part = partOf(&m_mrvNetwork->xnet, elem);
                // A part whose sizes lack "minLength" is not checked. With minLength 300 mm, a 250
                // mm duct gets a warning and a 300 mm one does not.
                if (part != null && mrvModule.xwp_sizes(part).TryGetValue("minLength", out double minLength_mm) && duct.length_mm < minLength_mm)
                    result.addResultMessage(CRevString.localStr(22444, "Unable to keep connectivity in the network!"), 22444,
                        CRevResultMessage.ResultType.Warning, elem.element);
            }
        }

        /// <summary>Writes the balancing and sound results of the network's parts in the document, one progress step a part.</summary>
        public unsafe bool setBalaAndSoundParametersDoc(Document doc, CRevThreadedProgressBar progressBar)
        {
            // The loop starts at bcpn's result and follows bcpl until it returns null; the
            // progress bar steps once per pass, whether or not an element is found.
            for (CMrvDwp* dwp = Module1.bcpn(m_mrvNetwork); dwp != null; dwp = Module1.bcpl(dwp))
            {
                CRevDetailedElement elem = m_elemIdManager.Element(Module1.bcdl((CMrvXwp*)dwp), doc);
                // The bool test fails when the id has no element in this document; that part
                // writes nothing.
                if ((bool)elem && elem.element.IsValidObject)
                {
                    if (m_isSoundCalculation)
                        resetSoundLevelParameters(elem);
                    writePartValues(elem, dwp);
                }
                progressBar?.step();
            }
            return true;
        }

        /// <summary>Reads the octave-band levels (dB, separated by ';' or spaces) into levels and the sound source.</summary>
        public static unsafe void parseSoundData(CMrvDwpSoundSource* source, string soundData, List<float> levels)
        {
            // "63;58 52" gives levels 63, 58 and 52 at indices 0, 1 and 2. The first item that is
            // not a number stops the loop, and levels read before it stay. Null data adds nothing.
            foreach (string item in (soundData ?? string.Empty).Split(new[] { ';', ' ' }, System.StringSplitOptions.RemoveEmptyEntries))
            {
                if (!float.TryParse(item, NumberStyles.Float, CultureInfo.InvariantCulture, out float level))
                    break;
                // The index is levels.Count, so entries already in the list shift where the new
                // levels land in the source.
                mrvModule.dss_set_level(source, levels.Count, level);
                levels.Add(level);
            }
        }

        public static unsafe List<string> findUnionFamilyIdsByCurve(CQbase* qb, CRevCurveElement curve, CRevCalculationIdMapping idMapper)
        {
            return mrvModule.qb_union_family_ids(qb, idMapper.Mapping(curve.element));
        }

        public static unsafe List<string> findSuitableProducts(CQbase* qb, CMrvDwpNetwork* network, CRevDetailedElement element, CQpd.connectionTypeId defaultConnTypeId, CRevCalculationIdMapping idMapper)
        {
            CMrvDwp* part = Module1.bcdq(network, idMapper.Mapping(element.element));
            // Empty rather than null when the element has no part.
            return part == null ? new List<string>() : mrvModule.qb_suitable_products(qb, part, (int)defaultConnTypeId);
        }

        /// <summary>
        /// Gives the part's ends the connection types of the element's product; an end the product
        /// names none for keeps its type unless overwrite is asked.
        /// </summary>
        public unsafe void setConnectionTypeIdsByProduct(CMrvDwp* dwp, CRevDetailedElement element, bool overwrite)
        {
            if (dwp == null || !(bool)element)
                return;
            CQbase* qb = Module1.bbgv(m_virtualQb);
            for (int end = 0; end < element.endConnectors.size; end++)
            {
                int type = mrvModule.qb_connection_type(qb, element.productFamilyId, end);
                // With overwrite false, an end whose product type is CON_NON keeps its type; with
                // overwrite true, it is set to CON_NON.
                if (type != (int)CQpd.connectionTypeId.CON_NON || overwrite)
                    mrvModule.dwp_set_connection_type(dwp, end, type);
            }
        }
    }
}
