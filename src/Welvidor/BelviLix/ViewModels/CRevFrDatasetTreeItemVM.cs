/*
 * Tree row view model for dataset product items that loads its children lazily and relabels itself
 * when a product name format message arrives. When the model item has children, createSubNodes
 * marks the row as a draft and adds one placeholder row built from the first child, so the row can
 * be expanded. Expanding calls completeDraft, which swaps the placeholder for one row per child
 * and refreshes NodesView. HandleMessage builds the texts from the dataset item's name, user code
 * and manufacturer, and ignores messages while the parent row is still a draft.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Windows;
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
    public class CRevFrDatasetTreeItemVM : CRevProjectProductBaseTreeItemVM, WPFAPI.Message.IObserver<WPFAPI.Message.GenericMessage< CRevFrProductNameFormat > >
    {
        /// <summary>
        /// The model item as a dataset product; it is null when the item passed to the constructor
        /// is of another type.
        /// </summary>
        private Welvidor.BelviLix.CRevDatasetProductItem m_modelItemFr;

        #region construction

        //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
        public CRevFrDatasetTreeItemVM(
            CRevFrProjectTreeVM owner,
            CRevFrDatasetTreeItemVM parent,
            String text1,
            CRevProjectItem item )
            : base( owner, parent, text1, item)
        {
            m_modelItemFr = item as CRevDatasetProductItem;
        }

        #endregion
        #region properties

        //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
        public override Int32 ContextMenuId
        {
            // Product rows report context menu 3, the same id the tree itself returns; rows
            // without a model, or whose model is not a product, report -1.
            get { return  modelItem != null && modelItem.isProduct  ? 3 : -1; }
        } 

        //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
        public override Boolean HasTooltip
        {
            get { return previewImg != null; }
        }

        //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
        public CRevDatasetProductItem modelItemFr
        {
            get { return m_modelItemFr; }
        }

        #endregion
        #region methods

        //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
        public virtual void HandleMessage( WPFAPI.Message.GenericMessage< CRevFrProductNameFormat> msg	)
        {
            Tuple<string, string> text = null;

            if (msg == null || msg.Content == null )
                return;

            // Rows under a draft parent are placeholders titled "Dummy" that completeDraft
            // discards on expansion, so they keep their text.
            CRevProjectProductBaseTreeItemVM parent = (CRevProjectProductBaseTreeItemVM) Parent;
            if( parent!=null && parent.isDraft )
                return;

            text = msg.Content.textsByFormat(
                                m_modelItemFr.name,
                                m_modelItemFr.userCode,
                                m_modelItemFr.manufacturer );

            // Example: for name "Pump", an empty first text and a second text "P-100" give Text1
            // "Pump" and Text2 "P-100"; if the second text were "Pump" too, Text2 keeps its
            // previous value so the name is not shown twice.
            if( String.IsNullOrEmpty( text.Item1 ) )
            {
                Text1 = m_modelItemFr.name;
                if ( false == String.Equals( Text1, text.Item2) )
                {
                   Text2 = text.Item2;
                }
            }
            else
            {
                Text1 = text.Item1;
                Text2 = text.Item2;
            }
        }

        //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
        protected override void OnExpandChanged()
        {
            completeDraft();
        }

        //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
        protected override void completeDraft()
        {
            // In this class isDraft becomes true only in createSubNodes, after children was found
            // non-empty, so the loop below reads children without a null check; clearing Nodes
            // first removes the placeholder.
            if (isDraft)
            {
                if ( modelItem!=null )
                {
                    Nodes.Clear();
                    // Reset before the real rows are created, so each new child sees a non-draft
                    // parent and handles name format messages.
                    isDraft = false;
                    foreach( CRevProjectItem child in modelItem.children)
                    {
                        var treeItem = new CRevFrDatasetTreeItemVM( (CRevFrProjectTreeVM) OwnerTree, this, child.name, child);
                        Nodes.Add( treeItem );
                    }
                    // Refresh re-applies the view's sort and filter to the rebuilt node list.
                    NodesView.Refresh();
                }
            }
        }

        //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
        protected override List<WPFAPI.ViewModels.TreeItemVM> createSubNodes()
        {
            if (modelItem != null)
            {
                if( modelItem.children != null  && modelItem.children.Count > 0)
                {
                    // Enumerate 1 children
                    List<WPFAPI.ViewModels.TreeItemVM> filteredChilds = new List<WPFAPI.ViewModels.TreeItemVM>();
                    // Marks the row as a draft, so the first expansion replaces the placeholder
                    // with the full list of children.
                    isDraft = true;
                    using( var children = modelItem.children.GetEnumerator() )
                    {
                        // One child is enough to make the row expandable; the placeholder uses the
                        // text "Dummy" instead of the child's name.
                        if( children.MoveNext() )
                        {
                            CRevProjectItem child = children.Current;
                            CRevFrDatasetTreeItemVM treeItem = new CRevFrDatasetTreeItemVM((CRevFrProjectTreeVM)OwnerTree, this, "Dummy", child);
                            Nodes.Add(treeItem);
                        }
                    }
                    return filteredChilds;
                }
            }

            // Rows without a model, or whose model has no children, yield null instead of a list.
            return null;
        }

        #endregion
    }
}
