using System.Collections.Generic;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The 3D section box around the selected elements, started as the BCF manager starts it:
    /// the settings dialog and the box in one transaction group, rolled back when the dialog is
    /// cancelled.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class CExt3DSectionBox : CExtBaseCommand
    {
        private protected override bool performCommandTasks()
        {
            Document document = m_uiDocument.Document;
            List<Element> elements = new List<Element>();
            foreach (ElementId id in m_uiDocument.Selection.GetElementIds())
            {
                elements.Add(document.GetElement(id));
            }
            if (elements.Count == 0)
            {
                return false;
            }

            using (TransactionGroup trGroup = new TransactionGroup(document, CRevString.localStr(56902, "3D section box")))
            {
                trGroup.Start();
                CRev3DSectionBox sectionBox = new CRev3DSectionBox(document);
                CRev3DSectionBoxDialogData dialogData = sectionBox.requestSettings();
                if (dialogData == null)
                {
                    trGroup.RollBack();
                    return false;
                }

                bool ret = sectionBox.createSectionBox(elements, dialogData);
                trGroup.Assimilate();
                return ret;
            }
        }
    }
}
