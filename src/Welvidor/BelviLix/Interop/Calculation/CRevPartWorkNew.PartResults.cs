using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix.Interop.Calculation
{
    public abstract partial class CRevPartWorkNew
    {
        /// <summary>
        /// A curve that came out with no length left between its grown neighbours is disconnected
        /// from one of them (see fixZeroLengthCurve) and reported with that neighbour.
        /// </summary>
        protected void checkFaultyCurve(CRevDetailedElement elem, CRevOperationResult result)
        {
            if (!(elem is CRevCurveElement curve) || !curve.isValid || curve.length_mm > 0.0)
                return;
            Element neighbour = fixZeroLengthCurve(curve.mepCurve);
            if (neighbour != null)
                result.addResultMessage(CRevString.localStr(22444, "Unable to keep connectivity in the network!"), 22444,
                    CRevResultMessage.ResultType.Warning, new List<object> { elem.element, neighbour });
        }

        /// <summary>True when the project's object status table locks the sizes of parts with the element's status.</summary>
        protected unsafe bool isSizeLockedByObjectStatus(CRevDetailedElement element)
        {
            string status = element.objectStatus;
            return status.Length > 0 && mrvModule.os_size_locked(m_virtualQb, status);
        }

        /// <summary>The report header of the calculation: the primary document's title and project number.</summary>
        public unsafe CMrvReportHeader* prepareReportHeader()
        {
            return mrvModule.rph_create(m_primaryDocument.Title, m_primaryDocument.ProjectInformation?.Number);
        }

        /// <summary>The network part calculated for the element, null when it has none.</summary>
        protected unsafe CMrvXwp* partOf(CMrvXwpNetwork* network, CRevDetailedElement elem)
        {
            return network == null ? null : network->find(m_elemIdManager.Mapping(elem.element));
        }

        /// <summary>
        /// Gives the element the sizes the engine chose for its part (diameters of round ends, or
        /// width and height). False when the engine chose none.
        /// </summary>
        protected static unsafe bool applyPartSizes(CRevDetailedElement elem, CMrvXwp* part)
        {
            IReadOnlyDictionary<string, double> sizes = mrvModule.xwp_sizes(part);
            if (sizes.Count == 0)
                return false;
            CRevCalcResultData data = elem.calculationData;
            bool round = false;
            for (int i = 0; i < 4; i++)
            {
                if (sizes.TryGetValue("diameter" + i, out double diameter))
                {
                    data.setDiameterByIndex(i, diameter);
                    round = true;
                }
            }
            if (sizes.TryGetValue("width0", out double width))
                data.width = width;
            if (sizes.TryGetValue("height", out double height))
                data.height = height;
            return data.applySizes(round ? CRevElemDimensions.diameter : CRevElemDimensions.widthAndHeight);
        }

        /// <summary>Writes the values the engine calculated for the part to the element's parameters of those names.</summary>
        protected static unsafe void writePartValues(CRevDetailedElement elem, void* part)
        {
            foreach (KeyValuePair<string, double> value in mrvModule.xwp_values(part))
                elem.Parameters.setValue<double>(value.Key, value.Value);
        }

        /// <summary>
        /// Writes the node numbers of the network's curves in the document ("start-end") to their
        /// NodeNumber parameter, in a transaction of its own when asked and none is open.
        /// </summary>
        protected unsafe bool writeNodeNumbers(Document doc, CMrvXwpNetwork* network, bool ownTransaction)
        {
            Transaction transaction = null;
            if (ownTransaction && !doc.IsModifiable)
            {
                transaction = new Transaction(doc, "Node numbers");
                transaction.Start();
            }
            using (transaction)
            {
                foreach (CRevDetailedElement elem in elemsOfDocument(doc))
                {
                    CMrvXwp* part = elem.isCurve() && elem.element.IsValidObject ? partOf(network, elem) : null;
                    if (part == null)
                        continue;
                    int start = mrvModule.xwp_node_number(part, 0);
                    int end = mrvModule.xwp_node_number(part, 1);
                    if (start != 0 || end != 0)
                        elem.Parameters.setValue<string>("NodeNumber", start + "-" + end);
                }
                return transaction == null || transaction.Commit() == TransactionStatus.Committed;
            }
        }
    }
}
