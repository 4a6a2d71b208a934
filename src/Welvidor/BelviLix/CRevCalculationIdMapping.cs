/*
 * Assigns long ids to wrapped Revit elements on top of an automatic-key mapping base.
 * Document-scoped lookup and new-key probing both temporarily replace the shared ElementCriteria
 * property, call Element(id), and then restore the previous criteria, so each swap must stay
 * paired with its restore. New keys come from a counter that is advanced past any id that already
 * resolves to an element.
 */
using System.Runtime.InteropServices;
using Welvidor.BelviLix.Common.Element;

namespace Welvidor.BelviLix
{
    public class CRevCalculationIdMapping : ElementMappingAutomaticKey<CRevDetailedElement, long>
    {
        /// <summary>
        /// Last key handed out. NewKey advances it before use, so the first candidate key is 1001.
        /// </summary>
        long m_idCurrentValue;
        public CRevCalculationIdMapping(IElementProviderGeneric<CRevDetailedElement> provider)
            : base(provider)
        {
            m_idCurrentValue = 1000;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool updateMapping(long id, CRevDetailedElement elem)
        {
            // Removing any existing entry first lets AddMapping take an id that was already
            // mapped; the result is AddMapping's.
            RemoveMapping(id);
            return AddMapping(id, elem);
        }

        public long Mapping(Autodesk.Revit.DB.Element element)
        {
            if (element != null)
            {
                CRevDetailedElement revitElem = new CRevDetailedElement(element);
                return (base.Mapping(revitElem));
            }

            // A null element yields 0, which is below every key NewKey hands out.
            return (0);
        }

        public CRevDetailedElement Element(long id, Autodesk.Revit.DB.Document doc)
        {
            CRevDetailedElement element = null;
            MappingElementCriteria<CRevDetailedElement> criteriaBackup = null;
            element = null;

            // Save original criteria and apply new
            criteriaBackup = this.ElementCriteria;
            // Limits the lookup to the given document for this call only.
            this.ElementCriteria = new MappingElementDocumentCriteria<CRevDetailedElement>(doc);

            element = Element(id);

            // Restore criteria
            this.ElementCriteria = criteriaBackup;

            return (element);
        }

        protected override long NewKey(CRevDetailedElement elem)
        {
            CRevDetailedElement element = null;
            MappingElementCriteria<CRevDetailedElement> criteriaBackup = null;
            element = null;

            m_idCurrentValue++;

            // Save original criteria and apply new
            criteriaBackup = this.ElementCriteria;
            // Plain criteria rather than the document-bound kind, so the probe is not limited to
            // one document.
            this.ElementCriteria = new MappingElementCriteria<CRevDetailedElement>();

            element = Element(m_idCurrentValue);
            // Skips each id that already resolves; for example, if 1001 and 1002 are taken, the
            // loop stops at 1003.
            while ((bool)element)
            {
                m_idCurrentValue++;
                element = Element(m_idCurrentValue);
            }

            // Restore criteria
            this.ElementCriteria = criteriaBackup;

            return m_idCurrentValue;
        }
    }
}
