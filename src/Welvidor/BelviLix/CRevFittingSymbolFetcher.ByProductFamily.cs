using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
    public partial class CRevFittingSymbolFetcher
    {
        /// <summary>
        /// A symbol of a family of any (user given) name whose product data names the fitting id as
        /// its product family and whose engine part class is the fitting's; null when none.
        /// </summary>
        private unsafe FamilySymbol fetchUserDefinedNameFamilySymbol(FamilyTreeManager fTree, global::CQbase* pFittingQBase, CRevFittingId fittingId)
        {
            List<FamilySymbol> symbols = CRevElementIter.familySymbolsByFamilyId(treeSymbols(fTree, fittingId), fittingId.id, fittingId.partClassId);
            return symbols.FirstOrDefault();
        }

        /// <summary>
        /// The first symbol whose family has the fitting's Revit part type and the fitting id as
        /// product family; null when none.
        /// </summary>
        private unsafe FamilySymbol fetchDefaultFamilySymbol(FamilyTreeManager fTree, global::CQbase* pFittingQBase, CRevFittingId fittingId)
        {
            return CRevElementIter.firstFamilySymbolByFamilyId(treeSymbols(fTree, fittingId), fittingId.partType, fittingId.id);
        }

        private static List<FamilySymbol> treeSymbols(FamilyTreeManager fTree, CRevFittingId fittingId)
        {
            return fTree.ElementTypes(fittingId.document, fittingId.category).OfType<FamilySymbol>().ToList();
        }
    }
}
