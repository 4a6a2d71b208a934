using System.Collections.Generic;
using System.Linq;

namespace QProductBrowse.Common
{
    /// <summary>
    /// Queries on the content index, within the settings' part classes and market area: the tree's
    /// nodes, the products under a node, search results, owners and siblings; and saving the
    /// accepted product to the selection buffer. Each worker thread has its own searcher.
    /// </summary>
    internal class CProductSearch
    {
        private static CProductSearchManager manager
        {
            get { return CProductSearchManager.instance; }
        }

        /// <summary>The database, class and group nodes of the part classes, each after its owner.</summary>
        public CProductSearchItem[] getTreeNodes()
        {
            var nodes = manager.items.Where(i => i.isTreeNode() && (i.isDatabase() || inPartClasses(i))).ToList();
            var result = new List<CProductSearchItem>();
            foreach (var root in nodes.Where(n => !nodes.Any(o => o.id == n.parentId)))
            {
                addWithSubNodes(root, nodes, result);
            }
            return result.ToArray();
        }

        /// <summary>The families, sub-families and sizes under a node, in the market area.</summary>
        public CProductSearchItem[] getListItems(CProductSearchItem node)
        {
            var all = manager.items;
            var result = new List<CProductSearchItem>();
            var owners = new HashSet<string> { node.id };
            bool added = true;
            while (added)
            {
                added = false;
                foreach (var item in all)
                {
                    if (owners.Contains(item.parentId) && !owners.Contains(item.id))
                    {
                        owners.Add(item.id);
                        added = true;
                        if (!item.isTreeNode() && inMarketArea(item))
                        {
                            result.Add(item);
                        }
                    }
                }
            }
            return result.ToArray();
        }

        /// <summary>Families and sizes of the part classes and market area that the filter matches.</summary>
        public CProductSearchItem[] search(CProductSearchFilter filter)
        {
            return manager.items.Where(i => (i.isProductFamily() || i.isProductSize()) && inPartClasses(i) && inMarketArea(i) && filter.matches(i)).ToArray();
        }

        /// <summary>The family that a size (or sub-family) belongs to; none found leaves family as it is.</summary>
        public void buildFamilyNodeOf(ref CProductSearchItem size, ref CProductSearchItem family)
        {
            var owner = manager.find(size.parentId);
            while (owner != null && !owner.isProductFamily())
            {
                owner = manager.find(owner.parentId);
            }
            if (owner != null)
            {
                family = owner;
            }
            else
            {
                m_lastError = "No product family found for " + size.id;
            }
        }

        public bool saveFamilyToSelectionBuffer(ref CProductSearchItem item)
        {
            return saveToSelectionBuffer(item, item.isProductFamily() || item.isProductSubFamily());
        }

        public bool saveSizeToSelectionBuffer(ref CProductSearchItem item)
        {
            return saveToSelectionBuffer(item, item.isProductSize());
        }

        public void getLastError(ref string reason)
        {
            reason = m_lastError;
        }

        /// <summary>Finds the node in the index again, its owner and the owner's sub-nodes.</summary>
        public bool getOwnerAndSiblingNodesOf(ref CProductSearchItem node, ref CProductSearchItem owner, ref CProductSearchItem[] siblings)
        {
            var found = manager.find(node.id);
            var foundOwner = found != null ? manager.find(found.parentId) : null;
            if (foundOwner == null)
            {
                m_lastError = "No owner found for " + node.id;
                return false;
            }
            node = found;
            owner = foundOwner;
            siblings = manager.items.Where(i => i.parentId == foundOwner.id).ToArray();
            return true;
        }

        private bool saveToSelectionBuffer(CProductSearchItem item, bool rightKind)
        {
            if (!rightKind)
            {
                m_lastError = item.id + " is a " + item.type + ", not the product kind selected";
                return false;
            }
            manager.selectionBuffer = item;
            return true;
        }

        private static bool inPartClasses(CProductSearchItem item)
        {
            return manager.settings.partClassIds.Contains(item.partClass);
        }

        private static bool inMarketArea(CProductSearchItem item)
        {
            string area = manager.settings.marketArea;
            return string.IsNullOrEmpty(area) || item.markets == null || item.markets.Length == 0 || item.markets.Contains(area);
        }

        private static void addWithSubNodes(CProductSearchItem node, List<CProductSearchItem> nodes, List<CProductSearchItem> result)
        {
            result.Add(node);
            foreach (var sub in nodes.Where(n => n.parentId == node.id))
            {
                addWithSubNodes(sub, nodes, result);
            }
        }

        private string m_lastError = "";
    }
}
