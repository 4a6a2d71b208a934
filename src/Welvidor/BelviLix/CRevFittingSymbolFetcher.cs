using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using CQpd;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Element.Providers;

namespace Welvidor.BelviLix
{
    public partial class CRevFittingSymbolFetcher
    {
        private Dictionary<string, FamilyTreeManager> m_familyTreeManagerDict;
        private Dictionary<string, FamilySymbol> m_foundSymbols;

        public CRevFittingSymbolFetcher()
        {
            m_familyTreeManagerDict = new Dictionary<string, FamilyTreeManager>();
            m_foundSymbols = new Dictionary<string, FamilySymbol>();
        }

        /// <summary>
        /// Returns a cached symbol when the key was resolved before; otherwise user-named families
        /// are tried before default ones, and null is returned if neither matches.
        /// </summary>
        public unsafe FamilySymbol findFittingFamilySymbol(global::CQbase* pFittingQBase, CRevFittingId fittingId)
        {
            FamilySymbol symbol;
            FamilyTreeManager fTree;

            FamilySymbol foundSymbol = null;
            fTree = null;
            symbol = null;

            // Check if we already have one in list --> we can just use it
            if (m_foundSymbols.TryGetValue(fittingId.key, out foundSymbol) && foundSymbol != null)
            {
                GC.KeepAlive(this);
                return foundSymbol;
                    
            }

			// Tree
			fTree = familyTreeManager(fittingId.document, fittingId.category);

            // First, try the families with a user defined name (symbol != null means found)
            symbol = fetchUserDefinedNameFamilySymbol(fTree, pFittingQBase, fittingId);
            if (symbol != null)
            {
				// Add is only reached after the cache check failed, so the key is not yet present
				// and Add does not throw.
				m_foundSymbols.Add(fittingId.key, symbol);

                GC.KeepAlive(this);
				return symbol;

			}

            // No user defined name family symbols found --> use the ones pointed by default

            symbol = fetchDefaultFamilySymbol(fTree, pFittingQBase, fittingId);
			if (symbol != null)
			{
				m_foundSymbols.Add(fittingId.key, symbol);

				GC.KeepAlive(this);
				return symbol;

			}

            // Failed lookups are not cached; each later call for the same key searches the trees
            // again.
            return null;
        }

        /// <summary>
        /// On the first call of this function for given category it creates all needed family trees to memory.
        /// Consequent calls will reuse the already created trees.
        /// </summary>
        private FamilyTreeManager familyTreeManager(Document doc, BuiltInCategory category)
        {
            FamilyTreeManager fTree;
            string hashKey = null;
            fTree = null;
            DocumentElementsProvider provider = null;
            ElementCategoryFilter categoryFilter = null;

            // One tree per document and category pair, e.g. document hash 42 and a pipe fitting
            // category give key "42-" followed by the category name.
            hashKey = doc.GetHashCode() + "-" + category.ToString();
            fTree = null;

            if (!m_familyTreeManagerDict.TryGetValue(hashKey, out fTree))
            {
                provider = new DocumentElementsProvider(doc);
                categoryFilter = new ElementCategoryFilter(category);
                // The tree is built only from family symbols in this category, which limits what
                // both fetch steps can find.
                provider.OfClass(typeof(FamilySymbol)).WherePasses(categoryFilter);
                fTree = new FamilyTreeManager(provider, FamilyTreeManagerInitMode.NORMAL);
                m_familyTreeManagerDict.Add(hashKey, fTree);
            }

            GC.KeepAlive(this);
            return fTree;
        }
    }
}
