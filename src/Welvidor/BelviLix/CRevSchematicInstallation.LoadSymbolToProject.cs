using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
    public partial class CRevSchematicInstallation
    {
        /// <summary>
        /// Finds the schematic symbol family by name among the project's symbols, or loads it
        /// from the Design folder of the installation, and returns its first type. With
        /// useTransaction the load runs in a transaction of its own; otherwise the caller's
        /// transaction must be open. On failure errorMessage tells why.
        /// </summary>
        public unsafe bool loadSymbolToProject(UIDocument uiDoc, string symbolRfaName, ref FamilySymbol symbol, bool useTransaction, ref string errorMessage)
        {
            Document doc = uiDoc.Document;
            string familyName = System.IO.Path.GetFileNameWithoutExtension(symbolRfaName);

            Family family = ElementIter.Family(doc, m_symbolCategory, familyName);
            if (family == null)
            {
                string filePath = System.IO.Path.Combine(new string(Module1.bbga()), "Design", familyName + ".rfa");
                using (Transaction trans = new Transaction(doc, "Load symbol"))
                {
                    if (useTransaction)
                        trans.Start();
                    family = CRevFamilyLoader.loadFamily(doc, filePath);
                    if (useTransaction)
                    {
                        if (family != null)
                            trans.Commit();
                        else
                            trans.RollBack();
                    }
                }
            }

            if (family == null)
            {
                errorMessage = "Symbol family " + familyName + " not found";
                return false;
            }

            foreach (ElementId id in family.GetFamilySymbolIds())
            {
                symbol = doc.GetElement(id) as FamilySymbol;
                if (symbol != null)
                    return true;
            }
            errorMessage = "Symbol family " + familyName + " has no types";
            return false;
        }
    }
}
