/*
 * Static helpers for sheet handling. copySheetElements copies chosen elements from a template
 * sheet onto a new sheet and clears a circuit-link parameter on copied generic annotations.
 * setSwitchboardSchematicsParameters copies page data from the template sheet to a new sheet,
 * stamps the panel code and numbers the sheets that share it. numberOfSamePanelCode counts the
 * sheets whose panel code matches a given one.
 */
using Autodesk.Revit.DB;
using Welvidor;
using Welvidor.BelviLix;
using Welvidor.RevitAPI.Document;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    internal class CRevSheetUtils
    {
        public static bool copySheetElements(Document doc, ViewSheet templateSheet, ViewSheet newSheet, List<Element> copiedElements)
        {
            // With a null or empty list nothing is created or copied and the result is false.
            if (copiedElements == null || copiedElements.Count == 0) return false;
            //-------------
            IList<ElementId> copied = new List<ElementId>();
            //New detail line to the sheet to copy later the viewports.
            Line geomLine = Line.CreateBound(XYZ.Zero, XYZ.BasisX);
            DetailCurve newDetailCurve = doc.Create.NewDetailCurve(newSheet, geomLine);
            // The temporary detail curve is deleted at once, so the sheet keeps no extra line.
            doc.Delete(newDetailCurve.Id);
            //----------
            foreach (Element e in copiedElements)
            {
                copied.Add(e.Id);
            }
            // No additional transform is passed, so copies take the positions the view-to-view
            // copy gives them.
            var copiedElements1 = ElementTransformUtils.CopyElements(templateSheet, copied, newSheet, null, new CopyPasteOptions());
            foreach (ElementId id in copiedElements1)
            {
                Element newElem = doc.GetElement(id);
                //Legend view viewport electric legend link.
                if (newElem.Category.Id.GetCategoryValue() == BuiltInCategory.OST_GenericAnnotation)
                {
                    CElementParameters param = new CElementParameters(newElem);
                    // Each copied generic annotation has this link parameter reset.
                    param.resetValue("MC_Model_circuit_link");
                }
            }
            return true;
        }

        /// <summary>
        /// Updates panel related copied sheet info
        /// </summary>
        public static bool setSwitchboardSchematicsParameters(Document doc, string panelCode, ViewSheet templateSheet, ViewSheet sheet, List<ElementId> samePanelCode)
        {
            // A null or empty panel code changes nothing and returns false.
            if (String.IsNullOrEmpty(panelCode)) return false;
            CElementParameters param = new CElementParameters(doc.GetElement(templateSheet.Id));
            int page = 0;
            // Page and last-update values come from the template sheet and stay 0 when the
            // parameters cannot be read.
            param.tryGetValue<int>(CSharedParamId.IL_SCHEMATICS_PAGE, ref page);
            double lastUpdate = 0;
            param.tryGetValue<double>(CSharedParamId.IL_SCHEMATICS_PAGE_LAST_UPDATED, ref lastUpdate);
            //----
            param = new CElementParameters(doc.GetElement(sheet.Id));
            param.setValue<string>(CSharedParamId.IL_PANEL_CODE_NAME, panelCode);
            param.setValue<int>(CSharedParamId.IL_SCHEMATICS_PAGE, page);
            param.setValue<double>(CSharedParamId.IL_SCHEMATICS_PAGE_LAST_UPDATED, lastUpdate);
            // The maximum page count is the length of the list.
            int nmbOfSamePanelCode = samePanelCode.Count;
            param.setValue<string>(CSharedParamId.IL_SCHEMATICS_PAGE_MAX_COUNT, nmbOfSamePanelCode.ToString());
            // The new sheet's index starts as the count, making it the last page; for three ids it
            // is "3".
            int index = nmbOfSamePanelCode;
            param.setValue<string>(CSharedParamId.IL_SCHEMATICS_PAGE_IDX, index.ToString());
            foreach (ElementId id in samePanelCode)
            {
                CRevElement revElem = new CRevElement(doc, id);
                if (!revElem.PermissionToEdit) continue;
                // Each editable sheet in the list gets its 1-based position, so in [a, b, c] sheet
                // b gets "2". Sheets without edit permission keep their old index. If the new
                // sheet is in the list, this overwrites the value set above.
                int tmp = samePanelCode.IndexOf(id) + 1;//Otherwise always(!) resets to the last
                revElem.Parameters.setValue<string>(CSharedParamId.IL_SCHEMATICS_PAGE_IDX, tmp.ToString());
            }
            return true;
        }

        public static int numberOfSamePanelCode(Document doc, string panelCode)
        {
            // All sheet instances in the document are scanned, and a null or empty result gives 0.
            List<Element> e = Welvidor.RevitAPI.Element.ElementIter.ElementInstances(doc, BuiltInCategory.OST_Sheets);
            int nmbOfOthers = 0;
            if (e != null && e.Count > 0)
            {
                CElementParameters param = null;
                string tempPanelCodeName = "";
                foreach (Element elem in e)
                {
                    param = new CElementParameters(elem);
                    tempPanelCodeName = "";
                    param.tryGetValue<string>(CSharedParamId.IL_PANEL_CODE_NAME, ref tempPanelCodeName);
                    // The match uses string.Equals, so it is exact and case-sensitive.
                    if (tempPanelCodeName.Equals(panelCode)) nmbOfOthers++;
                }
            }
            return nmbOfOthers;
        }

        public class Test
        {
        }
    };
}
