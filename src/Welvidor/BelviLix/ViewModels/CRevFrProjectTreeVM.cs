/*
 * Tree view model for project products that holds the filters applied to its rows and answers the
 * rows' match queries. The constructor stores the view discipline and turns a set of discipline
 * flags into the list of part classes it covers. Rows call checkItemDisciplineMatch while building
 * their children, and their view filters call checkItemProductMatch or checkItemSimilarityMatch.
 * applyFiltering stores a new product list and refreshes all views so the filters run again. It
 * then expands the tree so the matches can be seen, selecting a single match when the tree is
 * active.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using Welvidor;
using RevitAPI = Welvidor.RevitAPI;
using Welvidor.WPFAPI.ViewModels;
using CRevProjectItem = Welvidor.BelviLix.CRevProjectItem;
using CRevFRProjectProductItem = Welvidor.BelviLix.CRevFRProjectProductItem;
using CRevDatasetProductItem = Welvidor.BelviLix.CRevDatasetProductItem;
using CRevProjectProductBaseTreeItemVM = Welvidor.BelviLix.ViewModels.CRevProjectProductBaseTreeItemVM;
using CRevProjectProductBaseTreeVM = Welvidor.BelviLix.ViewModels.CRevProjectProductBaseTreeVM;
using Welvidor.BelviLix.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    public partial class CRevFrProjectTreeVM : CRevProjectProductBaseTreeVM
    {
        /// <summary>
        /// The view discipline; Coordination together with an empty part class list lets every row
        /// pass checkItemDisciplineMatch.
        /// </summary>
        private ViewDiscipline m_filterDiscipline;
        /// <summary>
        /// Reference row for the similarity checks; while it is null or has no project product,
        /// both overloads of checkItemSimilarityMatch return false.
        /// </summary>
        private CRevFrProjectTreeItemVM m_filterItem;
        /// <summary>
        /// Products the rows are filtered against; null or empty turns product filtering off, so
        /// every row passes checkItemProductMatch.
        /// </summary>
        private List<CRevProjectProductItem> m_filterProducts;
        /// <summary>
        /// Part class ids covered by the discipline flags; setDiscipline rebuilds it in place, so
        /// the same list instance is kept.
        /// </summary>
        private readonly List<Int64> m_filterQpd = new List<Int64>();

        #region construction

        //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
        public CRevFrProjectTreeVM(
            ViewDiscipline discipline,
            Int32          disciplineQpd )
        {
            m_filterDiscipline = discipline;
            setDiscipline( disciplineQpd );
        }

        //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
        // The part classes whose discipline is in the given discipline flags; checkItemDisciplineMatch
        // shows Magi items of these classes only.
        private void setDiscipline(
            Int32 disciplineQpd )
        {
            // Clearing first makes each call replace the previous set instead of adding to it.
            m_filterQpd.Clear();
            foreach( CQpd.partClassId partClass in Enum.GetValues( typeof( CQpd.partClassId ) ) )
            {
                // A class is kept when its flags share at least one bit with the requested flags:
                // for example, requested flags 0b0110 keep a class with flags 0b0100 but not one
                // with flags 0b1000.
                if( ( (Int32)global::Module1.bdwf( partClass ) & disciplineQpd ) != 0 )
                {
                    m_filterQpd.Add( (Int64)partClass );
                }
            }
        }

        #endregion
        #region properties

        //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
        public virtual Boolean isActive
        {
            // Read by applyFiltering: a lone match is selected only while the tree is active.
            get { return PropertyValue< Boolean >( "isActive" ); }
            set { SetPropertyValue<Boolean>( "isActive", value ); }
        }

        //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
        public override Int32 ContextMenuId
        {
            // The tree itself always reports context menu 3, the id product rows return.
            get { return 3; }
        } 

        #endregion
        #region methods

        //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
        public void applyFiltering(
            List<CRevProjectProductItem> filterProducts )
        {
            // Clearing the filter collapses every top-level node and its visible descendants
            // before the views are refreshed.
            if (filterProducts == null || filterProducts.Count == 0)
            {
                // First close all tree nodes
                foreach( TreeItemVM parentNode in ItemsView )
                {
                    parentNode.SetExpandStateAllViewItems( false );
                }
            }

            // Filter the products visible in our tree control.
            m_filterProducts = filterProducts;
            // RefreshAll must run after m_filterProducts is set, since the rows' view filters read
            // it through checkItemProductMatch.
            RefreshAll();

            if (m_filterProducts == null || m_filterProducts.Count == 0)
            {
                return;
            }

            // Now expand all items in the tree control so
            // all filtered elements can be seen (and selected)
            List<TreeItemVM> matchedItems = new List<TreeItemVM>();
            // Expanding after the refresh walks the newly filtered views; the items each call
            // returns are collected as the matches.
            foreach(TreeItemVM parentNode in ItemsView)
            {
                matchedItems.AddRange( parentNode.SetExpandStateAllViewItems( true ) );
            }

            // With exactly one match, for example a single product row left after filtering, that
            // row is selected; with zero or several matches the selection is left alone.
            if( matchedItems.Count == 1 && isActive )
            {
                matchedItems[0].IsSelected = true;
            }
        }

        //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
        public Boolean checkItemProductMatch(
            CRevFrProjectTreeItemVM treeItem )
        {
            if( m_filterProducts == null || m_filterProducts.Count == 0 )
            {
                return true;
            }

            // Once a filter is set, rows whose product or model item is no longer valid are
            // hidden, whatever the filter products are.
            if( treeItem.modelItemFr != null && false == treeItem.modelItemFr.isValid )
                return false;
            else if( treeItem.modelItem != null && false == treeItem.modelItem.isValid )
                return false;

            Boolean matches = false;
            // Each filter product is tried in turn; matches is false at the start of every pass,
            // because a pass that leaves it true breaks out of the loop, so the result is true
            // when any valid filter product matches.
            foreach(CRevProjectProductItem filter in m_filterProducts)
            {
                if( filter == null || false == filter.isValid )
                {
                    continue;
                }

                // Product rows match when their element type has the same Id as the filter
                // product's type.
                if( treeItem.modelItemFr != null && treeItem.modelItemFr.isProduct )
                {
                    if( treeItem.modelItemFr.type != null && filter.type != null )
                        matches = treeItem.modelItemFr.type.Id == filter.type.Id;
                }
                else if( treeItem.modelItem != null )
                {
                    // Rows of this kind compare their classification with the filter's
                    // classification; other non-product rows are treated as categories and match
                    // when the filter's type has a valid category, through checkTypeCategory or,
                    // with classification 0, unconditionally.
                    if( treeItem.modelItem.isMcItem )
                        matches = treeItem.modelItem.classification == filter.classification;

                    else if( filter.type != null &&
                             RevitAPI.Element.ElemId.GetValue( ElementId.InvalidElementId) != getTypeCategory( filter.type ) )
                    {
                        if( treeItem.modelItem.classification != 0 )
                            matches = checkTypeCategory( filter.type, treeItem.modelItem.classification );
                        else
                            matches = true;
                    }
                }

                if( matches )
                {
                    // We cannot filter empty categories as items might be
                    // matching the filter in the child tree nodes which are loaded on demand
                    //
                    if( treeItem.NodesView!=null && treeItem.NodesView.Filter != null && treeItem.NodesView.IsEmpty )
                    {
                        matches = false;
                        continue;
                    }

                    // Item matched the filter
                    break;
                }

                // The tree contains no products for linked models so in that case
                // we will match by category and family using the items classifactaion
                //
                FamilySymbol       filterFamType = filter.type as FamilySymbol;
                AssemblyType       filterAssType = filter.type as AssemblyType;
                // Filter products whose type is neither a family symbol nor an assembly type get
                // no fallback match.
                if( filterFamType == null && filterAssType == null )
                {
                    continue;
                }

                // Rows with a family compare family element ids; other rows compare their
                // classification with the family's id value, and assembly filters compare it with
                // the assembly type's id value.
                if( filterFamType != null )
                {
                    if( treeItem.modelItemFr != null && treeItem.modelItemFr.family != null )
                        matches = treeItem.modelItemFr.family.Id == filterFamType.Family.Id;
                    else
                        matches = treeItem.modelItem.classification == RevitAPI.Element.ElemId.GetValue( filterFamType.Family.Id );
                }
                else if( filterAssType != null && treeItem.modelItem != null )
                {
                    matches = treeItem.modelItem.classification == RevitAPI.Element.ElemId.GetValue( filterAssType.Id );
                }
                if( matches )
                    break;
            }

            return matches;
        }

        //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
        public Boolean checkItemDisciplineMatch(
            CRevFrProjectTreeItemVM treeItem )
        {
            if( m_filterDiscipline == ViewDiscipline.Coordination
                &&
                m_filterQpd.Count == 0
            )
            {
                return true;
            }

            // Categories might match only partially.
            // First check if we can filter by discipline:
            CRevProjectCategoryItem cat = treeItem.modelItem as CRevProjectCategoryItem;
            if( cat != null )
            {
                Boolean belongs = false;
                Boolean supported = CRevCategory.tryBelongsToDiscipline(
                                        m_filterDiscipline,
                                        (BuiltInCategory)cat.classification,
                                        ref belongs);
                // A supported category that does not belong to the discipline is hidden here, while
                // one that belongs, or an unsupported one, falls through to the checks below.
                if(supported && !belongs)
                {
                    return false;
                }
            }

            // Rows of this kind are kept only when their classification is one of the part class
            // ids from setDiscipline; every other row that gets this far is shown.
            if (treeItem.modelItem.isMcItem && m_filterQpd.Count > 0)
            {
                return m_filterQpd.Contains( treeItem.modelItem.classification );
            }

            return true;
        }

        //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
        protected Boolean checkItemSimilarityMatch(
            CRevFrDatasetTreeItemVM treeItem )
        {
            // Overload for dataset rows; it uses isSimilar without the exactly flag and returns
            // false when the reference row or either product is missing.
            if( m_filterItem == null ||
                m_filterItem.modelItemFr == null  ||
                treeItem == null ||  treeItem.modelItemFr == null )
            {
                return false;
            }

            return m_filterItem.modelItemFr.isSimilar( treeItem.modelItemFr );
        }

        //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
        public Boolean checkItemSimilarityMatch(
            CRevFrProjectTreeItemVM  treeItem,
            Boolean                  exactly )
        {
            if( m_filterItem == null ||
                m_filterItem.modelItemFr == null  ||
                treeItem == null || treeItem.modelItemFr == null )
            {
                return false;
            }

            // exactly is passed through to isSimilar; source rows call this with false.
            return m_filterItem.modelItemFr.isSimilar( treeItem.modelItemFr, exactly );
        }

        //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
        protected static Int64 getTypeCategory(
            ElementType elemType )
        {
            // checkItemProductMatch passes the filter product's type only after checking it for
            // null.
            if( elemType == null )
            {
                throw new ArgumentException("elemType is null");
            }

            // Assembly types take their category from CRevAssemblyType.categoryOf; other types use
            // their Revit category, and a missing category or an invalid id both yield the invalid
            // element id value, which checkItemProductMatch treats as no category.
            AssemblyType assType = elemType as AssemblyType;
            if( assType != null )
            {
                return (Int64)CRevAssemblyType.categoryOf( assType );
            }

            Category cat = elemType.Category;
            if (cat == null)
            {
                return RevitAPI.Element.ElemId.GetValue( ElementId.InvalidElementId);
            }

            ElementId catId = cat.Id;
            if ( catId == null || catId == ElementId.InvalidElementId)
            {
                return RevitAPI.Element.ElemId.GetValue( ElementId.InvalidElementId ); //no category
            }

            return RevitAPI.Element.ElemId.GetValue(catId);
        }

        //- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
        protected static Boolean checkTypeCategory(
            ElementType elemType,
            Int64       cat )
        {
            if( elemType == null )
            {
                throw new ArgumentException("elemType is null");
            }

            AssemblyType assType = elemType as AssemblyType;        
            if( assType != null )
            {
                // For assemblies the check passes when the assembly's count for that built-in
                // category is above zero, so cat is cast to BuiltInCategory and must be a category
                // id value.
                return 0 < CRevAssemblyType.get( assType ).getCategoryCount( (BuiltInCategory) cat);
            }

            // Other types match only when their own category id value equals cat; a missing
            // category or an invalid id never matches.
            Category cate = elemType.Category;
            if (cate == null)
            {
                return false;
            }
            ElementId catId = cate.Id;
            if (catId == null || catId == ElementId.InvalidElementId)
            {
                return false;
            }
            return RevitAPI.Element.ElemId.GetValue (catId) == cat;
        }

        #endregion
    }
}
