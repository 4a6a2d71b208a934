/*
 * Tree row view model for project source items that loads its children lazily and shows only rows
 * similar to the tree's reference item. It keeps the project row's sorted and filtered view, but
 * its filter override makes each row visible only when the owning tree finds it similar,
 * non-exactly, to its filter item. createSubNodes returns one placeholder row and marks the row as
 * a draft. OnExpandChanged calls completeDraft, which replaces the placeholder with one source row
 * per child.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using Welvidor;
using RevitAPI = Welvidor.RevitAPI;
using Welvidor.WPFAPI.ViewModels;
using CRevProjectItem = Welvidor.BelviLix.CRevProjectItem;
using CRevFRProjectProductItem = Welvidor.BelviLix.CRevFRProjectProductItem;
using CRevDatasetProductItem = Welvidor.BelviLix.CRevDatasetProductItem;
using CRevProjectProductBaseTreeItemVM = Welvidor.BelviLix.ViewModels.CRevProjectProductBaseTreeItemVM;
using CRevProjectProductBaseTreeVM = Welvidor.BelviLix.ViewModels.CRevProjectProductBaseTreeVM;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevFrProjectSourceTreeItemVM : CRevFrProjectTreeItemVM
    {      
        #region construction

        //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
        public CRevFrProjectSourceTreeItemVM(
            CRevFrProjectTreeVM owner,
            CRevFrProjectTreeItemVM parent,
            String text1,
            CRevProjectItem item )
            : base( owner, parent, text1, item)
        {
            // Same condition and setup as the base constructor's view; checkFilterMatch calls the
            // virtual filter, so child rows of this type are kept or hidden by the similarity rule
            // below.
            if( Nodes != null && Nodes.Count > 0 )
            {
                var view = new System.Windows.Data.ListCollectionView(Nodes);
                view.SortDescriptions.Add( new System.ComponentModel.SortDescription("Text1", System.ComponentModel.ListSortDirection.Ascending) );

                view.Filter = CRevFrProjectTreeItemVM.checkFilterMatch; // Don't display family names only, remove empty categories
                SetPropertyValue( "NodesView", view );
            }
        }

        #endregion
        #region methods

        //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
        protected override void OnExpandChanged()
        {
            completeDraft();
        }

        //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
        protected override void completeDraft()
        {
            if (isDraft)
            {
                if ( modelItem!=null )
                {
                    Nodes.Clear();
                    // Reset before the children are built, so their base constructor sees a
                    // non-draft parent and registers product rows for name format messages.
                    isDraft = false;
                    foreach( CRevProjectItem child in modelItem.children)
                    {
                        var treeItem = new CRevFrProjectSourceTreeItemVM( (CRevFrProjectTreeVM) OwnerTree, this, child.name, child);
                        Nodes.Add( treeItem );
                    }
                    NodesView.Refresh();
                }
            }
        }

        //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
        protected override List<WPFAPI.ViewModels.TreeItemVM> createSubNodes()
        {
            if( modelItem != null )
            {
                if( modelItem.children != null  && modelItem.children.Count > 0 )
                {
                    // Enumerate 1 children
                    List<WPFAPI.ViewModels.TreeItemVM> filteredChilds = new List<WPFAPI.ViewModels.TreeItemVM>();
                    // The draft state tells completeDraft to replace the single placeholder on the
                    // first expansion.
                    isDraft = true;
                    using( var children = modelItem.children.GetEnumerator() )
                    {
                        // The placeholder, built from the first child and titled "Dummy", is the
                        // only entry in the returned list.
                        if( children.MoveNext() )
                        {
                            CRevProjectItem child = children.Current;
                            CRevFrProjectSourceTreeItemVM treeItem = new CRevFrProjectSourceTreeItemVM( (CRevFrProjectTreeVM) OwnerTree, this, "Dummy", child);
                            filteredChilds.Add(treeItem);
                        }
                    }
                    return filteredChilds;
                }
            }
            return null;
        }

        //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
        protected override Boolean filter()
        {
            // Neither the active state nor the product filter is consulted: a source row is
            // visible only when the tree's reference item is similar to it, and it is hidden while
            // the tree has no reference item.
            CRevFrProjectTreeVM Parent = (CRevFrProjectTreeVM)OwnerTree;
            return Parent.checkItemSimilarityMatch( (CRevFrProjectTreeItemVM) this, false );
        }

        #endregion
    }
}
