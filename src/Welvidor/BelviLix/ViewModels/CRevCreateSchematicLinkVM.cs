using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Communication;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;
using Welvidor.WPFAPI.Utils;
using Welvidor.BelviLix.Common.Element;


namespace Welvidor.BelviLix.ViewModels
{
    //==============================================================================
    // CrevCreateLinkVM - ViewModel class for ViewUserControl - representing
    //  a list of elements for which a link should be created. 
    //------------------------------------------------------------------------------
    internal partial class CRevCreateSchematicLinkVM : ModelessWindowVM
    //==============================================================================
    {

        //--------------------------------------------------------------------------
        public void pickElementTask( UIDocument uiDoc, CRevLinkedRowDataVM rowItem )
        //--------------------------------------------------------------------------
        {
            Element    selectedElem = null;

            // Nothing is done when the user picks no element; the row keeps its current state.
            selectedElem = pickElementFromProject( uiDoc, rowItem );

            if ( selectedElem == null )
            {
                return;
            }

            // Couldn't create a link? Set status, etc.
            if ( !createLink(rowItem))
            {
                // The follow-up view switch and selection are only triggered when the link could
                // not be created.
                autoViewAndElemSelectionOnDemand(rowItem);
            }
        }       // Method


        //--------------------------------------------------------------------------
        public Action<object>                   closeAction { get; set; }
        //--------------------------------------------------------------------------

        //--------------------------------------------------------------------------
        public RelayCommand                     partTypeSelectedCmd { get; set; }
        //--------------------------------------------------------------------------

        //--------------------------------------------------------------------------
        public RelayCommand                     showElementCmd { get; set; }
        //--------------------------------------------------------------------------

        //--------------------------------------------------------------------------
        public RelayCommand                     changeViewCmd { get; set; }
        //--------------------------------------------------------------------------

        //--------------------------------------------------------------------------
        public RelayCommand                     pickElementCmd { get; set; }
        //--------------------------------------------------------------------------

        //--------------------------------------------------------------------------
        public RelayCommand                     escPressedCmd { get; set; }
        //--------------------------------------------------------------------------

        //--------------------------------------------------------------------------
        public RelayCommand                     undoCmd { get; set; }
        //--------------------------------------------------------------------------

        //--------------------------------------------------------------------------
        public  virtual ListCollectionView      selectedItems
        //--------------------------------------------------------------------------
        {
            get => PropertyValue<ListCollectionView>();
            set => SetPropertyValue<ListCollectionView>( value );
        }       // Method

        //--------------------------------------------------------------------------
        public  virtual bool    createLinksImmediately
        //--------------------------------------------------------------------------
        {
            get => PropertyValue<bool>();
            set => SetPropertyValue<bool>( value );
        }       // Method

        //--------------------------------------------------------------------------
        [RestorableProperty]
        public  virtual bool    useLastUsedViews
        //--------------------------------------------------------------------------
        {
            get => PropertyValue<bool>();
            set => SetPropertyValue<bool>( value );
        }       // Method

        // All linked row data in window:
        // - list shown to UI (LCView is bound to this table)
        protected   List<CRevLinkedRowDataVM>   m_selectedItems;

        // - remember the ORIGINAL model and schema view displayed during window creation
        protected Autodesk.Revit.DB.View   m_savedSchemaView;
        /// <summary>
        /// Views shown when the window was created; showChangeViewButton relies on both being set.
        /// </summary>
        protected Autodesk.Revit.DB.View   m_savedModelView;
        /// <summary>
        /// Active view recorded after a successful pick; startNewLinkInit returns to it for the
        /// next link when useLastUsedViews is set.
        /// </summary>
        protected Autodesk.Revit.DB.View m_firstSelectedView;


        // Save-views for selection changes
        // - statics to retain change-view status between different window instances
        private static Autodesk.Revit.DB.View   sm_savedSchemaView;
        /// <summary>
        /// Static, so the saved views outlive a single window and are shared by every window
        /// instance.
        /// </summary>
        private static Autodesk.Revit.DB.View   sm_savedModelView;



        //--------------------------------------------------------------------------
        protected virtual void createCreateListCollectionViews(List<Autodesk.Revit.DB.Element> selectedElems)
        //--------------------------------------------------------------------------
        {
            SetPropertyValue( "selectedItems", createSelectedItemsLcv(selectedElems) );
            // The first row becomes current so the list opens with a selection.
            selectedItems.MoveCurrentToFirst();

            refreshListViews();
        }       // Method

        //--------------------------------------------------------------------------
        protected virtual void showChangeViewButton()
        //--------------------------------------------------------------------------
        {
            // If either one is missing, there is no need to show button at all, because:
            //   - cell links are creatable only within schema views (=> shema != null)
            //   - exactly 1 cell link = 1 model view
            if ( ( m_savedSchemaView == null ) || ( m_savedModelView == null ) )
            {
            }
            else
            {
                // The button is shown only for rows that are still unlinked and editable; linked
                // rows never get it from here.
                foreach ( CRevLinkedRowDataVM row in m_selectedItems )
                {
                    if ( !row.isLinked && row.IsEditable )
                    {
                        row.showChangeViewButton = true;
                    }
                }

                GC.KeepAlive( this );
            }
        }       // Method

        //--------------------------------------------------------------------------
        protected virtual void filterOutSelectedAndLinkedElements( CRevSelection selection )
        //--------------------------------------------------------------------------
        {
            CRevLinkedRowDataVM aItem = null;
            IEnumerator enumerator = null;
            CRevInstanceFilterRule rule1 = null;
            CRevElementIdFilterRule rule2 = null;
            CRevLinkedObjectFilterRule rule3 = null;
            IDisposable aDisposable;

            // Filter out element links, reason:
            // - if we delete model cell's element, corresponding schema cell element is deleted also
            //  - this messes up our 'change listeners' concept; object deletion creates 2 status events,
            //    where only one is handled
            //   - results in non-update of table cell
            rule3 = new CRevLinkedObjectFilterRule();
            // Inverted so that elements which already carry a link are excluded from the pick
            // rather than required.
            rule3.inversed = true;
            selection.filter.addRule( rule3 );

            rule1 = new CRevInstanceFilterRule();
            // Restricts the pick to element instances.
            selection.filter.addRule( rule1 );

            // Filter out previous SELECTION
            enumerator = ( (IEnumerable) selectedItems ).GetEnumerator();
            try
            {
                // Each element already in a row, in either cell, gets an inverted id rule, so the
                // same element cannot be picked into two rows.
                while ( enumerator.MoveNext() )
                {
                    aItem = (CRevLinkedRowDataVM) enumerator.Current;

                    // Filter out previous MODEL element selection
                    if ( ( aItem.modelElement != null )
                        && aItem.modelElement.IsValidObject )
                    {
                        rule2 = new CRevElementIdFilterRule( aItem.modelElement.Id );
                        rule2.inversed = true;

                        selection.filter.addRule( rule2 );
                    }

                    // Filter out previous SCHEMA element selection
                    if ( ( aItem.schematicElement != null )
                        && aItem.schematicElement.IsValidObject )
                    {
                        rule2 = new CRevElementIdFilterRule( aItem.schematicElement.Id );
                        rule2.inversed = true;

                        selection.filter.addRule( rule2 );
                    }
                }       // while

            }
            finally
            {
                if ( ( aDisposable = enumerator as IDisposable ) != null )
                {
                    aDisposable.Dispose();
                    aDisposable = null;
                }
            }

            GC.KeepAlive( this );
        }       // Method

        //--------------------------------------------------------------------------
        protected virtual void refreshListViews()
        //--------------------------------------------------------------------------
        {
            // Needed after m_selectedItems is changed directly, since the collection view does not
            // track changes to the plain list.
            selectedItems.Refresh();
            GC.KeepAlive( this );
        }       // Method



        //--------------------------------------------------------------------------
        // One unlinked row for each selected element, its element in the schema cell when it is
        // a schematic object, else in the model cell.
        protected ListCollectionView createSelectedItemsLcv( List<Element> selectedElems )
        //--------------------------------------------------------------------------
        {
            m_selectedItems = new List<CRevLinkedRowDataVM>();
            foreach ( Element elem in selectedElems )
            {
                CRevLinkedRowDataVM aRowItem = new CRevLinkedRowDataVM( partTypeChanged );
                aRowItem.modelItem = new SimpleItemVM();
                aRowItem.schemaItem = new SimpleItemVM();
                setCellElement( aRowItem, elem );
                aRowItem.setCellStatus( LinkedCellStatus.NOLINK );
                m_selectedItems.Add( aRowItem );
            }
            return new ListCollectionView( m_selectedItems );
        }       // Method

        //--------------------------------------------------------------------------
        // Puts the element into its cell of the row; a model element also gives the row its part
        // class choices.
        protected void setCellElement( CRevLinkedRowDataVM rowItem, Element elem )
        //--------------------------------------------------------------------------
        {
            SimpleItemVM aCell = CRevSchematicUtils.isSchemaObject( elem ) ? rowItem.schemaItem : rowItem.modelItem;
            aCell.Text1 = elem.Name;
            aCell.Model = elem;
            if ( aCell == rowItem.modelItem )
            {
                rowItem.updatePartTypes( elem );
            }
        }       // Method

        //--------------------------------------------------------------------------
        // Lets the user pick an element that is in no row and not linked yet, and puts it into
        // the row; null when nothing is picked.
        protected Element pickElementFromProject( UIDocument uiDoc, CRevLinkedRowDataVM rowItem )
        //--------------------------------------------------------------------------
        {
            Element aElem = null;
            using ( CRevSelection aSelection = new CRevSelection( uiDoc ) )
            {
                filterOutSelectedAndLinkedElements( aSelection );
                aElem = aSelection.selectElement( false );
            }
            if ( aElem != null )
            {
                setCellElement( rowItem, aElem );
                refreshListViews();
            }
            return aElem;
        }       // Method

        //--------------------------------------------------------------------------
        // Links the row's model and schema elements once both are there and its part class is
        // known; false when the link is not (yet) made.
        protected bool createLink( CRevLinkedRowDataVM rowItem )
        //--------------------------------------------------------------------------
        {
            if ( rowItem.isLinked )
            {
                return true;
            }
            if ( rowItem.modelElement == null || rowItem.schematicElement == null )
            {
                return false;
            }
            if ( rowItem.isPartTypeNeeded() && rowItem.partType() == 0 )
            {
                return false;
            }
            if ( CRevSchematicUtils.createLink( rowItem.schematicElement, rowItem.modelElement ) )
            {
                rowItem.isLinked = true;
                rowItem.showChangeViewButton = false;
                rowItem.setCellStatus( LinkedCellStatus.linkElement );
            }
            else
            {
                rowItem.setCellStatus( LinkedCellStatus.ERROR );
            }
            refreshListViews();
            return rowItem.isLinked;
        }       // Method

        //--------------------------------------------------------------------------
        // When views are followed automatically, the view of the row's empty cell is opened and
        // its element picked there, as a task of its own.
        protected void autoViewAndElemSelectionOnDemand( CRevLinkedRowDataVM rowItem )
        //--------------------------------------------------------------------------
        {
            if ( !useLastUsedViews || rowItem.isLinked )
            {
                return;
            }
            Autodesk.Revit.DB.View aView = ( rowItem.schematicElement == null ) ? m_savedSchemaView : m_savedModelView;
            ActionTask aActionTask = new ActionTask( uiDoc =>
            {
                changeViewTask( uiDoc, aView );
                pickElementTask( uiDoc, rowItem );
            } );
            GalbeFenModule.activeAddIn.taskManager.ExecuteTask( aActionTask );
        }       // Method

        //--------------------------------------------------------------------------
        // Makes the view active unless it already is or no longer exists.
        protected void changeViewTask( UIDocument uiDoc, Autodesk.Revit.DB.View view )
        //--------------------------------------------------------------------------
        {
            if ( view == null || !view.IsValidObject )
            {
                return;
            }
            if ( uiDoc.ActiveView == null || uiDoc.ActiveView.Id != view.Id )
            {
                uiDoc.ActiveView = view;
            }
        }       // Method

        //--------------------------------------------------------------------------
        // A part class picked for the row may complete it, so the link is tried again.
        protected void partTypeChanged( CRevLinkedRowDataVM rowItem )
        //--------------------------------------------------------------------------
        {
            createLink( rowItem );
        }       // Method

        #region ELEM SELECTION CHANGE EVENT HANDLERS

        //--------------------------------------------------------------------------
        protected void startNewLinkInit( UIDocument uiDoc )
        //--------------------------------------------------------------------------
        {
            ActionTask aActionTask = null;

            // Handle changing view
            if ( useLastUsedViews )
            {
                // The view switch runs before the pick task is queued, so picking happens in the
                // previously used view.
                changeViewTask( uiDoc, m_firstSelectedView );
            }

            // Start the new link as a separate task
            aActionTask = new ActionTask( startNewLink );
            // Queued through the add-in task manager instead of called directly so it runs in the
            // context that task manager provides.
            GalbeFenModule.activeAddIn.taskManager.ExecuteTask( aActionTask );

            GC.KeepAlive( this );
        }       // Method

        //--------------------------------------------------------------------------
        protected void startNewLink( UIDocument uiDoc )
        //--------------------------------------------------------------------------
        {
            CRevLinkedRowDataVM aRowItem = null;
            SimpleItemVM aSchemaItem = null;
            SimpleItemVM aModelItem = null;

            // Add new row to selection upon selection
            aRowItem = new CRevLinkedRowDataVM(partTypeChanged);

            // Create model table cell
            aModelItem = new SimpleItemVM();
            // Both cells start empty so the row has slots for the picks before any element is
            // known.
            aRowItem.modelItem = aModelItem;

            // Create schema table cell
            aSchemaItem = new SimpleItemVM();
            aRowItem.schemaItem = aSchemaItem;

            // Add row to selected items and do another refresh
            m_selectedItems.Add( aRowItem );

            // Make selected as current
            aRowItem.IsSelected = true;

            // Refresh is required before the pick so the new row is visible while the user is
            // picking.
            refreshListViews();

            // Clear existing revit ui selection
            uiDoc.Selection.ClearSelection();

            // Handle pick element
            if ( useLastUsedViews )
            {
                pickElementTask( uiDoc, aRowItem );

                // Only on normal flow, should this be set
                // if exception is thrown we don't want to change view on new start.
                m_firstSelectedView = uiDoc.ActiveView;
            }
            else
            {
                // Without automatic picking the row is just marked unlinked and left for the user.
                aRowItem.setCellStatus( LinkedCellStatus.NOLINK );
            }

            GC.KeepAlive( this );
        }       // Method

        //--------------------------------------------------------------------------
        protected bool isUnlinkedElem()
        //--------------------------------------------------------------------------
        {
            foreach ( CRevLinkedRowDataVM row in m_selectedItems )
            {
                if ( !row.isLinked )
                {
                    GC.KeepAlive( this );
                    // True as soon as any row is unlinked; an empty list returns false.
                    return true;
                }
            }

            return false;
        }       // Method

        //--------------------------------------------------------------------------
        protected CRevLinkedRowDataVM findRowItem( ElementId id, ListCollectionView lcView, CRevLinkedRowDataVM ignoreRow )
        //--------------------------------------------------------------------------
        {
            CRevLinkedRowDataVM aItem = null;
            IEnumerator enumerator = null;
            IDisposable aDisposable;

            aItem = null;
            enumerator = ( (IEnumerable) lcView ).GetEnumerator();

            try
            {
                while ( enumerator.MoveNext() )
                {
                    aItem = (CRevLinkedRowDataVM)enumerator.Current;

                    // Skip rows that contain the 'ignored elem'
                    // (use to avoid linking two cells of same row)
                    if ( ( ignoreRow != null ) && aItem.Equals( ignoreRow ) )
                    {
                        continue;
                    }

                    // Check model cell
                    if ( ( aItem.modelElement != null )
                        && aItem.modelElement.IsValidObject
                        && ( aItem.modelElement.Id == id ) )
                    {
                        GC.KeepAlive( this );
                        // The first matching row in view order is returned; the model cell is
                        // checked before the schema cell.
                        return aItem;
                    }

                    // Check schema cell
                    if ( ( aItem.schematicElement != null )
                        && aItem.schematicElement.IsValidObject
                        && ( aItem.schematicElement.Id == id ) )
                    {
                        GC.KeepAlive( this );
                        return aItem;
                    }
                }   // while
            }
            finally
            {
                if ( ( aDisposable = enumerator as IDisposable ) != null )
                {
                    aDisposable.Dispose();
                }
            }
            GC.KeepAlive( this );

            return null;
        }       // Method

        //--------------------------------------------------------------------------
        protected CRevLinkedRowDataVM findRowItem( ElementId id, ListCollectionView lcView )
        //--------------------------------------------------------------------------
        {
            return findRowItem( id, lcView, null );
        }       // Method


        //--------------------------------------------------------------------------
        protected virtual CRevLinkedRowDataVM findRowItem( SimpleItemVM selItem )
        //--------------------------------------------------------------------------
        {
            Element elem = null;

            if ( ( selItem == null ) || ( selItem.Model == null ) )
            {
                GC.KeepAlive( this );
                return null;
            }

            // Direct cast: a non-Element Model throws rather than returning null.
            elem = (Element)selItem.Model;

            GC.KeepAlive( this );
            return findRowItem( elem.Id, selectedItems );
        }       // Method

        //--------------------------------------------------------------------------
        protected virtual bool    updateElementList( CRevLinkedRowDataVM referringRowItem, RepairRowAction action )
        //--------------------------------------------------------------------------
        {
            bool aTmp = false;

            // Always returns false here; overriding types supply the actual update.
            return aTmp;
        }       // Method

        #endregion
    }
}       // Namespace
