using System.IO;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public partial class CRevFamilyLoader
    {
        /// <summary>
        /// Loads the product family combined with its 2D symbol: the symbol family file is loaded
        /// into the product family, placed there (four air arrows for an air terminal, else one
        /// instance with its parameters linked), or, for a symbol the engine models
        /// (mcsSymbol), added by the engine's family builder; the combined family is then loaded
        /// into the project. False when the family file is missing or the load fails.
        /// </summary>
        private unsafe bool loadCombinationFamily()
        {
            if (!familyExists(m_revFamilySymbol.rfaFileName))
                return false;
            CRevFamilyDocument familyDocument = new CRevFamilyDocument(m_document, m_revFamilySymbol.rfaFileName);
            if (!familyDocument.open())
                return false;
            familyDocument.changeWorkPlaneParameter();

            string symbolFile = m_revFamilySymbol.twoDSymbolFileName;
            if (!string.IsNullOrEmpty(symbolFile) && File.Exists(symbolFile))
            {
                Family symbolFamily = null;
                using (Transaction transaction = new Transaction(familyDocument.document, CRevString.localStr(22452, "LoadFamily")))
                {
                    transaction.Start();
                    familyDocument.document.LoadFamily(symbolFile, new FamilyLoadOptions(), out symbolFamily);
                    transaction.Commit();
                }
                familyDocument.twoDSymbol = symbolFamily?.LookupSymbol();
                if (familyDocument.twoDSymbol != null)
                {
                    if (m_revFamilySymbol.category == BuiltInCategory.OST_DuctTerminal)
                    {
                        familyDocument.createAirArrows();
                    }
                    else
                    {
                        familyDocument.associateParameters();
                        familyDocument.createTwoDInstance();
                    }
                }
            }
            else if (m_revFamilySymbol.mcsSymbol != null)
            {
                familyDocument.add2DSymbol(new CFamilyBuilder());
            }

            return loadFamilyDocumentToProject(familyDocument) != null;
        }
    }
}
