/*
 * Removes schematic links between elements. The user picks linked model or schematic elements, and
 * each selected element and its partner, when found, has its link data cleared. Partners in the
 * same document are changed inside one transaction per element. Partners in another project are
 * found by project id and unlinked without a transaction here. The outcome for each element is
 * collected into an operation result and shown in a report view.
 */
using System.Collections.Generic;
using System.Windows;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.RevitAPI.Element;
using Welvidor.BelviLix.Common.Element;

namespace Welvidor.BelviLix
{
    public class CRevSchematicUnlinker
    {
        #region members
        UIDocument m_uiDocument;
        #endregion
        
        #region constructors
        public CRevSchematicUnlinker(UIDocument uiDoc)
        {
            m_uiDocument = uiDoc;
        }
        #endregion
        #region methods

        /// <summary>
        /// Returns false when the selection is empty or cancelled, and in that case no unlinking
        /// and no report happen.
        /// </summary>
        public bool run()
        {
            List<Element> selectedElems = null;

            selectedElems = selectLinkedElements();
            if (selectedElems == null) {
                return false;
            }
            
            CRevOperationResult result = unlinkElements(selectedElems);

            if (!showResult(result)) {
                return false;
            }

            return true;
        }

        public bool showResult(CRevOperationResult result)
        {
            CRevResultReportView.show(m_uiDocument.Application, result, true);

            return true;
        }


        /// <summary>
        /// The selection is limited by two rules: the element must carry link data, and it must
        /// belong to a model or schematic category.
        /// </summary>
        public List<Element> selectLinkedElements()
        {
            List<Element> elements = null;

            using (CRevSelection sel = new CRevSelection(m_uiDocument)) {
                var linkedElementsFilterRule = new CRevLinkedObjectFilterRule();
                sel.filter.addRule(linkedElementsFilterRule);

                List<BuiltInCategory> linkedCategories = CRevSchematicUtils.modelCategories;
                linkedCategories.AddRange(CRevSchematicUtils.schemaCategories);
                sel.filter.addRule(new CRevCategoryFilterRule(linkedCategories));
                elements = sel.selectElements(true, CRevString.localStr(66012, "Select elements which you want to unlink."));
                // An empty selection is turned into null, so callers test only for null.
                if (elements == null || elements.Count == 0) {
                    return null;
                }
            }

            return elements;
        }

        public CRevOperationResult unlinkElements(List<Element> elems)
        {

            CRevOperationResult result = new CRevOperationResult();

            string failedMsg = CRevString.localStr(66066, "Link is broken.");
            failedMsg = failedMsg + "\n" + CRevString.localStr(66016, "Only selected element has been unlinked.");

            string OKMsg = CRevString.localStr(66024, "Unlink executed successfully.");
            string commandName = CRevString.localStr(66014, "Unlink element");
            string permissionDeniedMsg = CRevString.localStr(66072, "Unlink failed.");
            permissionDeniedMsg = permissionDeniedMsg + " " + CRevString.localStr(918, "You don't have permission to edit the element(s)");

            // elemIndex numbers only the elements that get a message; elements without a link id
            // are skipped without advancing it.
            int elemIndex = 0;
            foreach (Element elem in elems) {
                ObjectId linkedId = CRevSchematicUtils.linkIdFromElement(elem);
                if (linkedId.IsEmpty) {
                    continue;
                }

                Element linkedElement = null;
                // An empty ProjectId means the partner is in this document; otherwise it is looked
                // up in another project.
                if (string.IsNullOrEmpty(linkedId.ProjectId)) {
                    linkedElement = CRevSchematicUtils.elementByLinkId(m_uiDocument.Document, linkedId);
                } else {
                    linkedElement = CRevSchematicUtils.elementByLinkId(linkedId);
                }

                // Without edit rights on either side, nothing is changed and an error is recorded
                // for the element that cannot be edited.
                if (!ElementBase.PermissionToEditElement(elem.Document, elem.Id)) {
                    result.addResultMessage(permissionDeniedMsg, elemIndex, CRevResultMessage.ResultType.Error, elem);
                    ++elemIndex;
                    continue;
                }

                if (linkedElement != null && !ElementBase.PermissionToEditElement(linkedElement.Document, linkedElement.Id)) {
                    result.addResultMessage(permissionDeniedMsg, elemIndex, CRevResultMessage.ResultType.Error, linkedElement);
                    ++elemIndex;
                    continue;
                }

                // When the partner cannot be found, only the selected element is unlinked, and a
                // warning is recorded. For a cross-project link the warning also names the project
                // file that needs to be open.
                if (linkedElement == null) {
                    string msg = CRevString.localStr(66020, "Unlink has been executed partially.");
                    msg = msg + " " + CRevString.localStr(66018, "Linked element not found.");
                    string localize = msg;
                    if (!string.IsNullOrEmpty(linkedId.ProjectId)) {
                        localize = localize + "\n";
                        localize = localize + CRevString.localStr(66042, "Check that following project has been opened:");
                        var projectPath = CRevSchematicUtils.projectPathByLinkId(elem.Document, linkedId);
                        if (!string.IsNullOrEmpty(projectPath)) {
                            localize = localize + "\n" + projectPath;
                        }
                    }
                    CRevSchematicUtils.unlink(elem, true);
                    result.addResultMessage(localize, elemIndex, CRevResultMessage.ResultType.Warning, elem);
                } else {

                    // When the link is not valid, the partner is left unchanged and only the
                    // selected element is unlinked, which matches the failedMsg text.
                    bool isValidLink = CRevSchematicUtils.isLinkValid(elem, linkedElement);

                    if (!string.IsNullOrEmpty(linkedId.ProjectId)) {
                        CRevSchematicUtils.unlink(elem, true);
                        if (isValidLink) {
                            CRevSchematicUtils.unlink(linkedElement, true);
                            result.addResultMessage(OKMsg, elemIndex, CRevResultMessage.ResultType.Info, elem);
                        } else {
                            result.addResultMessage(failedMsg, elemIndex, CRevResultMessage.ResultType.Warning, elem);
                        }
                    } else {
                        // Both sides are in one document here, so their changes go into one
                        // transaction and are committed together.
                        var unlinkTransaction = new Transaction(elem.Document, commandName);
                        using (unlinkTransaction) {
                            unlinkTransaction.Start();
                            CRevSchematicUtils.unlink(elem, false);
                            if (isValidLink) {
                                // No need to store 3D<->Schematic pair in the shared parameters
                                // because of the 3D instance was not updated.
                                CRevSchematicUtils.unlink(linkedElement, false);
                                result.addResultMessage(OKMsg, elemIndex, CRevResultMessage.ResultType.Info, elem);
                            } else {
                                result.addResultMessage(failedMsg, elemIndex, CRevResultMessage.ResultType.Warning, elem);
                            }
                            unlinkTransaction.Commit();
                        }
                    }
                }
                ++elemIndex;
            }

            return result;
        }

        #endregion
    }
}
