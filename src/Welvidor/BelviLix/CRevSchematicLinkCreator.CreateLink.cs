using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    internal partial class CRevSchematicLinkCreator
    {
        /// <summary>
        /// Links the model element and the schematic symbol both ways in one transaction: each
        /// gets the link data of the other, and the symbol gets the part class. False when no
        /// link may be made (see linkCreationAllowed).
        /// </summary>
        public bool createLink()
        {
            if (!linkCreationAllowed)
                return false;

            using (Transaction trans = new Transaction(schematicElement.Document, CRevString.localStr(ELanguageMapping.eRendDlgTitle, "Schematic link created")))
            {
                trans.Start();
                CRevSchematicUtils.createLink(schematicElement, CRevSchematicUtils.linkIdFromElement(modelElement), partTypeId);
                CRevSchematicUtils.createLink(modelElement, CRevSchematicUtils.linkIdFromElement(schematicElement), 0);
                trans.Commit();
            }
            return true;
        }
    }
}
