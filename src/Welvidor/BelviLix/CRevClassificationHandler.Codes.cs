/*
 * Reads the project's classifications from their native XML into ClassificationRoot trees, then
 * uses them in three ways: to pick a system classification code, to give the text forms of a
 * national code, and to write a national code's texts into shared parameters.
 * activeClassificationRoot deserializes the classification of a given kind (0 national, 2 system)
 * on every call, so each public method works on a fresh tree and nothing is kept between calls.
 * findNationalClassification looks a code up by guid and also hands back the root, so callers can
 * read the classification's own name.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitCommonUtils;
using Welvidor.WPFAPI.Views.Utils;
using ClassificationType = Welvidor.BelviLix.ViewModels.CRevClassificationBasicTreeItemVM.ClassificationType;

namespace Welvidor.BelviLix
{
    public partial class CRevClassificationHandler
    {
        /// <summary>Opens the system classification selection tool for the given system classifications</summary>
        /// <returns>true if a code is selected; its classification, class, type code, type and abbreviation are written back</returns>
        public static bool selectSystemClassification(CRevDocument rDocument, List<int> systemClassifications, ref string classification, ref string classificationClass, ref string typeCode, ref string type, ref string abbreviation, out AdditionalErrorCodes errorCode)
        {
            // errorCode changes only when no root exists, so a cancelled window or an empty
            // selection returns false with None and the caller can tell "nothing active" from
            // "nothing picked".
            errorCode = AdditionalErrorCodes.None;
            // The project keeps one system classification (kind 2, where importSystemClassification puts it).
            ClassificationRoot root = activeClassificationRoot(rDocument, 2);
            if (root == null)
            {
                errorCode = AdditionalErrorCodes.NoActiveClassification;
                return false;
            }
            CRevClassificationBasicVM vm = new CRevClassificationBasicVM(root, systemClassifications, false, ClassificationType.SystemClassification);
            // Every ref argument is assigned only after this point, so any false return leaves the
            // caller's values as they were.
            if (!WindowManager.Instance.ShowWindow(new ClassificationWindow(), vm, "CRevClassificationHandler::selectSystemClassification", false))
                return false;
            Classification selected = vm.getSelectedClassification();
            if (selected == null)
                return false;
            // The same parts the selection tool shows for a level 4 code.
            classification = selected.Parent != null && selected.Parent.Parent != null ? selected.Parent.Parent.Description : string.Empty;
            classificationClass = selected.Parent != null ? selected.Parent.Description : string.Empty;
            typeCode = selected.Code;
            type = selected.Description;
            abbreviation = selected.Abbreviation;
            return true;
        }

        /// <summary>The texts of a national classification code: the classification's name, the code's short
        /// text, its number, its number with the levels separated by dots, and its long text</summary>
        /// <returns>true if the code is found in the active national classification</returns>
        public static bool getClassificationToString(CRevDocument rDocument, int categoryOrPcId, string classificationGuid, out string name, out string shortText, out string shortNumber, out string longNumber, out string longText)
        {
            ClassificationRoot root;
            Classification item = findNationalClassification(rDocument, classificationGuid, out root);
            // root can be found while the guid is not, so name may be filled while the other texts
            // stay empty; the null-conditional chain turns a missing root or code into empty
            // strings.
            name = root?.RootClassification?.Description ?? string.Empty;
            shortText = item?.Abbreviation ?? string.Empty;
            shortNumber = item?.Code ?? string.Empty;
            longText = item?.Description ?? string.Empty;
            List<string> levels = new List<string>();
            // Walks from the code up to, but not including, the root item, inserting at the front
            // so the top level comes first; example: postfixes "1", "2", "3" from top to code give
            // "1.2.3", and a missing code gives "".
            for (Classification c = item; c != null && !c.IsRootItem; c = c.Parent)
                levels.Insert(0, c.CodePostFix);
            longNumber = string.Join(".", levels);
            // All out texts are assigned even when this returns false.
            return item != null;
        }

        /// <summary>Writes the national classification code's shared parameters chosen by propsId
        /// (ClassificationName, ClassificationListOrContainer) to the product types and/or their instances</summary>
        /// <returns>true if every parameter is written</returns>
        public static bool updateClassificationParameters(CRevDocument rDocument, List<FamilySymbol> products, int categoryOrPcId, string classificationGuid, bool updateTypeParams, AdditionalPropsId propsId, bool updateInstanceParams, CRevOperationResult result, bool useTransaction)
        {
            ClassificationRoot root;
            Classification item = findNationalClassification(rDocument, classificationGuid, out root);
            // This message is also reported when the classification exists but the guid is empty
            // or not in it.
            if (item == null)
            {
                result?.addResultMessage(CRevString.localStr(71220, "There is no active classification available. Define active classification for the dataset."), 71220, CRevResultMessage.ResultType.Error);
                return false;
            }
            Document doc = rDocument.document;
            List<Element> elements = new List<Element>();
            if (updateTypeParams)
                elements.AddRange(products);
            if (updateInstanceParams)
            {
                // Every FamilyInstance in the document is collected and kept only if its type is
                // one of the products; the HashSet makes each type check a set lookup.
                HashSet<ElementId> typeIds = new HashSet<ElementId>(products.Select(p => p.Id));
                elements.AddRange(new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).ToElements().Where(e => typeIds.Contains(e.GetTypeId())));
            }
            string itemName = item.Code + " " + item.Description;
            // root is non-null here because findNationalClassification finds a code only when a
            // root was read.
            string listName = root.RootClassification.Description ?? string.Empty;
            // Revit accepts parameter changes only inside an open transaction, so with
            // useTransaction false the caller must already have one running.
            Transaction trans = useTransaction ? new Transaction(doc, "Update classification parameters") : null;
            trans?.Start();
            // ok &= keeps the loop going after a failed write, so every element is still
            // attempted, while one failure makes the result false.
            bool ok = true;
            foreach (Element element in elements)
            {
                if ((propsId & AdditionalPropsId.ClassificationName) != 0)
                    ok &= CElementParameters.setValue(element, CSharedParamId.ClassificationName, itemName);
                if ((propsId & AdditionalPropsId.ClassificationListOrContainer) != 0)
                    ok &= CElementParameters.setValue(element, CSharedParamId.ClassificationListOrContainer, listName);
            }
            if (trans != null)
            {
                // With an own transaction, any failed write rolls back all writes, including those
                // that succeeded; without one, the successful writes stay in the caller's
                // transaction.
                if (ok)
                    trans.Commit();
                else
                    trans.RollBack();
                trans.Dispose();
            }
            return ok;
        }

        private static unsafe ClassificationRoot activeClassificationRoot(CRevDocument rDocument, int kind)
        {
            CMrvClassification* classification = rDocument.datasetProject()->classification(kind);
            // Callers treat a null result as "no active classification".
            return SerializeXmlBase.FromXmlString<ClassificationRoot>(classification->xml());
        }

        private static Classification findNationalClassification(CRevDocument rDocument, string classificationGuid, out ClassificationRoot root)
        {
            // An empty guid returns null without searching, though root is still handed back.
            root = activeClassificationRoot(rDocument, 0);
            if (root == null || string.IsNullOrEmpty(classificationGuid))
                return null;
            // String == is an exact, case-sensitive comparison, so the guid must match its stored
            // form character for character.
            return root.AllItems().FirstOrDefault(item => item.Guid == classificationGuid);
        }
    }
}
