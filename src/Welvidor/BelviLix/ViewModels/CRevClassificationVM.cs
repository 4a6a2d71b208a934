/*
 * Decides which classification tree commands are enabled and forwards each command to the selected
 * node, the tree or the selection's parent. The enable checks all return false while InUse is
 * false, and most also need a selected item through canTreeCommandExecute. The selected item is
 * then cast to CRevClassificationTreeItemVM, so these checks assume every selectable node has that
 * type. Sorting moves the selection by an integer offset parsed from the command parameter, within
 * the bounds of its SortPriority and its sibling count. A GUID string is created once per process
 * by the static constructor and exposed as vmGuid.
 */
using System;
using System.Windows;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;

namespace Welvidor.BelviLix.ViewModels
{
	public class CRevClassificationVM : CRevClassificationBasicVM
	{
		/// <summary>
		/// OK is enabled only while in use and when the tree exists and holds at least one node.
		/// </summary>
		protected override bool canOkClickedExecute(object dmy)
		{
			if (!InUse)
			{
				return false;
			}

            // GC.KeepAlive(this), here and below, only keeps this instance reachable up to that
            // call and does not change any result.
            int okEnabled = (classificationTree != null && !classificationTree.isEmptyTree) ? 1 : 0;						
            GC.KeepAlive(this);

			return (okEnabled == 1);			
		}

		/// <summary>
		/// Remove is allowed for any selected node except the main node; removeCommand also checks
		/// the node's removeVisible flag before acting.
		/// </summary>
		protected override bool canRemoveCommandExecute(object dmy)
		{
			if (canTreeCommandExecute())
			{
				CRevClassificationTreeItemVM node_vm = (CRevClassificationTreeItemVM)classificationTree.SelectedItem;
				
				int ret = (!node_vm.isMainNode) ? 1 : 0;

				GC.KeepAlive(this);

				return (ret == 1);
			}
			else
			{
				GC.KeepAlive(this);

				return false;
			}
		}

		protected override bool canEditCommandExecute(object dmy)
		{
			return canTreeCommandExecute();
		}

		/// <summary>
		/// National trees allow a child under any selected node, system trees only under a node
		/// that is not at type level, and any other classification type never.
		/// </summary>
		protected override bool canAddChildCommandExecute(object dmy)
		{
			bool canAdd = false;

			switch (m_classificationType)
			{
				case CRevClassificationBasicTreeItemVM.ClassificationType.NationalClassification:
					canAdd = canTreeCommandExecute();

					break;
				case CRevClassificationBasicTreeItemVM.ClassificationType.SystemClassification:
					if (canTreeCommandExecute())
					{
						CRevClassificationTreeItemVM node_vm = (CRevClassificationTreeItemVM)classificationTree.SelectedItem;

                        int val = (!node_vm.isTypeLevel) ? 1 : 0;

						canAdd = (val == 1);
					}

					break;
				default:
					break;
			}

            GC.KeepAlive(this);
			
			return canAdd;
		}

		/// <summary>
		/// Duplicate, map category and add properties mirror the selected node's own visibility
		/// flags.
		/// </summary>
		protected override bool canDuplicateCommandExecute(object dmy)
		{
			if (canTreeCommandExecute())
			{
				CRevClassificationTreeItemVM node_vm = (CRevClassificationTreeItemVM)classificationTree.SelectedItem;

				bool val = node_vm.duplicateVisible;

				GC.KeepAlive(this);

				return val;
			}
			else
			{
				GC.KeepAlive(this);
				return false;
			}
		}

		/// <summary>
		/// In an empty tree there is no selection, so New is enabled without one to create the
		/// first node; otherwise New adds a sibling of the selection and is refused on the main
		/// node.
		/// </summary>
		protected override bool canNewCommandExecute(object dmy)
		{
			if (!InUse)
			{
				return false;
			}
						
            // This test must come before canTreeCommandExecute, which would return false for an
            // empty tree because nothing is selected.
            if (classificationTree != null && classificationTree.isEmptyTree == true)
			{
				GC.KeepAlive(this);
				return true;
			}
			else if (canTreeCommandExecute())
			{
				CRevClassificationTreeItemVM node_vm = (CRevClassificationTreeItemVM)classificationTree.SelectedItem;

                int val = (!node_vm.isMainNode) ? 1 : 0;

				GC.KeepAlive(this);

				return (val == 1);
			}
			else
			{
				GC.KeepAlive(this);
				return false;
			}
		}

