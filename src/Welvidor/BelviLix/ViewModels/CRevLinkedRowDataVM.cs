/*
 * Represents one table row pairing a model cell with a schema cell, plus the part class choice
 * needed before the two can be linked. Each cell is a SimpleItemVM whose Model carries the Revit
 * element, and the element getters read the elements back out of those cells. updatePartTypes
 * refills the row's part class list from the model element's category, always with a placeholder
 * of id 0 first. Moving the list's current item runs partTypeChanged, which hands the row to the
 * callback given at construction. partType then yields the chosen class, or the model element's
 * own class when it has one, and CRevLinkedRowComparer orders rows by cell text.
 */
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Welvidor.WPFAPI.ViewModels;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Data;


namespace Welvidor.BelviLix.ViewModels
{
    //==============================================================================
    // CRevLinkedRowData - represents a single row data consisting
    //  of MODEL CELL and SCHEMA CELL (-> connection/link between those two objects)
    //------------------------------------------------------------------------------
    internal partial class CRevLinkedRowDataVM : SimpleItemVM
    //==============================================================================
    {
        // Parameter read for duct and pipe part class rows
        private const BuiltInParameter PART_INFO_PARAMETER = (BuiltInParameter) ( -1140324 );

        /// <summary>
        /// Owner's callback, run with this row each time the current part class item changes; it
        /// may be null.
        /// </summary>
        private Action<CRevLinkedRowDataVM> m_partTypeChangedAction;
        /// <summary>
        /// Views stored by callers through modelView and schemaView; nothing in this class reads
        /// them.
        /// </summary>
        private View m_modelView;
        private View m_schemaView;
        /// <summary>
        /// Backing list of the partTypeItems view; it is cleared and refilled in place, so the same
        /// list object stays behind the view created in the constructor.
        /// </summary>
        private List<SimpleItemVM> m_partTypeItems;

        //--------------------------------------------------------------------------
        public CRevLinkedRowDataVM( Action<CRevLinkedRowDataVM> aPartTypeChanged ) : base()
        //--------------------------------------------------------------------------
        {
            // Stored before the part class view is created and hooked, so any current-item change
            // from then on can reach the owner.
            partTypeChangedAction = aPartTypeChanged;

            this.isLinked = false;
            this.showChangeViewButton = false;
            // The part class list stays hidden until updatePartTypes finds classes for a model
            // element.
            this.showPartTypeList = false;

            m_partTypeItems = new List<SimpleItemVM>();

            // The view wraps the backing list itself rather than a copy, so changes made later
            // through m_partTypeItems reach it after a Refresh.
            var aPartTypeItems = new ListCollectionView(m_partTypeItems);
            // Every move of the current item, including the MoveCurrentToFirst in updatePartTypes
            // when it changes the current item, calls partTypeChanged.
            aPartTypeItems.CurrentChanged += partTypeChanged;
            // Stored under the property's name, so the partTypeItems getter returns this view.
            SetPropertyValue( "partTypeItems", aPartTypeItems );

            // Editable by default and disallowed when selections cannot be handled
            IsEditable = true;
        }

        //--------------------------------------------------------------------------
        public Action<CRevLinkedRowDataVM> partTypeChangedAction
        //--------------------------------------------------------------------------
        {
            get
            {
                Action<CRevLinkedRowDataVM> aTmp = m_partTypeChangedAction;
                return aTmp;
            }

            set
            {
                m_partTypeChangedAction = value;
            }
        }

        //--------------------------------------------------------------------------
        public Element  firstElement
        //--------------------------------------------------------------------------
        {
            get
            {
                Element aTmp = null;
                aTmp = null;

                // The model cell wins: the schema cell is consulted only when the model cell is
                // absent or its Model is null.
                if ( ( modelItem != null ) && ( modelItem.Model != null ) )
                {
                    // If Model holds something that is not an Element, the result is null and the
                    // schema cell is not tried.
                    aTmp = modelItem.Model as Element;
                }
                else if ( schemaItem != null )
                {
                    if ( schemaItem.Model != null )
                    {
                        aTmp = schemaItem.Model as Element;
                    }
                }

                GC.KeepAlive( this );
                return aTmp;
            }
        }       // Method

        //--------------------------------------------------------------------------
        public Element  modelElement
        //--------------------------------------------------------------------------
        {
            get
            {
                Element aTmp = null;
                aTmp = null;

                // Null when the cell is missing, empty, or holds a non-Element; a non-null result
                // may still fail IsValidObject.
                if ( modelItem != null )
                {
                    if ( modelItem.Model != null )
                    {
                        aTmp = modelItem.Model as Element;
                    }
                }

                GC.KeepAlive( this );
                return aTmp;
            }
        }       // Method

        //--------------------------------------------------------------------------
        public Element  schematicElement
        //--------------------------------------------------------------------------
        {
            get
            {
                Element aTmp = null;
                aTmp = null;

                // Same rules as modelElement, applied to the schema cell.
                if ( schemaItem != null )
                {
                    if ( schemaItem.Model != null )
                    {
                        aTmp = schemaItem.Model as Element;
                    }
                }

                GC.KeepAlive( this );
                return aTmp;
            }
        }       // Method

        //--------------------------------------------------------------------------
        public  virtual SimpleItemVM    modelItem
        //--------------------------------------------------------------------------
        {
            get => PropertyValue<SimpleItemVM>();
            set => SetPropertyValue<SimpleItemVM>( value );
        }       // Method

        //--------------------------------------------------------------------------
        public  virtual SimpleItemVM    schemaItem
        //--------------------------------------------------------------------------
        {
            get => PropertyValue<SimpleItemVM>();
            set => SetPropertyValue<SimpleItemVM>( value );
        }       // Method

        //--------------------------------------------------------------------------
        public  virtual Image   modelImage
        //--------------------------------------------------------------------------
        {
            get => PropertyValue<Image>();
            set => SetPropertyValue<Image>( value );
        }       // Method

        //--------------------------------------------------------------------------
        public  virtual Image   schematicImage
        //--------------------------------------------------------------------------
        {
            get => PropertyValue<Image>();
            set => SetPropertyValue<Image>( value );
        }       // Method

        //--------------------------------------------------------------------------
        public View modelView
        //--------------------------------------------------------------------------
        {
            get
            {
                View aTmp = m_modelView;
                return aTmp;
            }
            set => m_modelView = value;
        }

        //--------------------------------------------------------------------------
        public View schemaView
        //--------------------------------------------------------------------------
        {
            get
            {
                View aTmp = m_schemaView;
                return aTmp;
            }
            set => m_schemaView = value;
        }

        //--------------------------------------------------------------------------
        public  virtual bool    isLinked
        //--------------------------------------------------------------------------
        {
            get => PropertyValue<bool>();
            set => SetPropertyValue<bool>( value );
        }       // Method

        //--------------------------------------------------------------------------
        public  virtual bool    isSchemaGrouped
        //--------------------------------------------------------------------------
        {
            get => PropertyValue<bool>();
            set => SetPropertyValue<bool>( value );
        }       // Method

        //--------------------------------------------------------------------------
        public  virtual bool    isModelGrouped
        //--------------------------------------------------------------------------
        {
            get => PropertyValue<bool>();
            set => SetPropertyValue<bool>( value );
        }       // Method

        //--------------------------------------------------------------------------
        public  virtual bool    showChangeViewButton
        //--------------------------------------------------------------------------
        {
            get => PropertyValue<bool>();
            set => SetPropertyValue<bool>( value );
        }       // Method

        //--------------------------------------------------------------------------
        public  virtual bool    showPartTypeList
        //--------------------------------------------------------------------------
        {
            get => PropertyValue<bool>();
            set => SetPropertyValue<bool>( value );
        }       // Method

        //--------------------------------------------------------------------------
        public  virtual ListCollectionView  partTypeItems
        //--------------------------------------------------------------------------
        {
            get => PropertyValue<ListCollectionView>();
            set => SetPropertyValue<ListCollectionView>( value );
        }       // Method

        //--------------------------------------------------------------------------
        public void setCellStatus( LinkedCellStatus status )
        //--------------------------------------------------------------------------
        {
            // Avoid overwriting error status
            if ( ( modelItem != null ) && ( modelItem.Role != (int) LinkedCellStatus.ERROR ) )
            {
                // Role holds the status as an int. Each cell is checked on its own: if the model
                // cell is ERROR and the schema cell is NOLINK, setting linkElement changes only
                // the schema cell.
                modelItem.Role = (int) status;
            }

            if ( ( schemaItem != null ) && ( schemaItem.Role != (int) LinkedCellStatus.ERROR ) )
            {
                schemaItem.Role = (int) status;
            }

            GC.KeepAlive( this );
        }       // Method

        //--------------------------------------------------------------------------
        public void    updatePartTypes( Element elem )
        //--------------------------------------------------------------------------
        {
            List<int> aPartTypes = null;
            int aPartTypeCount = 0;
            List<SimpleItemVM> aTmpItemList = null;
            string aStr = null;
            int aPartClassId = 0;
            SimpleItemVM aRowItem = null;
            SimpleItemVM aPartTypeItem = null;

            // The list is emptied first, so choices from an earlier model element never mix with
            // the new ones.
            m_partTypeItems.Clear();

            // Items are gathered in a separate list and added in one AddRange, so the backing list
            // goes straight from empty to complete.
            aTmpItemList = new List<SimpleItemVM>();

            // Create ROW and insert it to the beginning of the row table as default first item
            aPartTypeItem = new SimpleItemVM( CRevString.localStr( 66008, "Please, select part class." ), 0 );
            // The placeholder's id 0 is the value partType reports as no class chosen.
            aTmpItemList.Add( aPartTypeItem );


            // Get all supported part classes for the category
            aPartTypes = CRevCategory.allowedPartClassesByCategory( ElemId.GetCategoryValue( elem.Category.Id ) );

            // Offer part class selection only if category is mapped to classes
            if ( ( aPartTypes != null ) && ( aPartTypes.Count > 0 ) )
            {
                // Set only when the category maps to at least one class; otherwise the list keeps
                // its earlier visibility and holds just the placeholder.
                showPartTypeList = true;

                // Classes follow the placeholder in the order the category lookup returns them;
                // for three classes the list ends with four items, id 0 and then the three class
                // ids.
                for ( aPartTypeCount = 0; aPartTypeCount < aPartTypes.Count; aPartTypeCount++ )
                {
                    aPartClassId = aPartTypes[aPartTypeCount];
                    aStr = CRevSchematicUtils.getPartClassName( aPartClassId );

                    // Each item is built from the class name and class id; partType later reads
                    // the id of the current item back.
                    aRowItem = new SimpleItemVM( aStr, aPartClassId );
                    // For duct and pipe elements the item's texts are rewritten, with Text2
                    // getting the class name and Text1 the element's part info value.
                    getValidInformationForModelItem( aRowItem, elem, aStr );

                    // Set initial for ROW in table control
                    aTmpItemList.Add( aRowItem );
                }
            }

            m_partTypeItems.AddRange( aTmpItemList );
            // Making the placeholder current means a freshly set model element starts with no
            // class chosen, so partType returns 0 until the user picks one, unless the element
            // supplies its own class.
            partTypeItems.MoveCurrentToFirst();
            // The view is refreshed because the items were changed directly in the backing List,
            // which raises no change notifications.
            partTypeItems.Refresh();

            GC.KeepAlive( this );
        }       // Method

        //--------------------------------------------------------------------------
        public void    getValidInformationForModelItem( SimpleItemVM item, Element elem, string name )
        //--------------------------------------------------------------------------
        {
            bool aHasValue = true;
            CRevElement aTmp = null;
            string aVariable = null;

            aTmp = null;
            // Starting value for the ref argument; it is copied to Text1 only when tryGetValue
            // reports a value.
            aVariable = "";

            // The wrapper is disposed by the using block once the type checks are done.
            aTmp = new CRevElement( elem );

            using ( aTmp )
            {
                // Other element types leave the item exactly as updatePartTypes created it.
                if ( aTmp.isDuct() || aTmp.isPipe() )
                {
                    item.Text2 = name;
                    // Text1 is cleared first, so an element without the parameter shows an empty
                    // value rather than whatever Text1 held before.
                    item.Text1 = "";

                    // tryGetValue's result is compared with aHasValue, which is always true here,
                    // so Text1 changes only when the parameter value is found.
                    if ( CElementParameters.tryGetValue( elem, PART_INFO_PARAMETER, ref aVariable ) == aHasValue )
                    {
                        item.Text1 = aVariable;
                    }
                }
            }

            GC.KeepAlive( this );
        }       // Method

        //--------------------------------------------------------------------------
        // A part class picked in the row's list is reported to the owner.
        private void    partTypeChanged( object sender, EventArgs e )
        //--------------------------------------------------------------------------
        {
            // With no callback given at construction, part class changes go nowhere.
            if ( partTypeChangedAction != null )
            {
                partTypeChangedAction( this );
            }
        }       // Method

        //--------------------------------------------------------------------------
        public bool    isPartTypeNeeded()
        //--------------------------------------------------------------------------
        {
            bool aTmp;
            // A model class of 0 covers both a model element whose class is 0 and a row with no
            // model element at all, so either case asks for a user choice.
            int aPartType = partTypeOfModel();

            if ( aPartType != 0 )
            {
                aTmp = false;
            }
            else
            {
                aTmp = true;
            }

            return aTmp;
        }       // Method

        //--------------------------------------------------------------------------
        public int    partType()
        //--------------------------------------------------------------------------
        {
            int aTmp;
            ListCollectionView aPartTypeItems = null;
            SimpleItemVM aItem = null;

            aTmp = 0;

            // Does the element have part class defined and can the class be defined
            // (is the user to define it because there more than one class mapped to category)
            if ( isPartTypeNeeded() )
            {
                // Part type is retrieved from user selection in part class table
                aPartTypeItems = this.partTypeItems;

                // Before updatePartTypes has run, the backing list is empty, there is no current
                // item and the result stays 0.
                if ( ( aPartTypeItems != null ) && ( aPartTypeItems.CurrentItem != null ) )
                {
                    aItem = (SimpleItemVM) aPartTypeItems.CurrentItem;
                    // The placeholder gives 0 here too, so 0 means no class whether the list is
                    // empty or untouched.
                    aTmp = (int) aItem.Id;

                    GC.KeepAlive( this );
                }
            }
            else
            {
                // Part type is retrieved from the model element
                GC.KeepAlive( this );
                // Here the model element's own non-zero class is used, and the user's list choice
                // is ignored.
                aTmp = partTypeOfModel();
            }

            return aTmp;
        }       // Method

        //--------------------------------------------------------------------------
        protected int    partTypeOfModel()
        //--------------------------------------------------------------------------
        {
            int aTmp;
            Element elem = null;

            aTmp = 0;

            // Without a model cell or element the class is 0, which makes isPartTypeNeeded true.
            if ( modelItem != null )
            {
                if ( modelItem.Model != null )
                {
                    // A direct cast, so a Model that is not an Element throws InvalidCastException
                    // here, where the element getters would give null.
                    elem = (Element) modelItem.Model;
                    aTmp = CRevSchematicUtils.partType( elem );
                }
            }

            GC.KeepAlive( this );
            return aTmp;
        }       // Method
    }       // Class

    //==============================================================================
    // CRevLinkedRowComparer - orders rows by model cell text, or by schema cell text
    //------------------------------------------------------------------------------
    internal class CRevLinkedRowComparer : IComparer<CRevLinkedRowDataVM>
    //==============================================================================
    {
        //--------------------------------------------------------------------------
        public virtual int Compare( CRevLinkedRowDataVM a, CRevLinkedRowDataVM b )
        //--------------------------------------------------------------------------
        {
            int aTmp;

            // Each row is keyed by its model cell text, or by its schema cell text when it has no
            // model cell; rows with neither compare equal to each other and sort before filled rows.
            aTmp = string.Compare( rowText( a ), rowText( b ) );
            GC.KeepAlive( this );

            return aTmp;
        }       // Method

        //--------------------------------------------------------------------------
        private static string rowText( CRevLinkedRowDataVM row )
        //--------------------------------------------------------------------------
        {
            // When the row has a model cell, its Text2 is used even if null; the schema text is
            // read only when there is no model cell at all, and is null when that cell is missing
            // too.
            return ( row.modelItem != null ) ? row.modelItem.Text2 : row.schemaItem?.Text2;
        }       // Method
    }       // Class
}       // Namespace
