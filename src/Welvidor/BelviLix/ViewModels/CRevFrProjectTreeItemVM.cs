/*
 * Tree row view model for project items, used directly by the project tree and as the base of the
 * source rows. Construction registers product rows for name format messages and wraps the child
 * nodes in a view sorted by Text1 and filtered through checkFilterMatch. That predicate calls the
 * virtual filter, which asks the owning tree whether the row is active and matches the current
 * product filter. createSubNodes builds a row for every child and keeps those the tree accepts for
 * its discipline. HandleMessage relabels the row from the product's name, user code and
 * manufacturer.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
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
    public partial class CRevFrProjectTreeItemVM : CRevProjectProductBaseTreeItemVM,  WPFAPI.Message.IObserver< WPFAPI.Message.GenericMessage< CRevFrProductNameFormat > >
    {
        /// <summary>
        /// The model item as a project product; it is null for categories and other non-product
        /// items, which then neither register for messages nor show tooltips.
        /// </summary>
        private CRevFRProjectProductItem m_modelItemFr;

        #region construction

        //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
        public CRevFrProjectTreeItemVM(
            CRevFrProjectTreeVM owner,
            CRevFrProjectTreeItemVM parent,
            String text1,
            CRevProjectItem item )
            : base( owner, parent, text1, item)
        {
            m_modelItemFr = item as CRevFRProjectProductItem;
            if( m_modelItemFr != null )
            {
                // Rows whose parent is still a draft are placeholders that completeDraft discards,
                // so they are not registered; top-level product rows with a null parent are.
                if( parent == null || false == parent.isDraft )
                {
                    WPFAPI.Message.Messenger.Default.Register<WPFAPI.Message.GenericMessage<CRevFrProductNameFormat>>(this);
                }
            }

            // Nodes is read after the base constructor has run; without child nodes no view is set
            // here.
            if( Nodes!=null && Nodes.Count > 0 )
            {
                var view = new System.Windows.Data.ListCollectionView( Nodes );
                view.SortDescriptions.Add( new System.ComponentModel.SortDescription("Text1", System.ComponentModel.ListSortDirection.Ascending) );
                view.Filter = CRevFrProjectTreeItemVM.checkFilterMatch; // Don't display family names only, remove empty categories
                SetPropertyValue( "NodesView", view );
            }
        }

        #endregion
        #region properties

        //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
        public override Int32 ContextMenuId
        {
            get { return  modelItem != null && modelItem.isProduct ? 3 : -1; }
        } 

        //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
        public override Boolean HasTooltip
        {
            get { return (m_modelItemFr != null && m_modelItemFr.previewImage()!=null); }
        }

        //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
        public CRevFRProjectProductItem modelItemFr
        {
            get { return m_modelItemFr; }
        }

        #endregion
        #region methods

        //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
        public virtual void HandleMessage( WPFAPI.Message.GenericMessage< CRevFrProductNameFormat> msg	)
        {
            // Registration in the constructor requires m_modelItemFr, so registered rows have it
            // set when a message arrives.
            if (msg == null ||  msg.Content == null )
                return;

            var textPair = msg.Content.textsByFormat(
                                m_modelItemFr.name,
                                m_modelItemFr.userCode,
                                m_modelItemFr.manufacturer );

            // An empty first text falls back to the product name, and the second text is applied
            // only when it differs from that name; otherwise both texts come straight from the
            // format.
            if( String.IsNullOrEmpty( textPair.Item1 ) )
            {
                Text1 = m_modelItemFr.name;
                if ( false == String.Equals( Text1, textPair.Item2) )
                {
                   Text2 = textPair.Item2;
                }
            }
            else
            {
                Text1 = textPair.Item1;
                Text2 = textPair.Item2;
            }
        }

        //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
        protected override List<WPFAPI.ViewModels.TreeItemVM> createSubNodes()
        {
            // The local named Parent is the owning tree, not the parent row.
            CRevFrProjectTreeVM Parent = (CRevFrProjectTreeVM)OwnerTree;
            if( modelItem != null && modelItem.children != null && modelItem.children.Count > 0 )
            {
                List<WPFAPI.ViewModels.TreeItemVM> subItems = new List<WPFAPI.ViewModels.TreeItemVM>();

                foreach(CRevProjectItem child in modelItem.children)
                {
                    // Each child is wrapped before filtering, because checkItemDisciplineMatch
                    // takes a row rather than a model item.
                    var modelItem = new CRevFrProjectTreeItemVM( (CRevFrProjectTreeVM) OwnerTree, this, child.name, child );

                    // Some of the children might not be products but categories
                    if( Parent.checkItemDisciplineMatch( modelItem ) )
                    {
                        subItems.Add( modelItem );
                    }
                }

                // An item with children yields an empty list when the discipline check rejects all
                // of them; only items without a model or without children yield null.
                return subItems;
            }

            return null;
        }

        //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
        public static Boolean checkFilterMatch( Object item )
        {
            // Predicate for the ListCollectionView filter: null and any object that is not a row
            // of this type are hidden; otherwise the row's virtual filter decides, so derived rows
            // apply their own rule.
            CRevFrProjectTreeItemVM treeItem = item as CRevFrProjectTreeItemVM;
            return treeItem != null && treeItem.filter();
        }

        //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
        protected virtual Boolean filter()
        {
            // modelItem is read without a null check, so rows that reach the view filter must have
            // a model.
            if (false == modelItem.isActive)
            {
                return false;  // If item is inactive or associated document is inactive
            }

            CRevFrProjectTreeVM Parent = (CRevFrProjectTreeVM)OwnerTree;
            // Active rows pass when the tree has no product filter, or when one of its filter
            // products matches by type, classification, category, family or assembly.
            return Parent.checkItemProductMatch( this );
        }

        #endregion
    }
}
