/*
 * Provides static helpers for linking schematic symbols to model elements in Revit, and for
 * checking, naming and grouping those elements. A link is stored on each element as serialized
 * link data in an element setting. It holds a project id, which is empty for the active document,
 * and the target's UniqueId. getDocument and elementByLinkId resolve that data back to a live
 * element, and the isLinkValid overloads layer on top of them to report link validity and creation
 * status. The group helpers read symbol or device groups from the document and reuse
 * linkIdFromElement to find linked members. Methods that write link data do not open a transaction
 * themselves, except unlink when asked to.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Welvidor;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.ViewModels;
using CQpd;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Unit.ForgeSupport;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public partial class CRevSchematicUtils
    {
        // The validity of a schematic symbol link.
        public enum SchematicLinkValidity
        {
            //! Link validity unknown.
            lvUnknown = 0,
            //! Link is valid.
            lvValid,
            //! Not linked.
            lvNotLinked,
            //! Link is invalid.
            lvLinkBroken,
            //! Link is invalid and element cannot be found with link data.
            lvLinkBrokenNoElement,
            //! Document with the link target is not open.
            lvDocumentClosed
        }

        // The status to creating or modifying schematic symbol link.
        public enum SchematicLinkCreationStatus
        {
            //!  Link creation status unknown.
            lcsUnknown = 0,
            //!  Link is valid.
            lcsValid,
            //!  Elements were already linked with each others.
            lcsLinkedAlready,
            //!  This element (first) is not currently linked to anything.
            lcsThisNotLinked,
            //!  This element (first) has a broken link.
            lcsThisBrokenLink,
            //!  This element (first) is linked to another element than the given one.
            lcsThisLinkedToOther,
            //!  The other element (second) is linked to an element which is different than this.
            lcsLinkedElemLinkedToOther,
            //!  This element (first) has a link created to another document. Other document is closed.
            lcsThisLinkedToClosedDocument,
            //!  Other element (second) has a link created to another document. Other document is closed.
            lcsLinkedElemClosedDocument,
            //!  No permission to edit this element.
            lcsThisNoPermission,
            //!  No permission to edit other element.
            lcsLinkedElemNoPermission,
            //!  This element is invalid.
            lcsThisInvalidElement,
            //!  The other element is invalid.
            lcsLinkedElemInvalid,
            /// <summary>
            /// Has no dedicated message: getStatusText returns only the generic failure prefix for
            /// this status, as it does for lcsUnknown.
            /// </summary>
            lcsUnknownError,
        }

        // Built-in category of schematic symbols.
        private const int SchematicSymbolCategory = -2002000;

        //! Return valid document that matches the given link id.
        public static Autodesk.Revit.DB.Document getDocument(ObjectId id)
        {
            // Stays null when no open document matches, so callers must treat null as "document
            // closed" rather than as an error.
            Autodesk.Revit.DB.Document doc = null;
            // An empty project id marks a link inside the active document, so no search is needed.
            if (String.IsNullOrEmpty(id.ProjectId))
            {
                // Resolves through the add-in's UI application, so this branch needs an active UI
                // document to exist.
                doc = GalbeFenModule.activeAddIn.UIApp.ActiveUIDocument.Document;
            }
            else
            {
                Autodesk.Revit.DB.DocumentSet docs = null;

                // Iterate active documents only (do not load linked project).
                docs = GalbeFenModule.activeAddIn.UIApp.Application.Documents;
                // Only documents already open in the session are scanned; a linked project that is
                // not open yields null instead of being loaded.
                foreach (Autodesk.Revit.DB.Document d in docs)
                {
                    // A document matches when its CRevDocument wrapper carries the same linked
                    // project id as the link. Documents without a wrapper are skipped, and the
                    // first match wins.
                    CRevDocument revitProject = CRevDocument.get(d);
                    if (revitProject != null && revitProject.linkedProjectId == id.ProjectId)
                    {
                        doc = d;
                        break;
                    }
                }
            }
            return doc;
        }

        //! Return element that matches the given link id.
        public static Autodesk.Revit.DB.Element elementByLinkId(Autodesk.Revit.DB.Document doc, ObjectId id)
        {
            Autodesk.Revit.DB.Element elem = null;
            // Looks up the element by UniqueId in the given document only; a null document gives
            // null without any search.
            if (doc != null)
            {
                elem = doc.GetElement(id.UniqueId);
                return elem;
            }

            return null;
        }

        //! Return element that matches the given link id.
        public static Autodesk.Revit.DB.Element elementByLinkId(ObjectId id)
        {
            Autodesk.Revit.DB.Document doc = null;
            Autodesk.Revit.DB.Element elem = null;
            // Resolves the document from the link's project id first, so an element in a closed
            // document comes back as null, the same as a missing element.
            doc = getDocument(id);
            if (doc != null)
            {
                elem = doc.GetElement(id.UniqueId);
                return elem;
            }

            return null;
        }

        //! Get the target element link id.
        public static ObjectId linkIdFromElement(Autodesk.Revit.DB.Element e)
        {
            // The result is never null: without stored link data, or when deserialization yields
            // null, both parts stay empty strings.
            string linkDataString = null;
            string projectId = null;
            string objectId = null;

            CRevElementSettings s = new CRevElementSettings(e);
            // Link data lives in an element setting as an XML string written by the createLink
            // overload that takes an ObjectId, or cleared by unlink.
            linkDataString = s.value(CRevSettingNames.SchemaLinkedElementData);

            projectId = String.Empty;
            objectId = String.Empty;

            if (!String.IsNullOrEmpty(linkDataString))
            {
                // Deserializes the XML back into link data; its projectId and objectId become the
                // returned ObjectId's project and unique ids.
                CRevSchematicElementLinkData linkData = SerializeXmlBase.FromXmlString<CRevSchematicElementLinkData>(linkDataString);
                if (linkData != null)
                {
                    projectId = linkData.projectId;
                    objectId = linkData.objectId;
                }
            }
            return new ObjectId(projectId, objectId);
        }

        //! Get the target project path.
        public static string projectPathByLinkId(Autodesk.Revit.DB.Document doc, ObjectId id)
        {
            DataStorage ds;
            CRevElementSettings s;
            string storedData;
            CRevSchematicLinkProject proj;
            CRevSchematicLinkProjects projects;

            ds = null;
            projects = null;
            s = null;
            storedData = null;
            proj = null;

            // The project mapping table is a DataStorage element found by schema id and a fixed
            // storage name; it maps project ids to file paths.
            Guid schemaId = CRevElementSettings.schemaId();
            ds = ElementIter.DataStorageByName(doc, schemaId, DataStorageNames.SchemaProjectMappingTable);
            projects = null;
            s = null;

            // Without the mapping table the result is null, and isLinkValid then leaves errInfo
            // empty.
            if (ds != null)
            {
                storedData = null;
                s = new CRevElementSettings(ds);
                storedData = s.value(CRevSettingNames.SchemaLinkedProjects);
                projects = SerializeXmlBase.FromXmlString<CRevSchematicLinkProjects>(storedData);

                // Returns the path of the first entry whose id equals the link's project id, or
                // null when none matches.
                foreach (CRevSchematicLinkProject p in projects.projects)
                {
                    if (p.id == id.ProjectId)
                    {
                        return p.path;
                    }
                }
            }
            return null;
        }

        //! Create a new link between the given schematic elements.
        public static bool createLink(Autodesk.Revit.DB.Element elem1, Autodesk.Revit.DB.Element elem2)
        {
            CRevSchematicLinkCreator linkCreator = null;

            linkCreator = new CRevSchematicLinkCreator();
            // Both elements are added only when both are non-null and valid; otherwise the creator
            // is left with no elements and its createLink decides the result.
            if (elem1 != null && elem1.IsValidObject)
            {
                if (elem2 != null && elem2.IsValidObject)
                {
                    linkCreator.addElement(elem1);
                    linkCreator.addElement(elem2);
                }
            }

            // One of the given elements is a Schema element (Schema --> target device).
            if (isSchemaObject(elem1))
            {
                linkCreator.partTypeId = partType(elem2);
            }
            else // Device --> Schema
            {
                linkCreator.partTypeId = partType(elem1);
            }

            return linkCreator.createLink();
        }

        //! Create a new link between the given schematic elements.
        public static void createLink(Autodesk.Revit.DB.Element targetElement, ObjectId linkId, int schemaPartTypeId)
        {
            CRevSchematicElementLinkData linkData = null;
            CRevElementSettings s;
            string dataString = null;

            s = null;

            // Create link data from Id.
            linkData = new CRevSchematicElementLinkData();
            // The link stores the target's UniqueId as the object id; elementByLinkId later passes
            // it straight to Document.GetElement.
            linkData.objectId = linkId.UniqueId;
            // The project id is only set for cross-document links; leaving it unset for the active
            // document is what makes getDocument pick the active document when resolving.
            if (!String.IsNullOrEmpty(linkId.ProjectId))
            {
                linkData.projectId = linkId.ProjectId;
            }
            linkData.isLinked = true;
            dataString = null;
            // Serialized before writing because the setting holds the link as an XML string, which
            // linkIdFromElement reads back.
            linkData.SaveToString(out dataString);

            s = new CRevElementSettings(targetElement);
            s.setValue(CRevSettingNames.SchemaLinkedElementData, dataString);
            // Saves without committing, so this call must run inside a transaction the caller
            // already has open.
            s.saveWithoutCommit();

            // Set part's schema category.
            if (schemaPartTypeId != 0)
            {
                CElementParameters.setValue(targetElement, CRevSharedParam.BELVILIX_SCHEMA_PART_TYPE, schemaPartTypeId);
            }

            // Schematic symbol is not always visible just because it is linked.
            CElementParameters.setValue(targetElement, CRevSharedParam.BELVILIX_SCHEMA_IS_LINKED, 1);
        }

        //! Remove link from elements.
        public static bool unlink(Autodesk.Revit.DB.Element targetElement, bool useTranscation)
        {
            // The transaction is always created but is only started and committed when
            // useTranscation is true. With false, the writes go into the caller's open
            // transaction, and disposing the never-started transaction does nothing to them.
            Transaction trans = new Transaction(targetElement.Document, CRevString.localStr(66014, "Unlink element"));  // Unlink element

            using (trans)
            {
                if (useTranscation) { trans.Start(); }

                CRevSchematicElementLinkData linkData = null;
                CRevElementSettings s;
                string linkDataStr = null;

                s = null;

                // Clear link data.
                linkData = new CRevSchematicElementLinkData();
                linkDataStr = null;
                linkData.SaveToString(out linkDataStr);

                s = new CRevElementSettings(targetElement);
                s.setValue(CRevSettingNames.SchemaLinkedElementData, linkDataStr);
                s.saveWithoutCommit();

                // Symbol is displayed always in BelviLix Schematic only when it is linked.
                CElementParameters.setValue(targetElement, CRevSharedParam.BELVILIX_SCHEMA_IS_LINKED, 0);

                // Reset schema category from schema parts.
                if (isSchemaObject(targetElement))
                {
                    using (CElementParameters elParams = new CElementParameters(targetElement))
                    {
                        elParams.resetValue(CRevSharedParam.BELVILIX_SCHEMA_PART_TYPE);
                    }
                }

                if (useTranscation) { trans.Commit(); }

                // Returns true on every path that completes; failures surface as exceptions from
                // the Revit calls rather than as false.
                return true;
            }
        }

        //! Check if given element is valid for creating schematic symbol link.
        public static bool isLinkValid(
            Autodesk.Revit.DB.Element elem1, Autodesk.Revit.DB.Element elem2,
            ref SchematicLinkCreationStatus status1, ref SchematicLinkCreationStatus status2)
        {
            // elem receives the link target of whichever element is tested, and errInfo receives a
            // project path when a document is closed. Neither is passed back to this method's
            // caller.
            SchematicLinkValidity linkValidity;
            Autodesk.Revit.DB.Element elem = null;
            string errInfo = null;

            elem = null;
            linkValidity = SchematicLinkValidity.lvUnknown;
            errInfo = String.Empty;

            // Check first element.
            if (isLinkValid(elem1, ref elem, ref linkValidity, ref errInfo))
            {
                // Example: if elem1 and elem2 already link to each other, the partner's UniqueId
                // equals elem2's and both statuses become lcsLinkedAlready. This is the only case
                // where the method returns true.
                if (elem.UniqueId.Equals(elem2.UniqueId))
                {
                    status1 = SchematicLinkCreationStatus.lcsLinkedAlready;
                    status2 = SchematicLinkCreationStatus.lcsLinkedAlready;
                    return true;
                }
                else
                {
                    // elem1 is mutually linked with a third element, so creating a link to elem2
                    // would need that link broken first.
                    status1 = SchematicLinkCreationStatus.lcsThisLinkedToOther;
                    status2 = SchematicLinkCreationStatus.lcsLinkedElemLinkedToOther;
                    return false;
                }
            }
            else // First element is not valid.
            {
                // elem1's target document is closed, so nothing can be verified and elem2 is not
                // examined.
                if (linkValidity == SchematicLinkValidity.lvDocumentClosed)
                {
                    status1 = SchematicLinkCreationStatus.lcsThisLinkedToClosedDocument;
                    status2 = SchematicLinkCreationStatus.lcsLinkedElemClosedDocument;
                    return false;
                }

                // If elem1 is null or invalid, the validity stays lvUnknown, and status1 keeps the
                // value the caller passed in.
                if (linkValidity == SchematicLinkValidity.lvNotLinked)
                {
                    status1 = SchematicLinkCreationStatus.lcsThisNotLinked;
                }
                else if (linkValidity == SchematicLinkValidity.lvLinkBroken
                    || linkValidity == SchematicLinkValidity.lvLinkBrokenNoElement)
                {
                    status1 = SchematicLinkCreationStatus.lcsThisBrokenLink;
                }

                // Check second element (reverse link test).
                linkValidity = SchematicLinkValidity.lvUnknown;
                errInfo = String.Empty;
                // Here the statuses are mirrored: elem2 having a valid link to someone else is
                // reported as status2 = lcsThisLinkedToOther from elem2's own point of view.
                if (isLinkValid(elem2, ref elem, ref linkValidity, ref errInfo))
                {
                    status1 = SchematicLinkCreationStatus.lcsLinkedElemLinkedToOther;
                    status2 = SchematicLinkCreationStatus.lcsThisLinkedToOther;
                }
                else if (linkValidity == SchematicLinkValidity.lvDocumentClosed)
                {
                    status1 = SchematicLinkCreationStatus.lcsLinkedElemClosedDocument;
                    status2 = SchematicLinkCreationStatus.lcsThisLinkedToClosedDocument;
                }
                else if (linkValidity == SchematicLinkValidity.lvNotLinked)
                {
                    status2 = SchematicLinkCreationStatus.lcsThisNotLinked;
                }
                else if (linkValidity == SchematicLinkValidity.lvLinkBroken
                    || linkValidity == SchematicLinkValidity.lvLinkBrokenNoElement)
                {
                    status2 = SchematicLinkCreationStatus.lcsThisBrokenLink;
                }

                // Every path through the first element's failure ends in false, even when both
                // elements are simply unlinked (lcsThisNotLinked twice). The statuses tell the
                // caller which case applies.
                return false;
            }
        }


        //! Check if given element is valid for creating schematic symbol link.
        public static bool isLinkValid(
            Autodesk.Revit.DB.Element pairElem,
            ref Autodesk.Revit.DB.Element pairElem2,
            ref SchematicLinkValidity result,
            ref string errInfo)
        {
            ObjectId linkId;
            string projectPathString = null;

            // Returns true only when the result is lvValid. On a null or invalid element it
            // returns false without touching result, pairElem2 or errInfo.
            projectPathString = null;
            // If element is not given.
            if (pairElem == null || !pairElem.IsValidObject)
            {
                return false;
            }

            // Example: an element with no stored link data gives an empty link id and lvNotLinked.
            linkId = linkIdFromElement(pairElem);

            if (linkId.IsEmpty)
            {
                result = SchematicLinkValidity.lvNotLinked;
                return false;
            }

            // pairElem2 is overwritten with the resolved target, or with null, before any further
            // check.
            pairElem2 = elementByLinkId(linkId);
            if (pairElem2 == null)
            {
                Autodesk.Revit.DB.Document linkDoc = null;

                // Failed to get element. Check if document is open.
                linkDoc = getDocument(linkId);
                // The target document is open but has no element with that UniqueId, so the target
                // was deleted or the id is stale.
                if (linkDoc != null)
                {
                    result = SchematicLinkValidity.lvLinkBrokenNoElement;
                    return false;
                }

                // Document is not open.
                result = SchematicLinkValidity.lvDocumentClosed;
                errInfo = string.Empty;

                // The path is looked up in pairElem's own document mapping table, so the caller
                // can name the closed project; errInfo stays empty when no path is found.
                projectPathString = projectPathByLinkId(pairElem.Document, linkId);
                if (!String.IsNullOrEmpty(projectPathString))
                {
                    errInfo = projectPathString;
                }

                return false;
            }

            // The target exists, but the link only counts as valid when it points back; a
            // one-sided link is reported as lvLinkBroken.
            if (!isLinkValid(pairElem, pairElem2))
            {
                result = SchematicLinkValidity.lvLinkBroken;
                return false;
            }

            result = SchematicLinkValidity.lvValid;
            return true;
        }

        //! Check if given element is valid for creating schematic symbol link.
        public static bool isLinkValid(Autodesk.Revit.DB.Element pairElem, Autodesk.Revit.DB.Element pairElem2)
        {
            // Checks mutuality: A's stored object id must equal B's UniqueId and B's must equal
            // A's. Project ids are not compared.
            if (pairElem == null || pairElem2 == null)
            {
                return false;
            }

            ObjectId linkId = linkIdFromElement(pairElem);
            if (linkId.IsEmpty)
            {
                return false;
            }

            ObjectId linkId2 = linkIdFromElement(pairElem2);
            if (linkId2.IsEmpty)
            {
                return false;
            }

            // Compare element's unique ids with either's link id.
            if (linkId.UniqueId.CompareTo(pairElem2.UniqueId) != 0)
            {
                return false;
            }
            if (linkId2.UniqueId.CompareTo(pairElem.UniqueId) != 0)
            {
                return false;
            }

            return true;
        }

        //! Test if the element is a schematic symbol.
        public static bool isSchemaObject(Autodesk.Revit.DB.Element elem)
        {
            // Classification rests only on the element's category id; any other category counts as
            // a model element or device.
            if (ElementBase.CategoryOf64(elem) == SchematicSymbolCategory)
            {
                return true;
            }

            return false;
        }

        //! Check whether part class is a supported by the Revit.
        public static bool isSupportedPartClassBuiltInCategory(int partClass)
        {
            // These seven built-in categories are accepted directly as part classes.
            // getPartClassName and modelCategories treat exactly these seven the same way.
            switch (partClass)
            {
                case CRevBltInCategory.BICAT_ELECTRICAL_ELEMENT:
                case CRevBltInCategory.BICAT_ELECTRICAL_CIRCUIT:
                case CRevBltInCategory.BICAT_ROOM:
                case CRevBltInCategory.BICAT_SPACE:
                case CRevBltInCategory.BICAT_HVAC_ZONE:
                case CRevBltInCategory.BICAT_PIPE_SYSTEM:
                case CRevBltInCategory.BICAT_DUCT_SYSTEM:
                    return true;

                default:
                    return false;
            }
        }

        //! List of supported part classes (device parts).
        public static List<int> supportedDevicePartClasses
        {
            // Builds a new list on each access, so callers may modify the result without affecting
            // later reads.
            get
            {
                List<int> classes = null;
                classes = new List<int>();
                classes.Add(201);
                classes.Add(202);
                classes.Add(203);
                classes.Add(204);
                classes.Add(205);
                classes.Add(206);
                classes.Add(207);
                classes.Add(208);
                classes.Add(209);
                classes.Add(210);
                classes.Add(211);
                classes.Add(212);
                classes.Add(130);
                classes.Add(301);
                classes.Add(302);
                classes.Add(303);
                classes.Add(1302);
                classes.Add(304);
                classes.Add(305);
                classes.Add(306);
                classes.Add(307);
                classes.Add(320);
                classes.Add(1301);
                classes.Add(1303);
                classes.Add(308);
                classes.Add(309);
                classes.Add(310);
                classes.Add(311);
                classes.Add(314);
                classes.Add(316);
                classes.Add(317);
                classes.Add(330);
                classes.Add(318);
                classes.Add(319);
                classes.Add(351);
                classes.Add(352);
                classes.Add(353);
                classes.Add(401);
                classes.Add(402);
                classes.Add(421);
                classes.Add(422);
                classes.Add(1300);
                classes.Add(501);
                classes.Add(502);
                classes.Add(503);
                classes.Add(504);
                classes.Add(505);
                classes.Add(506);
                classes.Add(507);
                classes.Add(508);
                classes.Add(601);
                classes.Add(602);
                classes.Add(603);
                classes.Add(604);
                classes.Add(605);
                classes.Add(606);
                classes.Add(607);
                classes.Add(608);
                classes.Add(609);
                classes.Add(650);
                classes.Add(651);
                classes.Add(652);
                classes.Add(653);
                classes.Add(654);
                classes.Add(750);
                classes.Add(11);
                return classes;
            }
        }

        //! List of supported part classes.
        public static List<int> supportedPartClasses
        {
            get
            {
                List<int> classes;

                // Starts from the device part classes and then adds more classes, so every device
                // class is also a supported class.
                classes = new List<int>();
                classes.AddRange(supportedDevicePartClasses);
                classes.Add(101);
                classes.Add(102);
                classes.Add(103);
                classes.Add(104);
                classes.Add(105);
                classes.Add(106);
                classes.Add(107);
                classes.Add(108);
                classes.Add(110);
                classes.Add(111);
                classes.Add(112);
                classes.Add(321);
                classes.Add(322);
                classes.Add(323);
                classes.Add(324);
                classes.Add(325);
                classes.Add(326);
                classes.Add(327);
                classes.Add(370);
                classes.Add(328);
                classes.Add(701);
                classes.Add(702);
                classes.Add(703);
                classes.Add(704);
                classes.Add(705);
                classes.Add(706);
                classes.Add(707);
                classes.Add(731);
                classes.Add(732);
                classes.Add(733);
                classes.Add(734);
                classes.Add(735);
                classes.Add(736);

                // The built-in category ids come last; modelCategories maps them one-to-one to
                // BuiltInCategory values.
                classes.Add(CRevBltInCategory.BICAT_ELECTRICAL_CIRCUIT);
                classes.Add(CRevBltInCategory.BICAT_ELECTRICAL_ELEMENT);
                classes.Add(CRevBltInCategory.BICAT_ROOM);
                classes.Add(CRevBltInCategory.BICAT_SPACE);
                classes.Add(CRevBltInCategory.BICAT_HVAC_ZONE);
                classes.Add(CRevBltInCategory.BICAT_PIPE_SYSTEM);
                classes.Add(CRevBltInCategory.BICAT_DUCT_SYSTEM);
                return classes;
            }
        }

        //! List of supported built in categories.
        public static List<BuiltInCategory> schemaCategories
        {
            get
            {
                List<BuiltInCategory> categories;
                categories = new List<BuiltInCategory>();
                // The single schematic symbol category is cast from its integer id to the
                // BuiltInCategory enum.
                categories.Add((BuiltInCategory)SchematicSymbolCategory);
                return categories;
            }
        }

        //! List of supported built in categories.
        public static List<BuiltInCategory> modelCategories
        {
            // Rebuilds the full part class list on each access and expands it into Revit
            // categories.
            get
            {
                List<int> classes;
                List<BuiltInCategory> categories;
                classes = null;
                categories = null;

                classes = supportedPartClasses;
                categories = new List<BuiltInCategory>();
                foreach (int cls in classes)
                {
                    // Built-in part classes are themselves category ids, so they are added
                    // directly, without the duplicate check used below.
                    if (isSupportedPartClassBuiltInCategory(cls))
                    {
                        categories.Add((BuiltInCategory)cls);
                    }
                    else
                    {
                        // Other part classes expand to their allowed categories. Example: if two
                        // classes both allow the same category, it is added once because of the
                        // Contains check.
                        List<BuiltInCategory> clsCategories = CRevCategory.allowedCategoriesByPartClass((partClassId)cls);
                        foreach (BuiltInCategory cat in clsCategories)
                        {
                            if (!categories.Contains(cat))
                            {
                                categories.Add(cat);
                            }
                        }
                    }
                }
                return categories;
            }
        }

        //! Part class name
        public static string getPartClassName(int partClass)
        {
            // The seven built-in part classes and the schematic symbol category get localized
            // names here; every other class falls through to CRevUtil.
            switch (partClass)
            {
                case CRevBltInCategory.BICAT_ELECTRICAL_ELEMENT:
                    return CRevString.localStr(66046, "Wire"); // Wire

                case CRevBltInCategory.BICAT_ELECTRICAL_CIRCUIT:
                    return CRevString.localStr(66048, "Electrical circuit"); // Electrical circuit

                case CRevBltInCategory.BICAT_ROOM:
                    return CRevString.localStr(66050, "Room");  // Room

                case CRevBltInCategory.BICAT_SPACE:
                    return CRevString.localStr(66052, "Space"); // Space

                case CRevBltInCategory.BICAT_HVAC_ZONE:
                    return CRevString.localStr(66054, "HVAC zone");  // HVAC zone

                case CRevBltInCategory.BICAT_PIPE_SYSTEM:
                    return CRevString.localStr(66056, "Piping system"); // Piping system

                case CRevBltInCategory.BICAT_DUCT_SYSTEM:
                    return CRevString.localStr(66058, "Duct system"); // Duct system

                case SchematicSymbolCategory:
                    return CRevString.localStr(66192, "Schematic Symbol"); // Schematic symbol
                default:
                    return CRevUtil.getPartClassName(partClass);
            }
        }

        //! Parameter value to string.
        public static string parameterValueToString(Autodesk.Revit.DB.Parameter p, UnitConversionMethod method)
        {
            string strVal = null;
            strVal = null;
            // Yes/No parameters are special-cased. Example: a stored integer of 2 is non-zero and
            // so reads "Yes"; 0 reads "No". Other parameter types use the shared conversion with
            // the given unit method.
            if (ForgeCalls.Definition_ParameterType(p.Definition) == FParameterType.GetId("YesNo"))
            {
                strVal = p.AsInteger() != 0 ? CRevString.localStr(34030, "Yes") : CRevString.localStr(34088, "No");   // Yes, No
                return strVal;
            }

            return CRevUtil.parameterValueToString(p, method);
        }

        //! Return text string for given link creation status.
        public static string getStatusText(SchematicLinkCreationStatus status)
        {
            // The generic failure prefix plus a space is built up front; success cases return
            // their own text without it.
            string statusText = null;
            statusText = CRevString.localStr(66144, "Link creation failed."); // Link creation failed
            statusText += " ";

            switch (status)
            {
                case SchematicLinkCreationStatus.lcsValid:
                    return CRevString.localStr(66146, "Link created successfully."); // "Link created successfully";

                case SchematicLinkCreationStatus.lcsLinkedAlready:
                    return CRevString.localStr(66148, "A valid link between given elements already existed."); // "A valid link between given elements already existed";

                // Both statuses fall through to the bare prefix "Link creation failed. ", as do
                // lcsUnknown, lcsUnknownError and any other status without a case.
                case SchematicLinkCreationStatus.lcsThisNotLinked:
                case SchematicLinkCreationStatus.lcsThisBrokenLink:
                    break;

                case SchematicLinkCreationStatus.lcsThisLinkedToOther:
                    return statusText + CRevString.localStr(66150, "The element already has a link to some other element."); // "The element already has a link to some other element".

                case SchematicLinkCreationStatus.lcsLinkedElemLinkedToOther:
                    return statusText + CRevString.localStr(66152, "The other element already has a link to another element than this"); // "The other element already has a link to another element than this"

                case SchematicLinkCreationStatus.lcsThisLinkedToClosedDocument:
                    return statusText + CRevString.localStr(66154, "The element already has a link to another element in another document. The link validity cannot be checked because the document is closed."); // "The element already has a link to another element in another document. The link validity cannot be checked because the document is closed"

                case SchematicLinkCreationStatus.lcsLinkedElemClosedDocument:
                    return statusText + CRevString.localStr(66156, "The other element already has a link to an element in another document. The link validity cannot be checked because the document is closed."); // "The other element already has a link to an element in another document. The link validity cannot be checked because the document is closed"

                case SchematicLinkCreationStatus.lcsThisNoPermission:
                    return statusText + CRevString.localStr(66158, "No permission to edit the element."); // "No permission to edit the element"

                case SchematicLinkCreationStatus.lcsLinkedElemNoPermission:
                    return statusText + CRevString.localStr(66160, "No permission to edit the other element to create a link."); // "No permission to edit the other element to create a link"

                case SchematicLinkCreationStatus.lcsThisInvalidElement:
                    return statusText + CRevString.localStr(66162, "Cannot link an invalid element."); // "Cannot link an invalid element"

                case SchematicLinkCreationStatus.lcsLinkedElemInvalid:
                    return statusText + CRevString.localStr(66164, "The other element is invalid."); // "The other element is invalid"
            }
            return statusText;
        }

        //! Schematic assembly view model id.
        public static string schematicAssemblyVMId()
        {
            // Exposes the view model's id constant through this utility class.
            return SchematicAssemblyVM.SchematicAssemblyVmId;
        }

        //! Create assembly xml string to exported element with combined schematic symbols.
        public static string createAssemblyXmlData(Autodesk.Revit.DB.Document doc, List<Autodesk.Revit.DB.Element> elements, Autodesk.Revit.DB.Element primaryElement, XYZ referencePoint)
        {
            string xmlDataStr = null;
            CRevSchematicAssembly assembly = null;

            xmlDataStr = null;

            // Store assembly information as xml string.
            assembly = new CRevSchematicAssembly(primaryElement, elements, referencePoint);
            xmlDataStr = assembly.getXmlString();

            return xmlDataStr;
        }

        //! Check if grouped elements have links valid for link creation with element.
        public static bool isGroupElementValidForLinkCreation(Autodesk.Revit.DB.Element elem)
        {
            // Returns true when the element has no group, when none of its members still resolves,
            // or when no member has a stored link object id.
            List<Autodesk.Revit.DB.Element> groupElements = null;

            // Valid only when no element in the group is linked.
            groupElements = schematicGroupElements(elem);
            if (groupElements.Count > 0)
            {
                foreach (Autodesk.Revit.DB.Element el in groupElements)
                {
                    ObjectId linkId;
                    linkId = linkIdFromElement(el);
                    // Only the object id is tested; a member with any stored target, valid or
                    // broken, makes the group unsuitable.
                    if (!String.IsNullOrEmpty(linkId.UniqueId))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Reads both kinds of group from the same document in one call; each manager reads its own
        /// stored group data.
        /// </summary>
        public static void schematicGroups(Autodesk.Revit.DB.Document doc, ref ElementGroups deviceGroup, ref ElementGroups symbolGroups)
        {
            CRevDeviceGroupManager groupManager = null;
            CRevSymbolGroupManager symbolGroupManager = null;

            groupManager = null;

            // Read symbol groups.
            symbolGroupManager = new CRevSymbolGroupManager(doc);
            symbolGroups = symbolGroupManager.readGroups();

            // Read device groups.
            groupManager = new CRevDeviceGroupManager(doc);
            deviceGroup = groupManager.readGroups();
        }

        /// <summary>
        /// Finds the group containing the element by its UniqueId; a null group collection or an
        /// element in no group gives null.
        /// </summary>
        public static ElementGroup schematicGroup(ElementGroups groups, Autodesk.Revit.DB.Element elem)
        {
            ElementGroup group = null;

            if (groups != null)
            {
                group = groups.FindGroup(elem.UniqueId);
                if (group != null)
                {
                    return group;
                }
            }

            return null;
        }

        /// <summary>
        /// Symbols are searched among symbol groups and everything else among device groups. Group
        /// data is reread from the document on every call, which matters inside loops.
        /// </summary>
        public static ElementGroup schematicGroup(Autodesk.Revit.DB.Element elem)
        {
            ElementGroup group = null;

            if (CRevSchematicUtils.isSchemaObject(elem))
            {
                // Electrical symbol
                CRevSymbolGroupManager groupManager = new CRevSymbolGroupManager(elem.Document);
                ElementGroups groups = groupManager.readGroups();
                group = schematicGroup(groups, elem);
            }
            else
            {
                // Device
                CRevDeviceGroupManager groupManager = new CRevDeviceGroupManager(elem.Document);
                ElementGroups groups = groupManager.readGroups();
                group = schematicGroup(groups, elem);
            }

            return group;
        }

        /// <summary>
        /// Never returns null: a null group gives an empty list, and members whose UniqueId no
        /// longer resolves in the document are skipped.
        /// </summary>
        public static List<Autodesk.Revit.DB.Element> schematicGroupElements(Autodesk.Revit.DB.Document doc, ElementGroup group)
        {
            Autodesk.Revit.DB.Element groupElem = null;
            List<Autodesk.Revit.DB.Element> groups = null;

            groupElem = null;
            groups = new List<Autodesk.Revit.DB.Element>();
            if (group != null)
            {
                foreach (ElementGroupItem g in group.DeviceList)
                {
                    groupElem = doc.GetElement(g.UniqueId);
                    if (groupElem != null)
                    {
                        // Add element to collection.
                        groups.Add(groupElem);
                    }
                }
            }
            return groups;
        }

        /// <summary>
        /// The caller supplies already-read groups, so unlike the single-argument overload no group
        /// data is reread.
        /// </summary>
        public static List<Autodesk.Revit.DB.Element> schematicGroupElements(ElementGroups groups, Autodesk.Revit.DB.Element elem)
        {
            ElementGroup group = null;
            group = schematicGroup(groups, elem);
            return schematicGroupElements(elem.Document, group);
        }

        /// <summary>
        /// Members are resolved in the element's own document, which is where its group data was
        /// read from.
        /// </summary>
        public static List<Autodesk.Revit.DB.Element> schematicGroupElements(Autodesk.Revit.DB.Element elem)
        {
            ElementGroup group = null;
            group = schematicGroup(elem);
            return schematicGroupElements(elem.Document, group);
        }

        /// <summary>
        /// group must not be null, since its member list is iterated directly. Returns true as soon
        /// as one resolvable member has a stored link object id.
        /// </summary>
        public static bool isGroupLinked(Autodesk.Revit.DB.Document doc, ElementGroup group)
        {
            Autodesk.Revit.DB.Element elem = null;
            elem = null;

            foreach (ElementGroupItem g in group.DeviceList)
            {
                elem = doc.GetElement(g.UniqueId);
                if (elem == null)
                {
                    continue;
                }
                ObjectId linkId;
                linkId = linkIdFromElement(elem);
                if (!String.IsNullOrEmpty(linkId.UniqueId))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first group member's link target that resolves in an open document; members
        /// whose target is deleted or in a closed document are skipped, and null means none
        /// resolved.
        /// </summary>
        public static Autodesk.Revit.DB.Element groupLinkedElement(Autodesk.Revit.DB.Element elem)
        {
            Autodesk.Revit.DB.Element targetElem = null;
            List<Autodesk.Revit.DB.Element> groupElements = null;
            targetElem = null;

            // Find link from document with group elements.
            groupElements = schematicGroupElements(elem);
            foreach (Autodesk.Revit.DB.Element e in groupElements)
            {
                ObjectId linkId = linkIdFromElement(e);
                if (String.IsNullOrEmpty(linkId.UniqueId))
                {
                    continue;
                }
                targetElem = elementByLinkId(linkId);
                if (targetElem != null)
                {
                    return targetElem;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first member that carries any stored link object id, without checking
        /// whether the target resolves; null when no member is linked or the element has no group.
        /// </summary>
        public static Autodesk.Revit.DB.Element groupMainElement(ElementGroups groups, Autodesk.Revit.DB.Element elem)
        {
            Autodesk.Revit.DB.Element foundElem = null;
            List<Autodesk.Revit.DB.Element> groupElements = null;

            groupElements = schematicGroupElements(groups, elem);

            foreach (Autodesk.Revit.DB.Element e in groupElements)
            {
                foundElem = e;
                ObjectId linkId = linkIdFromElement(e);
                if (!String.IsNullOrEmpty(linkId.UniqueId))
                {
                    return foundElem;
                }
            }
            return null;
        }

    }
}
