/*
 * Base view model for a window that manages a tree of project items beside an information panel, a
 * filter box and a message box dialog. Derived classes build the tree in createProjectTree and
 * fill the panel in setProductInfo. onProductSelected passes the selected tree item's model to
 * setProductInfo. Filter text goes to the tree unless it is still the placeholder. Loading and
 * closing the window flag every tree item, at every depth, as in use or not in use.
 */
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using Welvidor.WPFAPI.ViewModels.Utils;
using System;
using System.Windows;

namespace Welvidor.BelviLix.ViewModels
{
	public abstract class CRevPrjectProductManageBaseVM : WindowVM, IConfirmOnExitVM
	{
		/// <summary>
		/// Backing field for changesDone, kept outside the PropertyValue store; the constructor
		/// starts it at false.
		/// </summary>
		private bool m_changesDone;
		protected bool m_viewLoaded;
		/// <summary>
		/// Localized placeholder for the filter box; the prjFilterString setter treats this exact
		/// text as no filter.
		/// </summary>
		protected string m_defaultSrchTxt;

		public CRevPrjectProductManageBaseVM()
		{
			m_defaultSrchTxt = CRevString.localStr(32008, "Filter text");
			changesDone = false;
			// Setting the placeholder here does not filter anything: the setter skips ApplyFilter
			// for the placeholder text, and no tree exists yet.
			prjFilterString = m_defaultSrchTxt;
			messageBoxDlg = new CRevMessageBoxVM();
			messageBoxDlg.CheckBoxVisible = true;
			GC.KeepAlive(this);
		}

		public bool changesDone
		{
			get
			{
				bool num = m_changesDone;
				return num;
			}
			set
			{
				m_changesDone = value;
			}
		}

		public virtual bool askLoseChangesOnCancel
		{
			get
			{
				bool propertyValue = PropertyValue<bool>("askLoseChangesOnCancel");
				return propertyValue;
			}
			set
			{
				SetPropertyValue("askLoseChangesOnCancel", value);
			}
		}

		public virtual MessageBoxResult cancelWarningResult
		{
			get
			{
				MessageBoxResult propertyValue = PropertyValue<MessageBoxResult>("cancelWarningResult");
				return propertyValue;
			}
			set
			{
				SetPropertyValue("cancelWarningResult", value);
			}
		}

		public virtual CRevProjectProductBaseTreeVM projectTree
		{
			get
			{
				CRevProjectProductBaseTreeVM propertyValue = PropertyValue<CRevProjectProductBaseTreeVM>("projectTree");
				return propertyValue;
			}
			set
			{
				SetPropertyValue("projectTree", value);
			}
		}

		public virtual CRevInformationPanelVM productInfoPanel
		{
			get
			{
				CRevInformationPanelVM propertyValue = PropertyValue<CRevInformationPanelVM>("productInfoPanel");
				return propertyValue;
			}
			set
			{
				SetPropertyValue("productInfoPanel", value);
			}
		}

		public virtual CRevMessageBoxVM messageBoxDlg
		{
			get
			{
				CRevMessageBoxVM propertyValue = PropertyValue<CRevMessageBoxVM>("messageBoxDlg");
				return propertyValue;
			}
			set
			{
				SetPropertyValue("messageBoxDlg", value);
			}
		}

		public string prjFilterString
		{
			get
			{
				string propertyValue = PropertyValue<string>("prjFilterString");
				return propertyValue;
			}
			set
			{
				SetPropertyValue("prjFilterString", value);
				// The value is stored first and applied only when it differs from the placeholder
				// and a tree exists. An empty string is not the placeholder, so it is passed on to
				// ApplyFilter.
				if (value != m_defaultSrchTxt)
				{
					if (projectTree != null)
					{
						projectTree.ApplyFilter(value);
					}
				}
				GC.KeepAlive(this);
			}
		}

		public abstract void createProjectTree(System.Collections.Generic.List<CRevProjectItem> products);

		/// <summary>
		/// By default OK is accepted without asking; derived classes may override this to confirm
		/// first.
		/// </summary>
		public virtual bool ConfirmOnOK()
		{
			return true;
		}

		public override void OnWindowLoaded()
		{
			base.OnWindowLoaded();
			m_viewLoaded = true;
			// Without a tree or its root items there is nothing to mark, so only the loaded flag
			// changes.
			if (projectTree == null || projectTree.Items == null)
			{
				GC.KeepAlive(this);
			}
			else
			{
				foreach (TreeItemVM ti in projectTree.Items)
				{
					setTreeItemVMState(ti, true);
				}
			}
		}

		public override void OnWindowClosed(bool result)
		{
			base.OnWindowClosed(result);
			m_viewLoaded = false;
			if (projectTree == null || projectTree.Items == null)
			{
				GC.KeepAlive(this);
			}
			else
			{
				foreach (TreeItemVM ti in projectTree.Items)
				{
					setTreeItemVMState(ti, false);
				}
			}
		}

		/// <summary>
		/// Depth-first walk that sets the flag on the item, then on each child node and all of
		/// their descendants.
		/// </summary>
		protected void setTreeItemVMState(TreeItemVM ti, bool inUse)
		{
			ti.InUse = inUse;
			foreach (TreeItemVM item in ti.Nodes)
			{
				setTreeItemVMState(item, inUse);
			}
		}

		public abstract void setProductInfo(CRevProjectItem product);

		protected void onProductSelected(object sender, TreeItemVMEventArgs args)
		{
			CRevProjectItem cRevProjectItem = null;
			TreeItemVM treeItemVM = null;
			treeItemVM = args.Item;
			cRevProjectItem = null;
			if (treeItemVM != null)
			{
				// The cast expects the tree item's Model to be a CRevProjectItem. When there is no
				// item, setProductInfo receives null.
				cRevProjectItem = (CRevProjectItem)treeItemVM.Model;
			}
			setProductInfo(cRevProjectItem);
		}
	}
}
