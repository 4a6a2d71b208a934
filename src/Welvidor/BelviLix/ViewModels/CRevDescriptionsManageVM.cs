namespace Welvidor.BelviLix.ViewModels
{
	using Autodesk.Revit.DB;
	using System;
	using WPFAPI.ViewModels;
	using WPFAPI.ViewModels.Utils;
	using WPFAPI.Utils;


	[System.Reflection.DefaultMember("Item")]
	public partial class CRevDescriptionsManageVM : CRevPrjectProductManageBaseVM
	{
		private RelayCommand browseCmdPrivate;
		private RelayCommand setDescriptionCmdPrivate;

		/// <summary>
		/// Single shared instance; finish clears it so a later open creates a fresh one.
		/// </summary>
		private static CRevDescriptionsManageVM m_instance;


		public virtual CRevInformationPanelVM descriptionInfoPanel
		{
			get { return PropertyValue<CRevInformationPanelVM>("descriptionInfoPanel"); }
			set { SetPropertyValue("descriptionInfoPanel", value); }
		}

		public virtual CRevDescriptionTreeVM descriptionTree
		{
			get { return PropertyValue<CRevDescriptionTreeVM>("descriptionTree"); }
			set { SetPropertyValue("descriptionTree", value); }
		}

		public string databasePath
		{
			get { return PropertyValue<string>("databasePath"); }
			set
			{
				// Order matters: the description tree is rebuilt from the new path before project
				// items are validated against it.
				SetPropertyValue("databasePath", value);
				createDescriptionTree();
				validateProjectTree();
				// Conflict checking only runs after the view has loaded; before that,
				// OnWindowLoaded runs the first check.
				if (m_viewLoaded)
				{
					(projectTree as CRevDescProjectTreeVM).checkConflicts();
				}
				GC.KeepAlive(this);
			}
		}

		public string descFilterString
		{
			get { return PropertyValue<string>("descFilterString"); }
			set
			{
				SetPropertyValue("descFilterString", value);
				// The placeholder search text is stored but not applied as a filter, so the tree
				// stays unfiltered while it is shown.
				if (value != m_defaultSrchTxt)
				{
					descriptionTree.ApplyFilter(value);
				}

				GC.KeepAlive(this);
			}
		}

		public RelayCommand browseCmd
		{
			get { return browseCmdPrivate; }
			set { browseCmdPrivate = value; }
		}
		public RelayCommand setDescriptionCmd
		{
			get { return setDescriptionCmdPrivate; }
			set { setDescriptionCmdPrivate = value; }
		}


		public void finish()
		{
			// Clears the singleton before disposing, so no caller can obtain an instance that is
			// being torn down.
			m_instance = null;
			IDisposable idbls = this as IDisposable;
			if (idbls != null)
			{
				idbls.Dispose();
			}
			GC.KeepAlive(this);
		}


		/// <summary>The project tree of the products, checked against the loaded database.</summary>
		public override void createProjectTree(System.Collections.Generic.List<CRevProjectItem> products)
		{
			CRevDescProjectTreeVM tree = new CRevDescProjectTreeVM();
			tree.createProjectTree(products);
			tree.database = (descriptionTree != null) ? descriptionTree.model : null;
			projectTree = tree;
		}

		/// <summary>
		/// Loads the description database (the DescriptionTool XML) from databasePath and shows it
		/// as the description tree; an unreadable or missing file gives an empty tree.
		/// </summary>
		private void createDescriptionTree()
		{
			CRevDescription root = null;
			if (System.IO.File.Exists(databasePath))
			{
				try
				{
					using (System.IO.Stream stream = System.IO.File.OpenRead(databasePath))
						root = (CRevDescription)new System.Xml.Serialization.XmlSerializer(typeof(CRevDescription)).Deserialize(stream);
				}
				catch (InvalidOperationException)
				{
					root = null;
				}
			}
			if (root == null)
				root = new CRevDescription();

			CRevDescriptionTreeVM tree = new CRevDescriptionTreeVM();
			tree.model = root;
			foreach (CRevDescription desc in root.descriptions)
				tree.Items.Add(new CRevDescriptionTreeItemVM(tree, null, desc.code, desc.shortText, desc));
			descriptionTree = tree;
		}

		/// <summary>
		/// Flags each product whose description is missing from the database or conflicts with it.
		/// </summary>
		private void validateProjectTree()
		{
			CRevDescProjectTreeVM tree = projectTree as CRevDescProjectTreeVM;
			if (tree == null || descriptionTree == null)
				return;
			tree.database = descriptionTree.model;
			foreach (CRevProjectProductBaseTreeItemVM product in tree.products)
			{
				if (product.modelItem != null)
					product.modelItem.validate(descriptionTree.model);
			}
			tree.RefreshAll();
		}

		/// <summary>Instructs the info panel to show product description</summary>
		/// <param name="product">The product whos details will be displayed</param>
		public override void setProductInfo(CRevProjectItem product)
		{
			// Clears all fields first, so selecting a non-product item or null leaves the panel
			// blank rather than stale.
			productInfoPanel.MainTopic = "";
			productInfoPanel.Info1.Text = "";
			productInfoPanel.Info2.Text = "";
			productInfoPanel.Info3.Text = "";
			if (product != null && product.isProduct)
			{
				productInfoPanel.MainTopic = product.name;
				// Assumes bimData holds code, shortText and longText for every product; a missing
				// value stops the update part-way.
				productInfoPanel.Info1.Text = product.bimData["code"].ToString();
				productInfoPanel.Info2.Text = product.bimData["shortText"].ToString();
				productInfoPanel.Info3.Text = product.bimData["longText"].ToString();
			}
			GC.KeepAlive(this);
		}


		/// <summary>This virtual method is called by WindowVM::OnWindowLoaded which must be called to execute the initial validation</summary>
		public override void OnWindowLoaded()
		{
			base.OnWindowLoaded();
			(projectTree as CRevDescProjectTreeVM).checkConflicts();
			GC.KeepAlive(this);
		}


		/// <summary>Invoked when user selects a description to link</summary>
		/// <param name="sender">The description tree</param>
		/// <param name="args">The data item corresponding to the selected description</param>
		protected void onDescriptionSelected(object sender, WPFAPI.ViewModels.Utils.TreeItemVMEventArgs args)
		{
			CRevDescriptionTreeItemVM descItem = null;
			descItem = args.Item as CRevDescriptionTreeItemVM;
			// Selections that are not description items leave the panel showing the previous
			// description.
			if (descItem != null)
			{
				descriptionInfoPanel.Info1.Text = descItem.modelItem.code;
				descriptionInfoPanel.Info2.Text = descItem.modelItem.shortText;
				descriptionInfoPanel.Info3.Text = descItem.modelItem.longText;
			}

			GC.KeepAlive(this);
		}


		/// <summary>Checks whether or not the linking button can be enabled</summary>
		/// <param name="dmy">The unused command data, required for the RelayCommand interface</param>
		/// <returns>True if the button can be clicked, false otherwise</returns>
		protected bool canSetDescriptionCmdExecute(object dmy)
		{
			// Both trees need a selection before anything else is checked.
			if (projectTree.SelectedItem == null
				|| descriptionTree.SelectedItem == null)
			{
				GC.KeepAlive(this);
				return false;
			}
			// Linking is enabled when at least one selected project item is a product; null or
			// non-product entries are skipped.
			foreach (CRevDescProjectTreeItemVM t in (projectTree as CRevDescProjectTreeVM).selection)
			{
				if (t != null && t.modelItem.isProduct)
				{
					GC.KeepAlive(this);
					return true;
				}
			}
			GC.KeepAlive(this);
			return false;
		}
	}
}
