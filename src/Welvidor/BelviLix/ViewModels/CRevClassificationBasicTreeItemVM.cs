/*
 * Wraps each Classification of a hierarchy as a node for a WPF tree view, and builds the whole
 * subtree from the constructor through createClassificationNodes and the overridable newNode
 * factory. Each node keeps a classification type, which decides the mapping list (PartClasses or
 * CategoryIds) that mappingNode and removeChildMapping look at. getLevels counts depth in the view
 * tree, with the top node at 1, and depth gates selection: only nodes at depth four or deeper with
 * a mapped model accept IsSelected = true. Other members search the subtree by GUID or by a
 * five-field match, issue new unique GUIDs, and expand or collapse the whole owning tree.
 */
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix.ViewModels
{
	[System.Reflection.DefaultMember("Item")]
    public class CRevClassificationBasicTreeItemVM : TreeItemVM
    {
        /// <summary>
        /// The numeric values match the int that the constructor and setClassificationType take,
        /// since both cast it straight to this enum.
        /// </summary>
        public enum ClassificationType
        {
            NationalClassification = 0,
            SystemClassification = 1,
            SystemClassificationElec = 2
        }

	    /// <summary>
	    /// Stored as an int in mappingRole; new nodes start at None.
	    /// </summary>
	    public enum MappingRole
	    {
	        None = 0,
	        Mapped = 1,
	        SelectedMapped = 2,
	    }

        #region members

        private RelayCommand _removeCmd;

        private RelayCommand _CollapseAllCmd;

        private RelayCommand _ExpandAllCmd;

        /// <summary>
        /// Stays at its default of 0 (NationalClassification) unless setClassificationType runs,
        /// and the constructor without a type argument never calls it.
        /// </summary>
        protected CRevClassificationBasicTreeItemVM.ClassificationType m_classificationType;

        #endregion

        #region constructors

        /// <summary>
        /// Sets this node's type and passes the same int to each child through newNode, so the
        /// whole subtree shares it. addCommandActions is virtual, so an override runs here before
        /// any derived constructor body.
        /// </summary>
        public CRevClassificationBasicTreeItemVM(TreeVM owner, CRevClassificationBasicTreeItemVM parent, string text1, string text2, Classification item, int classificationType) : base(owner, parent, text1, text2)
        {
            Model = item;
            Text3 = item.Description;
            mappingRole = (int)MappingRole.None;
            hasProperties = false;
            addCommandActions();
            setClassificationType(classificationType);
            createClassificationNodes(owner, item, classificationType);
        }

        /// <summary>
        /// Builds children with the typeless newNode, so this node and its whole subtree keep the
        /// default NationalClassification type.
        /// </summary>
        public CRevClassificationBasicTreeItemVM(TreeVM owner, CRevClassificationBasicTreeItemVM parent, string text1, string text2, Classification item) : base(owner, parent, text1, text2)
        {
            Model = item;
            Text3 = item.Description;
            mappingRole = (int)MappingRole.None;
            hasProperties = false;
            addCommandActions();
            createClassificationNodes(owner, item);
        }
        #endregion

        #region interface

        #region modralleRables
       
	    /// <summary>
	    /// Kept in the property store and set through SetPropertyValue so bindings see changes; its
	    /// values are those of MappingRole.
	    /// </summary>
	    public virtual int mappingRole
	    {
		    get { return PropertyValue<int>("mappingRole"); }
		    set{ SetPropertyValue<int>("mappingRole", value); }
	    }

	    public virtual bool hasProperties
	    {
		    get { return PropertyValue<bool>("hasProperties"); }
		    set{ SetPropertyValue<bool>("hasProperties", value); }
	    }
        #endregion modralleRables

        #region itemInfo
        #region status

	    public override int ContextMenuId { get { return 4; } }
        #endregion status

        #endregion itemInfo

		#region destination

	    public virtual bool additionalMenuExist { get { return false; } }

        #endregion destination

		#region treeItemOperations
		#region contextMenuOperations
        #region status

	    public virtual bool editVisible { get { return false; } }

	    public virtual bool addChildVisible { get { return false; } }

	    public virtual bool duplicateVisible { get { return false; } }

	    public virtual bool mapPartClassesVisible { get { return false; } }

	    public virtual bool additionalPropsVisible { get { return false; } }

	    public virtual bool removeVisible { get { return false; } }
	    
	    /// <summary>
	    /// Depth counts the node itself as 1, so only the top-level items of the owning tree are
	    /// main nodes.
	    /// </summary>
	    public bool isMainNode { get { return (getLevels() == 1); } }
	    
	    /// <summary>
	    /// Example: in the chain root, child, grandchild, great-grandchild, the great-grandchild
	    /// has depth 4 and counts as type level.
	    /// </summary>
	    public bool isTypeLevel { get { return (getLevels() >= 4); } }

	    public bool isSubGroupLevel { get { return (getLevels() >= 3); } }
        #endregion status 

	    public bool isCorrectItemLevel { get { return isTypeLevel; } }
	
	    /// <summary>
	    /// Null when Model holds something other than a Classification.
	    /// </summary>
	    public Classification classificationModel { get { return Model as Classification; } }

	    /// <summary>
	    /// Returns the nearest node, starting at this one and walking up, whose model has entries
	    /// in the mapping list chosen by the type. Example: a National node with no PartClasses
	    /// whose depth-2 parent has three PartClasses returns that parent.
	    /// </summary>
	    public CRevClassificationBasicTreeItemVM mappingNode
	    {
		    get 
		    {
			    CRevClassificationBasicTreeItemVM result = null;
			    CRevClassificationBasicTreeItemVM parentItem = null;
			    TreeItemVM parentNode = null;
			    parentItem = null;
			    result = null;
			    if (classificationModel != null)
			    {
				    bool doMapping = false;
				    // SystemClassificationElec and any other value leave doMapping false, so the
				    // search always moves to the parent.
				    switch(m_classificationType)
				    {
					    case ClassificationType.NationalClassification:
						    doMapping = (classificationModel.PartClasses.Count > 0);
						    break;
					    case ClassificationType.SystemClassification:
						    doMapping = (classificationModel.CategoryIds.Count > 0);
						    break;
				    }
                    if (doMapping)
				    {
					    result = this;
				    }
				    else
				    {
					    parentNode = Parent;
					    if (parentNode != null)
					    {
						    // This cast requires every parent to be of this type; any other
						    // TreeItemVM throws InvalidCastException.
						    parentItem = (CRevClassificationBasicTreeItemVM) parentNode;
						    // The climb stops below the depth-1 node, so the top node is never
						    // returned and reaching it gives null.
						    if (!parentItem.isMainNode)
						    {
							    result = parentItem.mappingNode;
						    }
				        }
				    }
			    }
			    GC.KeepAlive(this);
			    return result;
		    }
	    }
	    #endregion contextMenuOperations

		#region commands
	    public RelayCommand removeCmd { get { return _removeCmd; } set { _removeCmd = value; } }

	    public RelayCommand CollapseAllCmd { get { return _CollapseAllCmd; } set { _CollapseAllCmd = value; } }

	    public RelayCommand ExpandAllCmd { get { return _ExpandAllCmd; } set { _ExpandAllCmd = value; } }

        /// <summary>
        /// Only the collapse and expand commands are wired here; removeCmd stays null unless a
        /// subclass or caller assigns it.
        /// </summary>
        public virtual void addCommandActions()
        {
            Action<object> action = null;

            action = new Action<object>(collapseAllCommand);
            CollapseAllCmd = new RelayCommand(action);

            action = new Action<object>(expandAllCommand);
            ExpandAllCmd = new RelayCommand(action);
        }
	    #endregion commands
        
		#region internalOperations
	    /// <summary>
	    /// Creates one child per sub-classification, in model order, and installs them all with a
	    /// single SetNodes call; an empty Classifications list leaves Nodes untouched. Each child's
	    /// constructor repeats this for its own children, so the full depth is built eagerly.
	    /// </summary>
	    public void createClassificationNodes(TreeVM owner, Classification item, int classificationType)
	    {
		    Classification subItem = null;
		    List<TreeItemVM> nodes = null;
			subItem = null;
			if (item.Classifications.Count != 0)
			{
				nodes = new List<TreeItemVM>();
				foreach(Classification subItemIter in item.Classifications)
				{
					subItem = subItemIter;
					nodes.Add(newNode(owner, this, subItem.Code, subItem.Abbreviation, subItem ,classificationType));
				}
                SetNodes(nodes);
			}
	    }

        public void createClassificationNodes(TreeVM owner, Classification item)
        {
            Classification subItem = null;
            List<TreeItemVM> nodes = null;
            subItem = null;
            if (item.Classifications.Count != 0)
            {
                nodes = new List<TreeItemVM>();
                foreach (Classification subItemIter in item.Classifications)
                {
                    subItem = subItemIter;
                    nodes.Add(newNode(owner, this, subItem.Code, subItem.Abbreviation, subItem));
                }
                SetNodes(nodes);
            }
        }

        /// <summary>
        /// Overridable factory used by createClassificationNodes, so subclasses can build derived
        /// node types; the labels come from item.Code and item.Abbreviation, not from text1 and
        /// text2.
        /// </summary>
        public virtual CRevClassificationBasicTreeItemVM newNode(TreeVM owner, CRevClassificationBasicTreeItemVM parent,
			string text1, string text2, Classification item, int classificationType)
        {
			CRevClassificationBasicTreeItemVM result = null;
			result = new CRevClassificationBasicTreeItemVM(owner, parent, item.Code, item.Abbreviation, item, classificationType);
            GC.KeepAlive(this);
			return result;
        }

        public virtual CRevClassificationBasicTreeItemVM newNode(TreeVM owner, CRevClassificationBasicTreeItemVM parent,
            string text1, string text2, Classification item)
        {
            CRevClassificationBasicTreeItemVM result = null;
            result = new CRevClassificationBasicTreeItemVM(owner, parent, item.Code, item.Abbreviation, item);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Depth-first preorder search: this node is checked first, then each child subtree in
        /// order, and the first match is returned, or null if there is none. Nodes must hold only
        /// this type, or the foreach cast throws.
        /// </summary>
        public CRevClassificationBasicTreeItemVM getItemByGuid(string guid) 
        {
			CRevClassificationBasicTreeItemVM result, itemFound, subItem;
			Classification itemClassification = null;
			subItem = null;
			itemFound = null;
			itemClassification = (Classification) Model;
			if (itemClassification.Guid.Equals(guid))
			{
				GC.KeepAlive(this);
				result = this;
			}
			else 
			{
				foreach(CRevClassificationBasicTreeItemVM subItemIter in Nodes)
				{
					subItem = subItemIter;
					itemFound = subItem.getItemByGuid(guid);
					if (itemFound != null)
					{
						GC.KeepAlive(this);
						result = itemFound;
						return result;
					}
				}
				result = null;
			}
			return result;

		}

		/// <summary>
		/// Draws random GUIDs until one matches no Guid in this node's model subtree; only that
		/// subtree is checked, not the rest of the tree.
		/// </summary>
		public string getNewGuid() 
        {
            string result = null;
			bool found;
			Classification classification = null;
			found = false;
			result = string.Empty;
			classification = (Classification) Model;
 			while (!found)
			{
				Guid guid = Guid.NewGuid();
				result = guid.ToString();
				found = !isGuidInUse(classification, result);
			}
			return result;
		}

		/// <summary>
		/// Recursive, and a null classif returns false. Once one child matches, the
		/// short-circuiting || skips the searches of the remaining children.
		/// </summary>
		public bool isGuidInUse(Classification classif, string guid)
		{
			bool result;
			Classification child = null;
			result = false;

            if (classif != null)
			{
				result = classif.Guid.Equals(guid);
				if (!result)
				{
					foreach (Classification childIter in classif.Classifications)
					{
						child = childIter;
						result = result || isGuidInUse(child, guid);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Gives every descendant of classif a fresh GUID, but not classif itself; a child's own
		/// descendants are renamed before the child. getNewGuid checks uniqueness against this
		/// node's model, whose GUIDs change as the walk goes on.
		/// </summary>
		public void replaceChildGuid(Classification classif, string guid)
		{
			Classification child = null;
			foreach(Classification childIter in classif.Classifications)
			{
				child = childIter;
				replaceChildGuid(child, guid);
				child.Guid = getNewGuid();
			}
			GC.KeepAlive(this);
		}
      
		/// <summary>
		/// Clears one mapping list on every descendant of classif and leaves classif itself
		/// unchanged; this node's type picks the list, and SystemClassificationElec clears nothing.
		/// </summary>
		public void removeChildMapping(Classification classif)
		{
			Classification child = null;
			foreach(Classification childIter in classif.Classifications)
			{
				child = childIter;
				removeChildMapping(child);
				switch(m_classificationType)
				{
					case ClassificationType.NationalClassification:
						child.CategoryIds.Clear();
						break;
					case ClassificationType.SystemClassification:
						child.PartClasses.Clear();
						break;
				}
			}
			GC.KeepAlive(this);
		}
		#endregion internalOperations
        
        /// <summary>
        /// Matches only model nodes whose Level is 4. For these, the five arguments must equal the
        /// grandparent's description, the parent's description, and the node's own Code,
        /// Description and Abbreviation. The search order and result follow getItemByGuid. Level
        /// here is the model's own value, not the view depth from getLevels.
        /// </summary>
        public CRevClassificationBasicTreeItemVM getItemByPreselection(string strClass, string codeClass, string typeCode, string type, string abbreviation)
        {
            Classification itemClassification = null;
            CRevClassificationBasicTreeItemVM result, itemFound, subItem;
            subItem = null;
            itemFound = null;
            result = null;
            itemClassification = (Classification)Model;
            if ((itemClassification.Level == 4) &&
                (strClass == itemClassification.Parent.Parent.Description) &&
                (codeClass == itemClassification.Parent.Description) &&
                (typeCode == itemClassification.Code) &&
                (type == itemClassification.Description) &&
                (abbreviation == itemClassification.Abbreviation))
            {
                GC.KeepAlive(this);
                result = this;
            }
            else
            {
                foreach (CRevClassificationBasicTreeItemVM subItemIter in Nodes)
                {
                    subItem = subItemIter;
                    itemFound = subItem.getItemByPreselection(strClass, codeClass, typeCode, type, abbreviation);
                    if (itemFound != null)
                    {
                        GC.KeepAlive(this);
                        result = itemFound;
                        return result;
                    }
                }
                result = null;
            }
            return result;

        }

        /// <summary>
        /// Both conditions must hold: a depth of at least 4 and a model flagged IsMapped.
        /// </summary>
        public virtual bool canBeSelected()
		{
			bool result = false;
            result = isCorrectItemLevel && classificationModel.IsMapped;
            GC.KeepAlive(this);
			return result;
		}

        /// <summary>
        /// Deselecting always goes through; selecting a node that fails canBeSelected is silently
        /// ignored, and the stored value stays unchanged.
        /// </summary>
        public override bool IsSelected
        {
            get
            {
                return base.IsSelected;
            }
            set
            {
                if (!value || canBeSelected())
                {
                    base.IsSelected = value;
                }
            }
        }
        
	    public void setClassificationType(int classifType)
	    {
	        m_classificationType = (CRevClassificationBasicTreeItemVM.ClassificationType) classifType;
	    }

	    #region internalCallbackOperations
        /// <summary>
        /// Acts on every item of the owning tree, not just this node's subtree; it does nothing
        /// when the node has no owner tree.
        /// </summary>
        protected void collapseAllCommand(object dmy) 
        {
			TreeItemVM item = null;
			if (OwnerTree != null)
			{
				foreach(TreeItemVM itemIter in OwnerTree.Items)
				{
					item = itemIter;
					item.SetExpandStateAllItems(false);
				}
			}
			GC.KeepAlive(this);
		}

        protected void expandAllCommand(object dmy) 
        {
			TreeItemVM item = null;
			if (OwnerTree != null)
			{
				foreach(TreeItemVM itemIter in OwnerTree.Items)
				{
					item = itemIter;
					item.SetExpandStateAllItems(true);
				}
			}
			GC.KeepAlive(this);
		}

        /// <summary>
        /// A null filter matches every node. Otherwise the base match is tried first, and then the
        /// description (Text3) is compared case-insensitively by upper-casing both strings.
        /// </summary>
        protected override bool ContainsFilterText(string filterStr)
        {
            bool result = true;
            if (filterStr != null)
            {
                result = base.ContainsFilterText(filterStr);
                if ((!result) && (Text3 != null))
                {
                    result = Text3.ToUpper().Contains(filterStr.ToUpper());
                }
            }
            GC.KeepAlive(this);
            return result;
        }
	    
		/// <summary>
		/// Casts OwnerTree, so the owner must be a CRevClassificationBasicTreeVM or this throws
		/// InvalidCastException.
		/// </summary>
		protected void setTreeChangesDone()
		{
			CRevClassificationBasicTreeVM classifTree = null;
			if (OwnerTree != null)
			{
				classifTree = (CRevClassificationBasicTreeVM) OwnerTree;
				classifTree.changesDone = true;
			}
			GC.KeepAlive(this);
		}

        /// <summary>
        /// Adds one per ancestor: starting from 1 at a node with a parent and a grandparent, levels
        /// becomes 2, then 3, and the grandparent, having no parent, returns 3.
        /// </summary>
        protected static int getLevels(TreeItemVM item, int levels)
        {
            TreeItemVM parent = null;
            parent = item.Parent;
            if (parent != null)
            {
                levels = levels + 1;
                levels = getLevels(parent, levels);
            }
            return levels;
        }

        protected int getLevels()
        {
            return getLevels(this, 1);
        }
        
        #endregion internalCallbackOperations
        #endregion treeItemOperations
        #endregion interface
    }
}
