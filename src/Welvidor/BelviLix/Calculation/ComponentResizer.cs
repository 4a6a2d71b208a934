/*
 * Collects product elements and resizes each one from its calculation data in ResizeComponents. It
 * keeps the elements that succeeded so that CheckResults can compare their connector sizes with
 * their neighbours' sizes. Subclasses choose which connectors get the size by overriding
 * connectorsOf. The base class uses every end connector outside the electrical domain.
 * ResizeComponents must run before CheckResults, because only ResizeComponents fills the resized
 * list.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix.Calculation
{
    /// <summary>
    /// Resizes the queued components to the size and product their calculation data holds (set
    /// by CRevComponentSizeSolver.updateComponentSizeData), one progress step each, and checks
    /// afterwards that each fits its neighbours.
    /// </summary>
    public abstract class ComponentResizer
    {
        /// <summary>
        /// Kept in the order Add received them, with no duplicate check, so an element added twice
        /// is resized twice.
        /// </summary>
        private readonly List<CRevProductElement> m_queued = new List<CRevProductElement>();
        /// <summary>
        /// Filled only by ResizeComponents and not cleared here, so a repeated run adds to it
        /// again.
        /// </summary>
        private readonly List<CRevProductElement> m_resized = new List<CRevProductElement>();

        protected ComponentResizer(Document doc, CRevOperationResult results, CRevThreadedProgressBar progressBar)
        {
            Document = doc;
            Results = results;
            ProgressBar = progressBar;
        }

        protected Document Document { get; }
        protected CRevOperationResult Results { get; }
        protected CRevThreadedProgressBar ProgressBar { get; }

        public int Count => m_queued.Count;

        public void Add(CRevProductElement elem)
        {
            m_queued.Add(elem);
        }

        /// <summary>True when at least one component took its new size.</summary>
        public bool ResizeComponents()
        {
            bool resized = false;
            foreach (CRevProductElement elem in m_queued)
            {
                // A cancel stops before the current element, and components resized earlier keep
                // their new size.
                if (ProgressBar.isCanceled())
                    break;
                if (resize(elem))
                {
                    m_resized.Add(elem);
                    resized = true;
                }
                // The bar advances for failed resizes too, one step for each handled element.
                ProgressBar.step();
            }
            return resized;
        }

        /// <summary>Reports each resized component: resized, or still not fitting a neighbour.</summary>
        public void CheckResults()
        {
            foreach (CRevProductElement elem in m_resized)
            {
                bool fits = true;
                foreach (CRevConnector conn in connectorsOf(elem))
                {
                    CRevConnector neighbour = conn.neighbour();
                    // A missing or invalid neighbour never counts as a mismatch; only a differing
                    // size of a valid neighbour does.
                    if (neighbour != null && neighbour.isValid && !conn.size.Equals(neighbour.size))
                        fits = false;
                }
                if (fits)
                    Results.addResultMessage(CRevString.localStr_TODO_LOCALIZE("Component resized."), 0, CRevResultMessage.ResultType.Info, elem.element);
                else
                    Results.addResultMessage(CRevString.localStr(75608, "New size could not be determined"), 75608, CRevResultMessage.ResultType.Warning, elem.element);
            }
        }

        /// <summary>The connectors the size is given to.</summary>
        protected virtual CRevConnectorSet connectorsOf(CRevProductElement elem)
        {
            return elem.endConnectors.connectorsExcludingDomain(Domain.DomainElectrical);
        }

        private bool resize(CRevProductElement elem)
        {
            CRevCalcResultData data = elem.calculationData;
            // A positive width selects a rectangular size, for example width 200 and height 100; a
            // width of 0 falls back to the round diameter.
            DimensionData size = data.width > 0.0 ? new DimensionData(data.width, data.height) : new DimensionData(data.diameter);
            bool done = true;
            foreach (CRevConnector conn in connectorsOf(elem))
                done &= data.setConnSize(conn, size);
            if (!done)
                return false;
            // Product id and code are written only after every connector took the size; empty
            // values leave these parameters as they were.
            if (!string.IsNullOrEmpty(data.newProductId))
                elem.Parameters.setValue((CParamId)1007, data.newProductId);
            if (!string.IsNullOrEmpty(data.newProductCode))
                elem.Parameters.setValue((CSharedParamId)2005, data.newProductCode);
            return true;
        }
    }
}