		protected override bool canMapCategoryCommandExecute(object dmy)
		{
			if (canTreeCommandExecute())
			{
				CRevClassificationTreeItemVM node_vm = (CRevClassificationTreeItemVM)classificationTree.SelectedItem;

				bool val = node_vm.mapPartClassesVisible;
				
				GC.KeepAlive(this);

				return val;
			}
			else
			{
				GC.KeepAlive(this);
				return false;
			}
		}

		protected override bool canAddPropsCommandExecute(object dmy)
		{
			if (canTreeCommandExecute())
			{
				CRevClassificationTreeItemVM node_vm = (CRevClassificationTreeItemVM)classificationTree.SelectedItem;

				bool val = node_vm.additionalPropsVisible;

				GC.KeepAlive(this);

				return val;
			}
			else
			{
				GC.KeepAlive(this);
				return false;
			}
		}

		/// <summary>
		/// With no selection, or when the node's removeVisible flag is false, nothing happens.
		/// </summary>
		protected override void removeCommand(object dmy)
		{
			if (classificationTree.SelectedItem != null)
			{
				CRevClassificationTreeItemVM node_vm = (CRevClassificationTreeItemVM)classificationTree.SelectedItem;

				if (node_vm.removeVisible)
				{
					node_vm.removeCommand(dmy);
				}
			}

			GC.KeepAlive(this);
		}

		protected override void editCommand(object dmy)
		{
            // Unlike the other handlers, this one also tolerates a null tree.
            int visible = (classificationTree != null && classificationTree.SelectedItem != null) ? 1 : 0;
            
            if (visible == 1)
			{
				CRevClassificationTreeItemVM node_vm = (CRevClassificationTreeItemVM)classificationTree.SelectedItem;
				node_vm.editCommand(dmy);
			}

			GC.KeepAlive(this);
		}

		protected override void addChildCommand(object dmy)
		{
			if (classificationTree.SelectedItem != null)
			{
				CRevClassificationTreeItemVM node_vm = (CRevClassificationTreeItemVM)classificationTree.SelectedItem;
				node_vm.addChildCommand(dmy);
			}

			GC.KeepAlive(this);
		}

