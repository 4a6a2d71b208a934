using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
	internal abstract partial class CRevTagTool
	{
		/// <summary>
		/// Writes the tag-on-placement choice to the document's settings, where
		/// readTagOnPlacementValue reads it.
		/// </summary>
		/// <param name="rdoc">Document object.</param>
		/// <param name="cdoc">CDocument object.</param>
		protected static void saveTagOnPlacementValue(Document rdoc, CDocument cdoc)
		{
			CRevDocument revDoc = CRevDocument.get(rdoc);
			if (revDoc == null)
				throw new InvalidOperationException("CRevDocument object is not available");

			revDoc.tagOnPlacement = cdoc.tagOnPlacement;
		}

		/// <summary>
		/// The tag category of the element category; NullCategoryId when the category has none.
		/// </summary>
		protected static long getTagCategory(long category)
		{
			BuiltInCategory tagCategory = CRevCategory.tagCategory((BuiltInCategory)category);
			return (tagCategory != BuiltInCategory.INVALID) ? (long)tagCategory : NullCategoryId;
		}

		/// <summary>
		/// The part classes that products of the category can have.
		/// </summary>
		protected static List<int> getPartClasses(long category)
		{
			return CRevCategory.allowedPartClassesByCategory((BuiltInCategory)category);
		}

		/// <summary>
		/// The name of the part class, as the engine names it.
		/// </summary>
		protected static unsafe string getPartClassName(CMrvProject* project, ElementId category, int partClass)
		{
			return CRevUtil.getPartClassName(partClass);
		}

		/// <summary>
		/// The part class of the element's type (its PartTypeQpd); NullPartClassId for an element of
		/// an unknown family.
		/// </summary>
		protected static int getElementPartClass(Element element)
		{
			int partClass = new ElementBase(element).PartTypeQpd;
			return (partClass != 0) ? partClass : NullPartClassId;
		}

		/// <summary>
		/// Asks for tag family files and loads them into the document.
		/// </summary>
		/// <param name="rdoc">Document object.</param>
		/// <returns>true if a family was loaded; false otherwise.</returns>
		protected static bool loadFamily(Document rdoc)
		{
			string[] files;
			using (OpenFileDialog dlg = new OpenFileDialog())
			{
				dlg.Filter = CRevString.localStr_TODO_LOCALIZE("Family files") + " (*.rfa)|*.rfa";
				dlg.Multiselect = true;
				if (dlg.ShowDialog() != DialogResult.OK)
					return false;
				files = dlg.FileNames;
			}

			bool loaded = false;
			using (Transaction trans = new Transaction(rdoc, CRevString.localStr_TODO_LOCALIZE("Load tag")))
			{
				trans.Start();
				foreach (string file in files)
				{
					if (rdoc.LoadFamily(file))
						loaded = true;
				}

				if (loaded)
					trans.Commit();
				else
					trans.RollBack();
			}

			return loaded;
		}

		protected partial class CUpdater
		{
			/// <summary>
			/// The tag tool's updater of the add-in; its id stays the same across sessions.
			/// </summary>
			public CUpdater(AddInId addInId)
				: base(new UpdaterId(addInId, new Guid("f0ede230-3e91-4efb-885f-35de45a6b670")))
			{
			}
		}

		protected partial class CDialog2
		{
			/// <summary>
			/// Builds the dialog's controls and shows it modally.
			/// </summary>
			public DialogResult show()
			{
				initDialog();
				return ShowDialog();
			}

			/// <summary>
			/// Called when Unload tag button is clicked: unloads the selected tag type.
			/// </summary>
			protected void OnUnloadTag(object sender, EventArgs e)
			{
				CTagType tag = selectedTag();
				if (tag == null)
					return;

				if (!CRevTagTool.unloadFamilyType(document, tag.familyName, tag.name))
					return;

				//
				// Update data and controls.
				//

				CRevTagTool.updateDialogData(document, data);
				updateControls();
			}

			/// <summary>
			/// Called when Edit tag button is clicked: opens the selected tag's family in the
			/// family editor.
			/// </summary>
			protected void OnEditTag(object sender, EventArgs e)
			{
				CTagType tag = selectedTag();
				if (tag == null)
					return;

				CRevTagTool.openFamilyInEditor(document, tag.familyName);
			}

			/// <summary>
			/// Fills a Category tree view with the categories of the discipline and their part
			/// classes. The node matching the preselected element is selected (and its tree becomes
			/// the preselection, unless it is the All tree); otherwise the item last selected in the
			/// discipline is.
			/// </summary>
			/// <param name="trvCats">TreeView object.</param>
			/// <param name="discipline">The discipline of the tree.</param>
			/// <param name="element">The preselected element, or null.</param>
			protected void initCategoryTree(TreeView trvCats, Discipline discipline, Element element)
			{
				if (trvCats == null)
					throw new ArgumentException("trvCats is null");

				trvCats.Tag = discipline;
				trvCats.Nodes.Clear();

				CTaggableItem current = getCurrentItem(discipline);
				TreeNode selected = null;
				bool preselected = false;

				foreach (CTaggableItem item in m_items)
				{
					CCategory cat = item as CCategory;
					if (cat == null || !isOfDiscipline((BuiltInCategory)cat.id.GetValue(), discipline))
						continue;

					TreeNode node = new TreeNode(item.name) { Tag = item };
					trvCats.Nodes.Add(node);

					List<TreeNode> nodes = new List<TreeNode> { node };
					foreach (CTaggableItem child in item.children ?? new List<CTaggableItem>())
					{
						TreeNode subNode = new TreeNode(child.name) { Tag = child };
						node.Nodes.Add(subNode);
						nodes.Add(subNode);
					}

					updateCatTreeNode(node);

					foreach (TreeNode n in nodes)
					{
						CTaggableItem nodeItem = (CTaggableItem)n.Tag;
						// A matching part class wins over its category, which is listed first.
						if (element != null && nodeItem.matchesToElement(element))
						{
							selected = n;
							preselected = true;
						}
						else if (!preselected && current != null && areEqualItems(nodeItem, current))
						{
							selected = n;
						}
					}
				}

				if (preselected && discipline != Discipline.All && m_trvCatsPreselection == null)
					m_trvCatsPreselection = trvCats;

				if (selected != null)
					trvCats.SelectedNode = selected;
			}

			/// <summary>
			/// Whether the category is in the discipline's tree; categories of none of the three
			/// MEP disciplines are in the Other tree.
			/// </summary>
			private static bool isOfDiscipline(BuiltInCategory category, Discipline discipline)
			{
				int mask = CRevCategory.disciplineMaskByCategory(category);
				switch (discipline)
				{
					case Discipline.All:
						return true;
					case Discipline.Ventilation:
						return (mask & (int)ViewDiscipline.Mechanical) != 0;
					case Discipline.Piping:
						return (mask & (int)ViewDiscipline.Plumbing) != 0;
					case Discipline.Electrical:
						return (mask & (int)ViewDiscipline.Electrical) != 0;
					default:
						return (mask & ((int)ViewDiscipline.Mechanical | (int)ViewDiscipline.Plumbing | (int)ViewDiscipline.Electrical)) == 0;
				}
			}

			/// <summary>
			/// The tag selected in the tag list, as OnTagSelected finds it; null when none is.
			/// </summary>
			private CTagType selectedTag()
			{
				TreeNode node = m_lbxTags.Tag as TreeNode;
				if ((node == null) || (m_lbxTags.SelectedIndex < 0) || !(node.Tag is CTaggableItem))
					return null;

				return m_lbxTags.Items[m_lbxTags.SelectedIndex] as CTagType;
			}
		}
	}
}
