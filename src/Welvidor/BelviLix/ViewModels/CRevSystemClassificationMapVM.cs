/*
 * Sets up the system-classification mapping dialog: the constructor gives it a localized header,
 * stores a fixed two-level selection tree under selectionTree and expands every branch.
 * createCategoryTree builds four top-level groups, Ventilation, Piping, Electrical and
 * Communication/Data, each a TreeItemVM with a numeric id, and adds child entries only under the
 * first two.
 */
using System;
using System.Collections.Generic;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Utils;
using Welvidor.BelviLix;
using Welvidor.BelviLix.ViewModels;


namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// 
    /// System classification mapper.
    /// 
    /// 
    /// </summary>
    public class CRevSystemClassificationMapVM : CRevClassificationMapVM
    {
       public CRevSystemClassificationMapVM()
        {
            Header = CRevString.localStr(74382, "System classification");
            SetPropertyValue("selectionTree", createCategoryTree());
            // selectionTree is read back straight after it is stored, so ExpandAllCmd runs on the
            // tree just built.
            selectionTree.ExpandAllCmd.Execute(null);
            GC.KeepAlive(this);
        }

        TreeVM createCategoryTree()
        {
            TreeItemVM leaf = null;
            // Create tree for selecting system classifications
            TreeVM tree = new TreeVM();

            List <TreeItemVM> items = new List<TreeItemVM>();

            // Ventilation system classifications
            leaf = null;
            // The group ids 10001, 10002, 10008 and 10016 lie apart from the child ids, which here
            // run from 1 to 26.
            leaf = new TreeItemVM(tree, null, CRevString.localStr(46424, "Ventilation"), 10001);
            items.Add(leaf);
            // Children go into leaf.Nodes with leaf as their parent, in the order written and not
            // by id, so Fire Protection Dry (24) comes before Wet (23).
            leaf.Nodes.Add(new TreeItemVM(tree, leaf, CRevString.localStr(63528, "Supply Air"), 1));
            leaf.Nodes.Add(new TreeItemVM(tree, leaf, CRevString.localStr(74397, "Return Air"), 2));
            leaf.Nodes.Add(new TreeItemVM(tree, leaf, CRevString.localStr(63534, "Exhaust Air"), 3));

            // Piping system classifications
            leaf = new TreeItemVM(tree, null, CRevString.localStr(46404, "Piping"), 10002);
            items.Add(leaf);
            leaf.Nodes.Add(new TreeItemVM(tree, leaf, CRevString.localStr(74388, "Supply Hydronic"), 7));
            leaf.Nodes.Add(new TreeItemVM(tree, leaf, CRevString.localStr(74389, "Return Hydronic"), 8));
            leaf.Nodes.Add(new TreeItemVM(tree, leaf, CRevString.localStr(30422, "Sanitary"), 16));
            leaf.Nodes.Add(new TreeItemVM(tree, leaf, CRevString.localStr(63550, "Domestic Hot Water"), 19));
            leaf.Nodes.Add(new TreeItemVM(tree, leaf, CRevString.localStr(63548, "Domestic Cold Water"), 20));
            leaf.Nodes.Add(new TreeItemVM(tree, leaf, CRevString.localStr(74390, "Fire Protection Dry"), 24));
            leaf.Nodes.Add(new TreeItemVM(tree, leaf, CRevString.localStr(30428, "Fire Protection Wet"), 23));
            leaf.Nodes.Add(new TreeItemVM(tree, leaf, CRevString.localStr(74391, "Fire Protection Other"), 26));
            leaf.Nodes.Add(new TreeItemVM(tree, leaf, CRevString.localStr(74376, "Fire Protection Pre-Action"), 25));
            leaf.Nodes.Add(new TreeItemVM(tree, leaf, CRevString.localStr(74375, "Other Pipe"), 22));
            leaf.Nodes.Add(new TreeItemVM(tree, leaf, CRevString.localStr(74392, "Vent"), 17));

            // Electrical system classifications
            leaf = new TreeItemVM(tree, null, CRevString.localStr(71270, "Electrical"), 10008);
            // Electrical and Communication/Data get no children here, so they have no entries
            // beneath them.
            items.Add(leaf);

            // Communication/data system classifications
            leaf = new TreeItemVM(tree, null, CRevString.localStr(71271, "Communication/Data"), 10016);
            items.Add(leaf);

            // Only the four groups go into Items; their children reach the tree through each
            // group's Nodes.
            tree.Items = items;
            GC.KeepAlive(this);
            return tree;
        }
    }
}
