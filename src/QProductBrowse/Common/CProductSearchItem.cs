using CQpd;

namespace QProductBrowse.Common
{
    /// <summary>
    /// A node of the product data: the database, a product class, group, family, sub-family or
    /// size. Read from the product files (JSON arrays of these fields); each node names its owner.
    /// </summary>
    public class CProductSearchItem
    {
        public string id = "";
        public string parentId = "";
        public string name = "";
        /// <summary>database, class, group, family, subfamily or size</summary>
        public string type = "";
        public int partClass;
        /// <summary>Market area codes the product is sold in; none means every area.</summary>
        public string[] markets = new string[0];
        /// <summary>The product's preview image, relative to its source folder.</summary>
        public string image = "";

        /// <summary>Number of tree nodes (database, classes, groups) under this one; set by the content index.</summary>
        internal int subNodes;

        public partClassId pcId() { return (partClassId)partClass; }

        public bool isDatabase() { return type == "database"; }
        public bool isProductClass() { return type == "class"; }
        public bool isProductGroup() { return type == "group"; }
        public bool isProductFamily() { return type == "family"; }
        public bool isProductSubFamily() { return type == "subfamily"; }
        public bool isProductSize() { return type == "size"; }

        internal bool isTreeNode() { return isDatabase() || isProductClass() || isProductGroup(); }
    }
}
