/*
 * Holds a ClassificationRoot model and turns it into a single-rooted tree of
 * CRevClassificationBasicTreeItemVM nodes, whose constructors build the rest of the hierarchy. The
 * classification type must be set with setClassificationType before createClassificationTree,
 * because it goes to the root node and from there to every descendant. Nodes report edits back
 * through changesDone, and the bindable flags go through the property store.
 */
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.WPFAPI.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;

namespace Welvidor.BelviLix.ViewModels
{
    [System.Reflection.DefaultMember("Item")]
    public class CRevClassificationBasicTreeVM : TreeVM
    {
        /// <summary>
        /// Starts as an empty ClassificationRoot and is replaced by createClassificationTree, even
        /// with null.
        /// </summary>
        private ClassificationRoot _model;

        /// <summary>
        /// A plain field, so setting it raises no property change; nodes set it through
        /// setTreeChangesDone.
        /// </summary>
        private bool _changesDone;
        
        protected CRevClassificationBasicTreeItemVM.ClassificationType m_classificationType;

        public CRevClassificationBasicTreeVM()
        {
            changesDone = false;
            confirmRemove = false;
            model = new ClassificationRoot();
            // Stays true until createClassificationTree adds a root node.
            isEmptyTree = true;
        }

        public ClassificationRoot model
        {
            get { return _model; }
            set { _model = value; }
        }

        public bool changesDone
        {
            get { return _changesDone; }
            set { _changesDone = value; }
        }

        public virtual bool isEmptyTree
        {
            get { return PropertyValue<bool>("isEmptyTree"); }
            set { SetPropertyValue<bool>("isEmptyTree", value); }
        }

        public virtual bool confirmRemove
        {
            get { return PropertyValue<bool>("confirmRemove"); }
            set { SetPropertyValue<bool>("confirmRemove", value); }
        }

        public virtual MessageBoxResult warningResult
        {
            get { return PropertyValue<MessageBoxResult>("warningResult"); }
            set { SetPropertyValue<MessageBoxResult>("warningResult", value); }
        }

        /// <summary>
        /// Takes the model and builds the tree from it: one top node, the root classification,
        /// whose node builds its whole subtree in this tree's classification type.
        /// </summary>
        public void createClassificationTree(ClassificationRoot classif)
        {
            model = classif;
            List<TreeItemVM> items = new List<TreeItemVM>();
            // A null model, or a model without a root classification, yields an empty item list,
            // so isEmptyTree becomes true.
            Classification root = (classif != null) ? classif.RootClassification : null;
            if (root != null)
                items.Add(newNode(null, root.Code, root.Abbreviation, root, (int)m_classificationType));
            Items = items;
            // The view wraps the same list that Items holds.
            ItemsView = new ListCollectionView(items);
            isEmptyTree = (items.Count == 0);
        }

        public void setClassificationType(int classifType)
        {
            m_classificationType = (CRevClassificationBasicTreeItemVM.ClassificationType) classifType;
        }

        /// <summary>
        /// Typeless overload that createClassificationTree does not call; nodes it creates keep the
        /// default NationalClassification type.
        /// </summary>
        protected virtual CRevClassificationBasicTreeItemVM newNode(CRevClassificationBasicTreeItemVM parent, string text1,
            string text2, Classification item)
        {
            CRevClassificationBasicTreeItemVM result = null;
            result = new CRevClassificationBasicTreeItemVM(this, parent, item.Code, item.Abbreviation, item);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Passes this tree as the owner, so the nodes' setTreeChangesDone and their expand and
        /// collapse commands reach it.
        /// </summary>
        protected virtual CRevClassificationBasicTreeItemVM newNode(CRevClassificationBasicTreeItemVM parent, string text1,
            string text2, Classification item, int classificationType)
        {
            CRevClassificationBasicTreeItemVM result = null;
            result = new CRevClassificationBasicTreeItemVM(this, parent, item.Code, item.Abbreviation, item, classificationType);
            GC.KeepAlive(this);
            return result;
        }
    }
}