		protected override void duplicateCommand(object dmy)
		{
			if (classificationTree.SelectedItem != null)
			{
				CRevClassificationTreeItemVM node_vm = (CRevClassificationTreeItemVM)classificationTree.SelectedItem;
				node_vm.duplicateCommand(dmy);
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// An empty tree gets its first node from the tree itself; otherwise the new node is added
		/// as a child of the selection's parent, so a selection without a parent adds nothing.
		/// </summary>
		protected override void addNewCommand(object dmy)
		{
			if (classificationTree != null && classificationTree.isEmptyTree == true)
			{
				CRevClassificationTreeVM tree_vm = (CRevClassificationTreeVM)classificationTree;
				tree_vm.addCommand(dmy);
			}
			else if (classificationTree != null && classificationTree.SelectedItem != null)
			{
				if (classificationTree.SelectedItem.Parent != null)
				{
					CRevClassificationTreeItemVM tree_vm = (CRevClassificationTreeItemVM)classificationTree.SelectedItem.Parent;
					tree_vm.addChildCommand(dmy);
				}
			}

			GC.KeepAlive(this);
		}

		protected override void mapCategoryCommand(object dmy)
		{
			if (classificationTree.SelectedItem != null)
			{
				CRevClassificationTreeItemVM node_vm = (CRevClassificationTreeItemVM)classificationTree.SelectedItem;
				// The command parameter is not passed on; the node receives null.
				node_vm.mapPartclassesCommand(null);
			}

			GC.KeepAlive(this);
		}

		protected override void addPropsCommand(object dmy)
		{
			if (classificationTree.SelectedItem != null)
			{
				CRevClassificationTreeItemVM node_vm = (CRevClassificationTreeItemVM)classificationTree.SelectedItem;
				node_vm.additionalPropsCommand(null);
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Shared by most enable checks: in use and something selected in the tree.
		/// </summary>
		protected override bool canTreeCommandExecute()
		{
			if (!InUse)
			{
				return false;
			}
			else
			{
				bool selected = classificationTree.SelectedItem != null;

				GC.KeepAlive(this);

				return selected;
			}
		}

		/// <summary>
		/// The parameter is converted with ToString and parsed as an int, so both the string "1"
		/// and a boxed 1 give an offset of 1; text that does not parse does nothing.
		/// </summary>
		protected void sortCommand(object sortDirParam)
		{
            if (sortDirParam == null)
            {
                return;
            }

			int sortDir = 0;
            bool direction = Int32.TryParse(sortDirParam.ToString(), out sortDir);
			if (direction == true)
			{
				CRevClassificationTreeVM tree_vm = classificationTree as CRevClassificationTreeVM;
				if (tree_vm != null)
				{
					tree_vm.moveCurrentItem(sortDir);
				}
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Sorting needs all of these: in use, a non-null and parsable parameter, an editable view,
		/// a selected node whose Model is a Classification, and a parent node.
		/// </summary>
		protected bool canSortCommandExecute(object sortDirParam)
		{
			if (!InUse)
			{
				return false;
			}

			if (sortDirParam == null)
			{
				return false;
			}

            if (isEditable == false)
            {
                return false;
            }

			int sortDir = 0;
			bool direction = Int32.TryParse(sortDirParam.ToString(), out sortDir);
			if (direction == true)
			{
				TreeItemVM selected_node_vm = classificationTree.SelectedItem;
										
				Welvidor.BelviLix.Common.Data.Serialization.Classification selected_node_classification = selected_node_vm != null ? selected_node_vm.Model as Welvidor.BelviLix.Common.Data.Serialization.Classification : null;
				
				if (selected_node_classification == null)
				{
					GC.KeepAlive(this);

					return false;
				}
							
				if (selected_node_vm.Parent == null)
				{
					GC.KeepAlive(this);

					return false;
				}
                
                // A positive offset counts as forward; zero and negative offsets take the backward
                // bound check.
                int dir = (sortDir > 0) ? 1 : 0;
									
				bool direcion_forward = (dir == 1);

                // Example: a node with SortPriority 2 among 3 siblings and offset +1 gives 3 >= 3,
                // so it is refused; with offset -1 it gives 1, which is allowed.
                if (direcion_forward == true && (selected_node_classification.SortPriority + sortDir >= selected_node_vm.Parent.Nodes.Count))
				{
					GC.KeepAlive(this);

					return false;
				}
				else if (direcion_forward == false && (selected_node_classification.SortPriority + sortDir < 0))
				{
					GC.KeepAlive(this);

					return false;
				}

				return true;
			}
			else
			{
				return false;
			}
		}


		/// <summary>
		/// Fixed for the life of the process by the static constructor, so it is the same for every
		/// instance.
		/// </summary>
		public static string vmGuid
		{
			get { return m_VmId; }
		}

		public RelayCommand newCmd { get; set; }
		public RelayCommand editCmd { get; set; }
		public RelayCommand addChildCmd { get; set; }
		public RelayCommand duplicateCmd { get; set; }
		public RelayCommand mapCategoryCmd { get; set; }
		public RelayCommand addPropsCmd { get; set; }
		public RelayCommand itemUpCommand { get; set; }
		public RelayCommand itemDownCommand { get; set; }
				
		public virtual CRevEditClassificationVM editDlg
		{
			get { return PropertyValue<CRevEditClassificationVM>("editDlg"); }
			set { SetPropertyValue("editDlg", value); }
		}

		public virtual CRevClassificationMapVM mapDlg
		{
			get { return PropertyValue<CRevClassificationMapVM>("mapDlg"); }
			set { SetPropertyValue("mapDlg", value); }
		}

		public virtual CRevSystemClassificationMapVM sysMapDlg
		{
			get { return PropertyValue<CRevSystemClassificationMapVM>("sysMapDlg"); }
			set { SetPropertyValue("sysMapDlg", value); }
		}

		public virtual bool askLoseChangesOnCancel
		{
			get { return PropertyValue<bool>("askLoseChangesOnCancel"); }
			set { SetPropertyValue("askLoseChangesOnCancel", value); }
		}

		public virtual MessageBoxResult cancelWarningResult
		{
			get { return PropertyValue<MessageBoxResult>("cancelWarningResult"); }
			set { SetPropertyValue("cancelWarningResult", value); }
		}

		public CRevClassificationPropertiesMngr propertyMngr { get { return m_propMgr; } }
		
		/// <summary>
		/// Runs the base selection handling first, then asks the newly selected node to update its
		/// mapped node; items of other types are skipped.
		/// </summary>
		public override void onClassificationSelected(object sender, TreeItemVMEventArgs args)
		{
			base.onClassificationSelected(sender, args);

			CRevClassificationTreeItemVM node_vm = args.Item as CRevClassificationTreeItemVM;
			if (node_vm != null)
			{
				node_vm.updateSelectedMappedNode();
			}

			GC.KeepAlive(this);
		}



		protected static string m_VmId;

		protected CRevClassificationPropertiesMngr m_propMgr;

		public CRevClassificationVM()
		{
		}

		/// <summary>
		/// Runs once per process before first use of the type, giving m_VmId a fresh GUID string.
		/// </summary>
		static CRevClassificationVM()
		{
			Guid id = System.Guid.NewGuid();
			m_VmId = id.ToString();
		}
	}
}
