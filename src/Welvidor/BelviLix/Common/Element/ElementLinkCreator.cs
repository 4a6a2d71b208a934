/*
 * Links two Revit elements, possibly in different documents, so that each one points at the other.
 * Each side gets two records: a link entry in its document that names the other document's project
 * id and path, and a record on the element that holds the other document's project id and the
 * other element's UniqueId. Project ids come from each document's DocumentLinkManager, and a
 * document without one gets a new GUID. When the documents differ and the second already has an
 * id, the method checks for a shared id and for stored link paths whose file names disagree with
 * the real paths. It asks LinkErrorHandler whether to continue before writing anything.
 */
using System;
using System.IO;
using System.Reflection;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;

using Welvidor.BelviLix.Common.Project;
using Welvidor.RevitCommonUtils;
using Welvidor.BelviLix.Interop.Utils;

using Welvidor.BelviLix.Common.Utility.Misc;
using Welvidor.BelviLix.Common.Data.Serialization;


namespace Welvidor.BelviLix.Common.Element
{
    public class ElementLinkCreator
    {
        private string transactionText;
        private string documentLinkDataStorageName;
        private string elementLinkExtensibleStorageName;

        /// <summary>
        /// Stores the name used for both transactions, the storage name under which each document
        /// keeps its link entries, and the storage name under which each element keeps its link
        /// record.
        /// </summary>
        public ElementLinkCreator(string transactionTxt, string docLinkDataStorageName, string elemLinkExtStorageName)
        {
            this.transactionText = transactionTxt;
            this.documentLinkDataStorageName = docLinkDataStorageName;
            this.elementLinkExtensibleStorageName = elemLinkExtStorageName;
        }

        /// <summary>
        /// Called with a LinkErrorCodes value when a consistency check fails. Only a false return
        /// stops linking, so a null handler or a true answer lets the link be written anyway.
        /// </summary>
        public Func<LinkErrorCodes,bool> LinkErrorHandler { get; set; }

        public bool CreateElementLink(Autodesk.Revit.DB.Element firstElem, Autodesk.Revit.DB.Element secondElem)
        {
            using (new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                DocumentLinkManager firstDocMgr = new DocumentLinkManager(firstElem.Document, this.documentLinkDataStorageName);
                DocumentLinkManager secondDocMgr = new DocumentLinkManager(secondElem.Document, this.documentLinkDataStorageName);

                var firstDocPath = ConnectionNodeLinkUtils.DocumentPath(firstElem.Document);
                var secondDocPath = ConnectionNodeLinkUtils.DocumentPath(secondElem.Document);

                var firstDocProjectId = string.Empty;
                var secondDocProjectId = string.Empty;

                // A document without a stored project id gets a fresh GUID here; the id is
                // persisted only later, by CreateLink inside the transaction.
                firstDocProjectId = firstDocMgr.ProjectId();
                if (string.IsNullOrEmpty(firstDocProjectId))
                {
                    firstDocProjectId = Guid.NewGuid().ToString();
                }

                if (!firstElem.Document.Equals(secondElem.Document))
                {
                    secondDocProjectId = secondDocMgr.ProjectId();
                    if (string.IsNullOrEmpty(secondDocProjectId))
                    {
                        secondDocProjectId = Guid.NewGuid().ToString();
                    }
                    else
                    {
                        //project ids are the same, but they should be different in two separate documents    
                        if (firstDocProjectId.Equals(secondDocProjectId, StringComparison.OrdinalIgnoreCase))
                        {
                            var answer = LinkErrorHandler?.Invoke(LinkErrorCodes.ProjectIdConflict);
                            if (answer == false) { return false; }
                        }

                        //checking consistency of the document links

                        string firstLink = null;
                        string secondLink = null;

                        LinkedDocumentSettings firstDoclinkSettings = firstDocMgr.DocumentSettings();
                        LinkedDocumentSettings secondDoclinkSettings = secondDocMgr.DocumentSettings();

                        if (firstDoclinkSettings != null && secondDoclinkSettings != null)
                        {
                            // Each document's settings give the path it recorded for the other
                            // document's project id. If the first document once linked the second
                            // as Plant.rvt but the second is now Site.rvt, the file names differ
                            // and ProjectNameInconsistency is raised. Only file names are
                            // compared, so a moved folder still matches, and an empty recorded
                            // path is not checked.
                            firstLink = firstDoclinkSettings.LinkedDocumentPath(secondDocProjectId);
                            secondLink = secondDoclinkSettings.LinkedDocumentPath(firstDocProjectId);

                            if ((!string.IsNullOrEmpty(firstLink) &&
                                 !string.Equals(Path.GetFileName(firstLink), Path.GetFileName(secondDocPath))) ||
                                (!string.IsNullOrEmpty(secondLink) &&
                                 !string.Equals(Path.GetFileName(secondLink), Path.GetFileName(firstDocPath))))
                            {
                                var answer = LinkErrorHandler?.Invoke(LinkErrorCodes.ProjectNameInconsistency);
                                if (answer == false) { return false; }
                            }
                        }
                    }
                }
                else
                {
                    // When both elements are in the same document, both sides share one project
                    // id, so that document's link entry points at itself.
                    secondDocProjectId = firstDocProjectId;
                }

                // The two transactions commit one after the other, so the first document's changes
                // are already committed when the second transaction starts.
                using (Transaction t1 = new Transaction(firstElem.Document, this.transactionText))
                {
                    t1.Start();

                    if (!string.IsNullOrEmpty(firstDocProjectId))
                    {
                        firstDocMgr.CreateLink(firstDocProjectId, secondDocProjectId, secondDocPath);
                    }

                    ElementLinkManager firstElementLinkManager = new ElementLinkManager(firstElem, this.elementLinkExtensibleStorageName);
                    // The first element stores the second document's project id and the second
                    // element's UniqueId; the mirror record is written in the second transaction.
                    LinkedElement firstLinkedElem = new LinkedElement(secondDocProjectId, secondElem.UniqueId);
                    firstElementLinkManager.SaveLinkData(firstLinkedElem);

                    t1.Commit();
                }

                using (Transaction t2 = new Transaction(secondElem.Document, this.transactionText))
                {
                    t2.Start();

                    if (!string.IsNullOrEmpty(secondDocProjectId))
                    {
                        secondDocMgr.CreateLink(secondDocProjectId, firstDocProjectId, firstDocPath);
                    }
                    ElementLinkManager secondElementLinkManager = new ElementLinkManager(secondElem, this.elementLinkExtensibleStorageName);
                    LinkedElement secondLinkedElem = new LinkedElement(firstDocProjectId, firstElem.UniqueId);
                    secondElementLinkManager.SaveLinkData(secondLinkedElem);

                    t2.Commit();
                }

                return true;
            }
        }
    }
}
