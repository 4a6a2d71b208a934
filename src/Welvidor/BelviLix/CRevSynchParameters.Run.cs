using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevSynchParameters
    {
        /// <summary>
        /// Synchronizes the linked parameters of the elements the user picks (or has picked):
        /// each document's elements take the values of their linked elements in one transaction
        /// per document. Elements whose link is missing are reported; broken links are unlinked.
        /// </summary>
        public void run()
        {
            List<Element> elements = askElements();
            if (elements == null || elements.Count == 0)
                return;

            CRevOperationResult result = new CRevOperationResult();
            foreach (CRevDocumentSynchManager synchDoc in CRevDocumentSynchManager.create(elements))
            {
                if (synchDoc.document == null)
                    continue;
                synchDoc.fetchSynchData();
                using (Transaction trans = new Transaction(synchDoc.document, CRevString.localStr_TODO_LOCALIZE("Synchronize parameters")))
                {
                    trans.Start();
                    foreach (CRevSynchElement synchElem in synchDoc.synchElementList)
                    {
                        if (!string.IsNullOrEmpty(synchElem.errorMsg))
                            result.addResultMessage(synchElem.errorMsg, synchElem.isLinkValid ? 66018 : 66060, CRevResultMessage.ResultType.Error, synchElem.element);
                        if (synchElem.isLinkValid && !string.IsNullOrEmpty(synchElem.errorMsg))
                            continue;
                        synchElem.synch();
                    }
                    trans.Commit();
                }
            }
            showResult(result);
        }
    }
}
