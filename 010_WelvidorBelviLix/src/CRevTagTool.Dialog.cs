using System;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Element;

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
