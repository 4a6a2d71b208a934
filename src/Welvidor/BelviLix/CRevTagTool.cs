using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;
using Welvidor.BelviLix.Common.Element;
using Form = System.Windows.Forms.Form;
using ComboBox = System.Windows.Forms.ComboBox;
using TextBox = System.Windows.Forms.TextBox;

namespace Welvidor.BelviLix
{
	internal abstract partial class CRevTagTool
	{
		/// <summary>
		/// The category identifier for null category.
		/// </summary>
		protected const long NullCategoryId = -1;

		/// <summary>
		/// The part class identifier for null part class.
		/// </summary>
		protected const int NullPartClassId = -1;

		/// <summary>
		/// Dictionary that maps each Document to its corresponding document-specific object (CDocument).
		/// </summary>
		protected static Dictionary<Document, CDocument> sm_docs = new Dictionary<Document, CDocument>();

		/// <summary>
		/// The updater object.
		/// </summary>
		protected static CUpdater sm_updater = null;

		/// <summary>
		/// The exsting storage schema
		/// </summary>
		protected static Autodesk.Revit.DB.ExtensibleStorage.Schema sm_schemaMain = null;

		/// <summary>
		/// The UIApplication object.
		/// </summary>
		protected static UIApplication sm_UIApp = null;

		/// <summary>
		/// The TMP file count.
		/// </summary>
		protected static int sm_tmpFileCount = 0;

		#region Initialization

		/// <summary>
		/// Static initialization method.
		/// </summary>
		/// <param name="addInId">Installed application add-in ID.</param>
		public static void init(AddInId addInId)
		{
			//
			// INPUT VERIFICATION: Check that init() hasn't been called more than once.
			//

			if (sm_updater != null)
				throw new InvalidOperationException("Updater object already exists");

			//
			// Create and register the updater object.
			//

			sm_updater = new CUpdater(addInId);
			sm_updater.registerUpdater();
		}

		/// <summary>
		/// Static termination method.
		/// </summary>
		public static void close()
		{
			//
			// Unregister and destroy updater object.
			//

			if (sm_updater != null)
			{
				sm_updater.unRegisterUpdater();
				sm_updater = null;
			}
		}

		/// <summary>
		/// Initializes document specific objects when document is being opened.
		/// </summary>
		/// <param name="doc">Document object that is being opened.</param>
		public static void openDocument(Document doc)
		{
			// Opening a document always creates a new CDocument, replacing any existing one, and
			// then loads the stored settings into it.
			CDocument cdoc = null;

			//
			// INPUT VERIFICATION: Check that the input argument isn't null.
			//

			if (doc == null)
				throw new ArgumentException("rdoc is null");

			//
			// Create document object and read tag configuration from the file.
			//

			cdoc = createDocument(doc);
			if (cdoc == null)
				throw new InvalidOperationException("Document object is not available");

			loadDocumentData(doc, cdoc);
			CDialog2.onOpenDocument(doc);
		}

		/// <summary>
		/// Deletes document specific objects when document is being closed.
		/// </summary>
		/// <param name="doc">Document object that is being closed.</param>
		public static void closeDocument(Document doc)
		{
			//
			// INPUT VERIFICATION: Check that the input argument isn't null.
			//

			if (doc == null)
				throw new ArgumentException("rdoc is null");

			//
			// Delete document object, cleaning up any unsaved tag configuration.
			//

			CDialog2.onCloseDocument(doc);
			deleteDocument(doc);
		}

		#endregion

		#region Public interface

		/// <summary>
		/// Runs the Edit Tag Settings dialog.
		/// </summary>
		/// <param name="doc">Document object.</param>
		public static unsafe void editConfiguration(Document doc)
		{
			//
			// INPUT VERIFICATION: Check that the input argument isn't null.
			//

			if (doc == null)
				throw new ArgumentException("doc is null");

			//
			// Create document object if one doesn't exist yet.
			//

			CDocument cdoc = getDocument(doc);
			// The configuration dialog can run before openDocument was called for this document.
			// In that case an empty configuration is used instead of the stored one.
			if (cdoc == null)
			{
				cdoc = createDocument(doc);
				if (cdoc == null)
					throw new InvalidOperationException("Document object is not available");
			}

			//
			// Get CRevDocument object.
			//

			CRevDocument cRevDoc = CRevDocument.get(doc);
			if (cRevDoc == null)
				throw new InvalidOperationException("CRevDocument object is not available");

			//
			// Notify CRevDocument about starting transaction
			//

			if (!Module1.kso(cRevDoc.datasetProject(), 1))
				return;

			//
			// Prepare dialog data, open and show the dialog.
			//

			List<CTaggableItem> data = prepareDialogData(doc, cdoc);

			CDialog2 dlg = new CDialog2(doc, data, cdoc.tagsEnabled);
			
			if (dlg.show() != DialogResult.OK)
			{
				//
				// If cancelled, end transaction and return.
				//

				Module1.ksp(cRevDoc.datasetProject(), 1);
				return;
			}

			//
			// Apply changes to data and document.
			//

			applyDialogData(doc, cdoc, data, dlg.tagsEnabled, dlg.tagOnPlacement);

			//
			// Notify CRevDocument that transaction can be ended.
			//

			Module1.ksp(cRevDoc.datasetProject(), 1);

			//
			// Write configuration to the data file.
			//

			saveDocumentData(doc, cdoc);
		}

		/// <summary>
		/// Stores the UIApplication object for future use.
		/// </summary>
		/// <param name="UIApp">UIApplication object.</param>
		public static void setObjects(UIApplication UIApp)
		{
			sm_UIApp = UIApp;
		}

		/// <summary>
		/// Enables the updating mechanism.
		/// </summary>
		public static void enableUpdater()
		{
			if (sm_updater != null)
				sm_updater.addTriggers();
		}

		/// <summary>
		/// Disables the updating mechanism.
		/// </summary>
		public static void disableUpdater()
		{
			if (sm_updater != null)
				sm_updater.removeAllTriggers();
		}

		#endregion

		#region Document specific objects

		/// <summary>
		/// Creates and initializes documeng specific objects.
		/// </summary>
		/// <param name="rdoc">Document object.</param>
		/// <returns>CDocument object.</returns>
		protected static CDocument createDocument(Document rdoc)
		{
			//
			// INPUT VERIFICATION
			//

			if (rdoc == null)
				throw new ArgumentException("rdoc is null");

			CDocument cdoc = new CDocument();

			// A second call for the same Document replaces the existing CDocument, dropping its
			// configuration.
			sm_docs[rdoc] = cdoc;

			return cdoc;
		}

		/// <summary>
		/// Removes document specific objects from internal map.
		/// </summary>
		/// <param name="rdoc">Document object.</param>
		protected static void deleteDocument(Document rdoc)
		{
			//
			// INPUT VERIFICATION
			//

			if (rdoc == null)
				throw new ArgumentException("rdoc is null");

			sm_docs.Remove(rdoc);
		}

		/// <summary>
		/// Tries to retrieve the CDocument object that matches the document.
		/// </summary>
		/// <param name="rdoc">Document object.</param>
		/// <returns>CDocument object.</returns>
		/// <exception cref="ArgumentException">
		/// Thrown if the input parameters has invalid value.
		/// </exception>
		/// <remark>Returns null if CDocument object isn't found.</remark>
		protected static CDocument getDocument(Document rdoc)
		{
			//
			// INPUT VERIFICATION
			//

			if (rdoc == null)
				throw new ArgumentException("rdoc is null");

			//
			// Check the map.
			//

			CDocument cdoc = null;
			// A null value stored in the map is treated the same as a missing entry.
			return (sm_docs.TryGetValue(rdoc, out cdoc) && cdoc != null) ? cdoc : null;
		}

		#endregion

		#region Data management

		protected class CTagType
		{
			protected string m_familyName;
			protected string m_name;

			/// <summary>
			/// Class constructor.
			/// </summary>
			/// <param name="familyName">Family type name.</param>
			/// <param name="name">Tag type name.</param>
			public CTagType(string familyName, string name)
			{
				//
				// INPUT VERIFICATION
				//

				if (string.IsNullOrEmpty(familyName))
					throw new ArgumentException("familyName");

				if (string.IsNullOrEmpty(name))
					throw new ArgumentException("name");

				m_familyName = familyName;
				m_name = name;
			}

			public string familyName
			{
				get
				{
					return m_familyName;
				}

				set
				{
					m_familyName = value;
				}
			}

			public string name
			{
				get
				{
					return m_name;
				}

				set
				{
					m_name = value;
				}
			}

			public string fullName
			{
				get
				{
					try
					{
						return m_familyName + ", " + m_name;
					}
					finally
					{
						// The KeepAlive calls throughout these classes keep this object reachable
						// until the method has finished.
						GC.KeepAlive(this);
					}
				}
			}

			#region Operators

			public static bool isEqual(CTagType o1, CTagType o2)
			{
				//
				// INPUT VALIDATION
				//

				if (o1 == null)
					throw new ArgumentException("o1 is null");

				if (o2 == null)
					throw new ArgumentException("o2 is null");

				if (ReferenceEquals(o1, o2))
					return true;

				// Names are compared with the current culture and case sensitivity, so "Tag" and
				// "tag" count as different tag types.
				if (string.Compare(o1.name, o2.name, StringComparison.CurrentCulture) != 0)
					return false;

				if (string.Compare(o1.familyName, o2.familyName, StringComparison.CurrentCulture) != 0)
					return false;

				return true;
			}
			#endregion
		}

		protected abstract class CTaggableItem
		{
			protected string m_name;
			protected CTaggableItem m_parent;
			protected List<CTaggableItem> m_children;
			protected long m_tagCategory;
			protected List<CTagType> m_tagsAvailable;
			protected CTagType m_tag;

			/// <summary>
			/// Class constructor.
			/// </summary>
			/// <param name="name">The name.</param>
			/// <param name="parent">The parent item.</param>
			/// <param name="children">List of items.</param>
			/// <param name="tagCategory">Tag category Id.</param>
			/// <param name="tagsAvailable">List of available tags.</param>
			/// <param name="tag">Overriden tag.</param>
			public CTaggableItem(string name, CTaggableItem parent, IList<CTaggableItem> children, long tagCategory, IList<CTagType> tagsAvailable, CTagType tag)
			{
				//
				// INPUT VALIDATION
				//

				if (string.IsNullOrEmpty(name))
					throw new ArgumentException("name");

				if (tagCategory == NullCategoryId)
					throw new ArgumentException("tagCategory");

				//
				// Construct object.
				//

				m_name = name;
				m_parent = parent;
				m_children = new List<CTaggableItem>();
				m_tagCategory = tagCategory;
				m_tagsAvailable = null;
				m_tag = tag;

				//
				// Copy elements of the given list into a new list.
				//

				if (children != null)
				{
					foreach (CTaggableItem child in children)
					{
						if (child == null)
							throw new ArgumentException("Null element in children collection.");

						m_children.Add(child);
					}
				}

				//
				// Copy the available tags into a new list.
				//

				if (tagsAvailable != null)
				{
					m_tagsAvailable = new List<CTagType>();
					foreach (CTagType tag1 in tagsAvailable)
					{
						if (tag1 == null)
							throw new ArgumentException("Invalid element in tagsAvailable collection.");

						m_tagsAvailable.Add(tag1);
					}
				}

				GC.KeepAlive(this);
			}

			public string name
			{
				get
				{
					return m_name;
				}
			}

			public CTaggableItem parent
			{
				get
				{
					return m_parent;
				}
			}

			public IList<CTaggableItem> children
			{
				get
				{
					return m_children;
				}
			}

			public long tagCategory
			{
				get
				{
					return m_tagCategory;
				}
			}

			public IList<CTagType> tagsAvailable
			{
				get
				{
					return m_tagsAvailable;
				}

				set
				{
					m_tagsAvailable = null;

					// A null list means the item takes its tags from its parent, so the override
					// is cleared as well.
					if (value == null)
					{
						m_tag = null;
						return;
					}

					m_tagsAvailable = new List<CTagType>();

					foreach (CTagType tag in value)
					{
						if (tag == null)
							throw new ArgumentException("Invalid element in tagsAvailable collection.");

						m_tagsAvailable.Add(tag);
					}

					// An override that is missing from the new list is cleared, so the override
					// never points to an unavailable tag.
					if (m_tag != null)
					{
						bool found = false;

						foreach (CTagType tag in m_tagsAvailable)
						{
							if (CTagType.isEqual(m_tag, tag))
							{
								found = true;
								break;
							}
						}

						if (!found)
							m_tag = null;
					}
				}
			}

			public CTagType tag
			{
				get
				{
					return m_tag;
				}

				set
				{
					m_tag = value;
				}
			}

			public void addChild(CTaggableItem child)
			{
				//
				// INPUT VALIDATION
				//

				if (child == null)
					throw new ArgumentNullException("child");

				//
				// Add the element.
				//

				if (m_children == null)
					m_children = new List<CTaggableItem>();

				m_children.Add(child);

				GC.KeepAlive(this);
			}

			/// <summary>
			/// Walks up parents until an item that has its own list is found. A root without a list
			/// returns an empty list instead of null.
			/// </summary>
			public IList<CTagType> getTagsAvailable()
			{
				if (tagsAvailable != null)
					return tagsAvailable;

				if (parent == null)
					return new List<CTagType>();

				IList<CTagType> tags = parent.getTagsAvailable();

				GC.KeepAlive(this);

				return tags;
			}

			/// <summary>
			/// Determines whether the tagging criteria of this item matches to the given element.
			/// </summary>
			/// <param name="element">Element object.</param>
			/// <returns>true if matches; otherwise, false.</returns>
			public abstract bool matchesToElement(Autodesk.Revit.DB.Element element);
		}

		protected class CCategory : CTaggableItem
		{
			protected ElementId m_id;

			/// <summary>
			/// Class constructor.
			/// </summary>
			public CCategory(string name, CTaggableItem parent, IList<CTaggableItem> children, long tagCategory, IList<CTagType> tagsAvailable, CTagType tag, ElementId id)
				: base(name, parent, children, tagCategory, tagsAvailable, tag)
			{
				//
				// INPUT VALIDATION
				//

				if (id == null)
					throw new ArgumentNullException("id");

				//
				// Construct object
				//

				m_id = id;
			}

			public ElementId id
			{
				get
				{
					return m_id;
				}
			}

			/// <summary>
			/// The element matches when its category id equals this category's id.
			/// </summary>
			public override bool matchesToElement(Autodesk.Revit.DB.Element element)
			{
				if (element == null)
					return false;

				//
				// Check the category.
				//

				if (id.GetValue() != element.CategoryOf64())
				{
					GC.KeepAlive(this);
					return false;
				}

				return true;
			}
		}

		protected class CPartClass : CTaggableItem
		{
			protected int m_id;

			/// <summary>
			/// Class constructor.
			/// </summary>
			public CPartClass(string name, CTaggableItem parent, IList<CTaggableItem> children, long tagCategory, IList<CTagType> tagsAvailable, CTagType tag, int id)
				: base(name, parent, children, tagCategory, tagsAvailable, tag)
			{
				m_id = id;
			}

			public int id
			{
				get
				{
					return m_id;
				}
			}

			/// <summary>
			/// The element matches only when the part class matches and the parent category matches
			/// too. A part class without a parent never matches.
			/// </summary>
			public override bool matchesToElement(Autodesk.Revit.DB.Element element)
			{
				if (element == null)
					return false;

				//
				// Check the part class.
				//

				if (id != CRevTagTool.getElementPartClass(element))
				{
					GC.KeepAlive(this);
					return false;
				}

				//
				// Check the parent.
				//

				CTaggableItem parent = this.parent;
				if (parent == null)
					return false;
				
				if (!parent.matchesToElement(element))
				{
					GC.KeepAlive(this);
					return false;
				}

				return true;
			}
		}

		protected class CDiscipline
		{
			protected int m_id;
			protected List<CTaggableItem> m_items;

			/// <summary>
			/// Class constructor.
			/// </summary>
			public CDiscipline(int id, IList<CTaggableItem> items)
			{
				//
				// Construct object.
				//

				m_id = id;
				m_items = new List<CTaggableItem>();

				//
				// Copy elements.
				//

				if (items != null)
				{
					foreach (CTaggableItem item in items)
					{
						if (item == null)
							throw new ArgumentException("Null element in items collection");

						m_items.Add(item);
					}
				}

				GC.KeepAlive(this);
			}

			/// <summary>
			/// Adds a new item to collection.
			/// </summary>
			/// <param name="item">CTaggableItem object.</param>
			public void addItem(CTaggableItem item)
			{
				//
				// INPUT VALIDATION
				//

				if (item == null)
					throw new ArgumentNullException("item");

				//
				// Add the item.
				//

				m_items.Add(item);

				GC.KeepAlive(this);
			}

			public int id
			{
				get
				{
					return m_id;
				}
			}

			public IList<CTaggableItem> items
			{
				get
				{
					return m_items;
				}
			}
		}

		protected class CTagInfo
		{
			protected long m_category;
			protected int m_partClassId;
			protected string m_tagFamily;
			protected string m_tagType;

			/// <summary>
			/// Class constructor.
			/// </summary>
			/// <param name="category">Category, >= 0 (NullCategoryId not allowed).</param>
			/// <param name="partClassId">Part class ID, -1 allowed.</param>
			/// <param name="tagFamily">Tag family name, not null.</param>
			/// <param name="tagType">Tag type name, not null.</param>
			public CTagInfo(long category, int partClassId, string tagFamily, string tagType)
			{
				//
				// INPUT VERIFICATION
				//

				if (category == NullCategoryId)
					throw new ArgumentException("category is invalid");

				if (string.IsNullOrEmpty(tagFamily))
					throw new ArgumentException("tagFamily is null or empty");

				if (string.IsNullOrEmpty(tagType))
					throw new ArgumentException("tagType is null or empty");

				//
				// Construct object
				//

				m_category = category;
				m_partClassId = partClassId;
				m_tagFamily = tagFamily;
				m_tagType = tagType;
			}

			public long category
			{
				get
				{
					return m_category;
				}
			}

			public int partClassId
			{
				get
				{
					return m_partClassId;
				}
			}

			public string tagFamily
			{
				get
				{
					return m_tagFamily;
				}
			}

			public string tagType
			{
				get
				{
					return m_tagType;
				}
			}
		}

		protected class CTagConfig
		{
			protected Dictionary<long, Dictionary<int, CTagInfo>> m_tags;

			/// <summary>
			/// Class constructor.
			/// </summary>
			public CTagConfig()
			{
				//
				// Create dictionary.
				//

				m_tags = new Dictionary<long, Dictionary<int, CTagInfo>>();
			}

			/// <summary>
			/// Finds the tag defined for the given category and part class.
			/// </summary>
			/// <param name="category">Category, >= 0.</param>
			/// <param name="partClassId">Part class ID.</param>
			/// <returns>CTagInfo object, or null if not defined.</returns>
			/// <exception cref="ArgumentException">
			/// Thrown if category is invalid (-1 or less).
			/// </exception>
			public CTagInfo findTag(long category, int partClassId)
			{
				//
				// INPUT VERIFICATION
				//

				if (category == NullCategoryId)
					throw new ArgumentException("category is invalid");

				//
				// Try to find the tag info.
				//

				Dictionary<int, CTagInfo> partMap = null;
				if (!m_tags.TryGetValue(category, out partMap) || (partMap == null))
				{
					GC.KeepAlive(this);
					return null;
				}

				CTagInfo info = null;
				if (!partMap.TryGetValue(partClassId, out info) || (info == null))
				{
					GC.KeepAlive(this);
					return null;
				}
				return info;
			}

			/// <summary>
			/// Looks up an exact category and part class entry first, then falls back to the
			/// category-wide entry stored under NullPartClassId. Example: when category 7 has only
			/// a -1 entry, asking for part class 12 returns that entry.
			/// </summary>
			public CTagInfo findEffectiveTag(long category, int partClassId)
			{
				//
				// INPUT VERIFICATION
				//

				if (category == NullCategoryId)
					throw new ArgumentException("category is invalid");

				//
				// Try to find the tag info.
				//

				Dictionary<int, CTagInfo> partMap = null;
				if (!m_tags.TryGetValue(category, out partMap) || (partMap == null))
				{
					GC.KeepAlive(this);
					return null;
				}

				CTagInfo info = null;

				if (partMap.TryGetValue(partClassId, out info) && (info != null))
				{
					GC.KeepAlive(this);
					return info;
				}

				// A category-level request has no further fallback, so null is returned.
				if (partClassId == NullPartClassId)
					return null;

				info = null;
				if (partMap.TryGetValue(NullPartClassId, out info) && (info != null))
				{
					GC.KeepAlive(this);
					return info;
				}
				return null;
			}

			public void clear()
			{
				//
				// Clear dictionary.
				//

				m_tags = new Dictionary<long, Dictionary<int, CTagInfo>>();
			}

			/// <summary>
			/// Sets the tag for the given category and part class.
			/// </summary>
			/// <param name="category">Category, >= 0.</param>
			/// <param name="partClassId">Part class ID.</param>
			/// <param name="tag">CTagInfo object.</param>
			/// <exception cref="ArgumentException">
			/// Thrown if category is invalid (-1 or less)
			/// </exception>
			public void addTag(long category, int partClassId, CTagInfo tag)
			{
				//
				// INPUT VERIFICATION
				//

				if (category == NullCategoryId)
					throw new ArgumentException("category is invalid");

				if (tag == null)
					throw new ArgumentException("tag is null");

				//
				// Store the given tag.
				//

				Dictionary<int, CTagInfo> partMap = null;
				if (!m_tags.TryGetValue(category, out partMap) || (partMap == null))
				{
					partMap = new Dictionary<int, CTagInfo>();
					m_tags[category] = partMap;
				}

				// A second tag for the same category and part class replaces the first one.
				partMap[partClassId] = tag;

				GC.KeepAlive(this);
			}

			public IList<CTagInfo> getAllTags()
			{
				List<CTagInfo> list = new List<CTagInfo>();

				foreach (Dictionary<int, CTagInfo> partMap in m_tags.Values)
				{
					if (partMap == null)
						continue;

					foreach (CTagInfo info in partMap.Values)
					{
						if (info == null)
							continue;

						// Copies are returned, so callers cannot change the stored entries through
						// the list.
						list.Add(new CTagInfo(info.category, info.partClassId, info.tagFamily, info.tagType));
					}
				}

				GC.KeepAlive(this);
				return list;
			}
		}

		protected class CDocument
		{
			protected bool m_tagsEnabled;
			protected bool m_tagOnPlacement;
			protected CTagConfig m_tagConfig;

			/// <summary>
			/// Class constructor.
			/// </summary>
			public CDocument()
			{
				//
				// Construct object.
				//

				m_tagsEnabled = false;
				m_tagConfig = new CTagConfig();
			}

			public bool tagsEnabled
			{
				get
				{
					return m_tagsEnabled;
				}

				set
				{
					m_tagsEnabled = value;
				}
			}

			public bool tagOnPlacement
			{
				get
				{
					return m_tagOnPlacement;
				}

				set
				{
					m_tagOnPlacement = value;
				}
			}

			public CTagConfig tagConfig
			{
				get
				{
					return m_tagConfig;
				}
			}
		}

		#endregion

		#region Dialog implementations

		protected class CDialog : Form
		{
			// System.Windows.Forms objects.
			protected Document m_doc;
			protected List<CTaggableItem> m_items;
			protected ComboBox m_cboCat;
			protected ComboBox m_cboPartClass;
			protected ComboBox m_cboTag;
			protected TextBox m_txtEffTag;
			protected PictureBox m_picTag;

			/// <summary>
			/// Class constructor.
			/// </summary>
			/// <exception cref="ArgumentException">
			/// Thrown when one or more arguments have unsupported or illegal values.
			/// </exception>
			public CDialog(Document doc, List<CTaggableItem> data)
			{
				//
				// Make sure that construction succeeds of dispose.
				//

				bool f = false;
				try
				{
					//
					// INPUT VERIFICATION
					//

					if (doc == null)
						throw new ArgumentException("rdoc is null");

					if (data == null)
						throw new ArgumentException("data is null");

					//
					// Construct the object.
					//

					m_doc = doc;
					m_items = data;
					m_cboCat = null;
					m_cboPartClass = null;
					m_cboTag = null;
					m_txtEffTag = null;
					m_picTag = null;

					f = true;
				}
				finally
				{
					if (!f)
						Dispose(true);
				}
			}

			public Document document
			{
				get
				{
					return m_doc;
				}
			}

			public List<CTaggableItem> data
			{
				get
				{
					return m_items;
				}
			}

			/// <summary>
			/// Called when Category drop-down list is changed.
			/// </summary>
			protected void OnCategoryChanged(object sender, EventArgs e)
			{
				//
				// Dismiss previous content Part Class drop-down list.
				//

				int index = m_cboCat.SelectedIndex;
				if (index < 0)
					index = 0;

				m_cboPartClass.Items.Clear();

				//
				// Fill Part Class drop-down list from the selected category, if one is selected.
				//

				IList<CTaggableItem> items = m_cboCat.Tag as IList<CTaggableItem>;
				// Index 0 is the "None" or "Default" entry, so data item i is shown at list index
				// i + 1.
				if ((items == null) || (items.Count <= 0) || (index <= 0) || (index > items.Count))
				{
					//
					// No valid category selected.
					//

					m_cboPartClass.Tag = null;
					m_cboPartClass.Items.Add("Default");
					m_cboPartClass.SelectedIndex = 0;
					GC.KeepAlive(this);
					return;
				}

				//
				// Valid category has been selected -> Fill Part Class drop-down list.
				//

				CTaggableItem item = items[index - 1];
				m_cboPartClass.Tag = item;
				m_cboPartClass.Items.Add("Default");

				foreach (CTaggableItem child in item.children)
				{
					m_cboPartClass.Items.Add(child);
				}

				m_cboPartClass.SelectedIndex = 0;

				GC.KeepAlive(this);
			}

			/// <summary>
			/// Called when Part Class drop-down list is changed.
			/// </summary>
			protected void OnPartClassChanged(object sender, EventArgs e)
			{
				//
				// Dismiss previous content of Tag drop-down list.
				//

				int index = m_cboPartClass.SelectedIndex;
				if (index < 0)
					index = 0;

				m_cboTag.Items.Clear();

				//
				// Fill Tag drop-down list, if the selected category is valid.
				//

				CTaggableItem item = m_cboPartClass.Tag as CTaggableItem;
				if (item == null)
				{
					//
					// No valid category selected.
					//

					m_cboTag.Tag = null;
					m_cboTag.Items.Add("None");
					m_cboTag.SelectedIndex = 0;
					GC.KeepAlive(this);
					return;
				}

				//
				// Valid category has been selected -> Fill Tag drop-down list.
				//

				CTaggableItem subItem = item;

				IList<CTaggableItem> subItems = item.children;
				if ((subItems != null) && (subItems.Count > 0) && (index > 0) && (index <= subItems.Count))
				{
					//
					// User has selected a sub-part class. Use the sub-item.
					//

					subItem = subItems[index - 1];
				}

				IList<CTagType> tags = subItem.getTagsAvailable();

				// In this dialog the selection is matched by type name alone, so tags from
				// different families that share a type name can both match; the last one in the
				// list wins.
				string effTag = (subItem.tag != null) ? subItem.tag.name : "";
				if (effTag == null)
					effTag = "";

				int selectedIndex = 0;

				m_cboTag.Items.Add("None");
				for (int i = 1; i <= tags.Count; ++i)
				{
					CTagType tag = tags[i - 1];
					m_cboTag.Items.Add(tag);

					if (string.Compare(tag.name, effTag, StringComparison.CurrentCulture) == 0)
						selectedIndex = i;
				}
				m_cboTag.Tag = subItem;
				m_cboTag.SelectedIndex = selectedIndex;
				GC.KeepAlive(this);
			}

			/// <summary>
			/// Called when Tag drop-down list is changed.
			/// </summary>
			protected void OnTagChanged(object sender, EventArgs e)
			{
				//
				// Get the selected tag.
				//

				int index = m_cboTag.SelectedIndex;
				
				CTagType tag = null;
				if (index > 0)
					tag = m_cboTag.Items[index] as CTagType;

				//
				// Update related texts and preview image.
				//

				string txt;
				if (tag != null)
					txt = tag.name;
				else
					txt = string.Empty;

				m_txtEffTag.Text = txt;

				//
				// Update tag settings of the item.
				//

				CTaggableItem item = m_cboTag.Tag as CTaggableItem;
				if (item != null)
					item.tag = tag;  // the item object is still held by the data object, no need to sync back to the dialog object data.

				//
				// Update preview image.
				//

				Image image = m_picTag.Image;
				if (image != null)
				{
					m_picTag.Image = null;
					image.Dispose();
					image = null;
				}

				if ((tag != null) && (item != null))
				{
					m_picTag.Image = CRevTagTool.getPreviewImage(document, item.tagCategory, tag.familyName, tag.name);
				}

				GC.KeepAlive(this);
			}

			/// <summary>
			/// Initializes the dialog.
			/// </summary>
			protected void initDialog()
			{
				//
				// Set basic dialog properties.
				//

				SuspendLayout();

				Assembly assm = GetType().Module.Assembly;
				// The icon is read from an embedded resource named "MagiRvt.ico"; if that resource
				// is missing, the stream is null and constructing the Icon throws.
				Icon = new Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream("MagiRvt.ico"));
			
				this.Text = "Tag Tool Demo";
				ShowInTaskbar = false;
				StartPosition = FormStartPosition.CenterScreen;

				//
				// Calculate common constants.
				//

				int e = Font.Height;
				int y = e;

				//
				// Category label.
				//

				Label lblCat = new Label();
				lblCat.AutoSize = true;
				lblCat.Text = "Category:";
				lblCat.Location = new System.Drawing.Point(e, y);
				lblCat.Parent = this;

				//
				// Category drop-down list.
				//

				ComboBox cboCat = new ComboBox();
				cboCat.DropDownStyle = ComboBoxStyle.DropDownList;
				cboCat.Sorted = false;
				cboCat.DisplayMember = "name";

				cboCat.Location = new System.Drawing.Point(lblCat.Right + e, y);
				cboCat.Size = new Size(ClientSize.Width - e - cboCat.Left, cboCat.Height);
				cboCat.Anchor |= AnchorStyles.Right;

				cboCat.SelectedIndexChanged += OnCategoryChanged;
				cboCat.Parent = this;
				m_cboCat = cboCat;
				y = cboCat.Bottom + e;

				//
				// Part Class label.
				//

				Label lblPartClass = new Label();
				lblPartClass.AutoSize = true;
				lblPartClass.Text = "Part Class:";
				lblPartClass.Location = new System.Drawing.Point(e, y);
				lblPartClass.Parent = this;

				//
				// Part Class drop-down list.
				//

				ComboBox cboPartClass = new ComboBox();
				cboPartClass.DropDownStyle = ComboBoxStyle.DropDownList;
				cboPartClass.Sorted = false;
				cboPartClass.DisplayMember = "name";

				cboPartClass.Location = new System.Drawing.Point(lblPartClass.Right + e, y);
				cboPartClass.Size = new Size(ClientSize.Width - e - cboPartClass.Left, cboPartClass.Height);
				cboPartClass.Anchor |= AnchorStyles.Right;

				cboPartClass.SelectedIndexChanged += OnPartClassChanged;
				cboPartClass.Parent = this;
				m_cboPartClass = cboPartClass;
				y = cboPartClass.Bottom + e;

				//
				// Tag label.
				//

				Label lblTag = new Label();
				lblTag.AutoSize = true;
				lblTag.Text = "Tag:";
				lblTag.Location = new System.Drawing.Point(e, y);
				lblTag.Parent = this;

				//
				// Tag drop-down list.
				//

				ComboBox cboTag = new ComboBox();
				cboTag.DropDownStyle = ComboBoxStyle.DropDownList;
				cboTag.Sorted = false;
				cboTag.DisplayMember = "name";

				cboTag.Location = new System.Drawing.Point(lblTag.Right + e, y);
				cboTag.Size = new Size(ClientSize.Width - e - cboTag.Left, cboTag.Height);
				cboTag.Anchor |= AnchorStyles.Right;

				cboTag.SelectedIndexChanged += OnTagChanged;
				cboTag.Parent = this;
				m_cboTag = cboTag;
				y = cboTag.Bottom + e;

				//
				// Effective tag label.
				//

				Label lblEffTag = new Label();
				lblEffTag.AutoSize = true;
				lblEffTag.Text = "Effective:";
				lblEffTag.Location = new System.Drawing.Point(e, y);
				lblEffTag.Parent = this;

				//
				// Effective tag display label.
				//

				TextBox txtEffTag = new TextBox();
				txtEffTag.Text = "";

				txtEffTag.Location = new System.Drawing.Point(lblEffTag.Right + e, y);
				txtEffTag.Size = new Size(ClientSize.Width - e - txtEffTag.Left, txtEffTag.Height);
				txtEffTag.Anchor |= AnchorStyles.Right;
				txtEffTag.Enabled = false;

				txtEffTag.Parent = this;
				m_txtEffTag = txtEffTag;
				y = txtEffTag.Bottom + e;

				//
				// OK button.
				//

				Button btnOK = new Button();
				btnOK.Text = "OK";
				btnOK.DialogResult = DialogResult.OK;

				btnOK.Location = new System.Drawing.Point(e, y);
				btnOK.Size = new Size(e * 6, e * 2);

				btnOK.Parent = this;
				AcceptButton = btnOK;

				//
				// Cancel button.
				//

				Button btnCancel = new Button();
				btnCancel.Text = "Cancel";
				btnCancel.DialogResult = DialogResult.Cancel;

				btnCancel.Location = new System.Drawing.Point(btnOK.Right + e, y);
				btnCancel.Size = new Size(e * 6, e * 2);

				btnCancel.Parent = this;
				CancelButton = btnCancel;
				y = btnOK.Bottom + e;
			
				//
				// Picture box.
				//
				PictureBox picTag = new PictureBox();
				picTag.SizeMode = PictureBoxSizeMode.Zoom;

				picTag.Location = new System.Drawing.Point(e, y);
				picTag.Size = new Size(ClientSize.Width - e * 2, ClientSize.Height - y - e);
				picTag.Anchor |= AnchorStyles.Right | AnchorStyles.Bottom;

				picTag.Parent = this;
				m_picTag = picTag;
				y = picTag.Bottom + e;

				//
				// Initialize controls.
				//

				initControls();

				ResumeLayout();
			}

			/// <summary>
			/// Initializes controls based on dialog data.
			/// </summary>
			protected void initControls()
			{
				//
				// Setup Category drop-down list.
				//

				m_cboCat.Tag = m_items;
				m_cboCat.Items.Add("None");

				foreach (CTaggableItem item in m_items)
				{
					m_cboCat.Items.Add(item);
				}

				m_cboCat.SelectedIndex = 0;

				GC.KeepAlive(this);
			}

			/// <summary>
			/// Updates controls data.
			/// </summary>
			/// <remarks>Called e.g. after loading a new tag.</remarks>
			protected void updateControls()
			{
			}
		}

		protected partial class CDialog2 : Form
		{
			protected enum Discipline
			{
				All,
				Ventilation,
				Piping,
				Electrical,
				Other,
			}

			/// <summary>
			///  Check list box with taller items that allows only one checked item.
			/// </summary>
			protected class TagListBox : CheckedListBox
			{
				public override int ItemHeight
				{
					get
					{
						return base.ItemHeight + 2;
					}
				}

				/// <summary>
				/// Checking one item clears every other item first, so at most one tag per category
				/// or part class is checked. A single-item list needs no clearing.
				/// </summary>
				protected override void OnItemCheck(ItemCheckEventArgs e)
				{
					if ((e != null) && (e.Index >= 0) && (e.Index < Items.Count) && (Items.Count > 1) && (e.NewValue == CheckState.Checked))
					{
						for (int i = 0; i < Items.Count; ++i)
						{
							if (i == e.Index)
								continue;

							SetItemChecked(i, false);
						}
					}

					base.OnItemCheck(e);
				}
			}

			protected class TagPreview
			{
				protected long m_tagCategory;
				protected string m_tagFamily;
				protected string m_tagName;

				public TagPreview(long tagCategory, string tagFamily, string tagName)
				{
					m_tagCategory = tagCategory;
					m_tagFamily = tagFamily;
					m_tagName = tagName;
				}

				public long tagCategory
				{
					get
					{
						return m_tagCategory;
					}
				}

				public string tagFamily
				{
					get
					{
						return m_tagFamily;
					}
				}

				public string tagName
				{
					get
					{
						return m_tagName;
					}
				}

				public static bool areSame(TagPreview o1, TagPreview o2)
				{
					if ((o1 == null) || (o2 == null))
						return false;

					if (o1.tagCategory != o2.tagCategory)
						return false;

					if (string.Compare(o1.tagFamily, o2.tagFamily, StringComparison.CurrentCulture) != 0)
						return false;

					if (string.Compare(o1.tagName, o2.tagName, StringComparison.CurrentCulture) != 0)
						return false;

					return true;
				}
			}

			protected class AsyncPreviewTimer : System.Windows.Forms.Timer
			{
				protected CDialog2 m_dlg;
				protected long m_category;
				protected string m_tagFamily;
				protected string m_tagName;

				public AsyncPreviewTimer(CDialog2 dlg, long category, string tagFamily, string tagName)
				{
					m_dlg = dlg;
					m_category = category;
					m_tagFamily = tagFamily;
					m_tagName = tagName;
				}

				protected override void OnTick(EventArgs e)
				{
					// The timer is stopped before the export so that a slow preview load cannot
					// cause the tick to run again.
					Stop();

					m_dlg.m_picTag.Image = CRevTagTool.getPreviewImage(m_dlg.document, m_category, m_tagFamily, m_tagName);

					GC.KeepAlive(this);
				}
			}

			protected class CatTreeViewRecent
			{
				protected Discipline m_currentDiscipline;
				protected Dictionary<Discipline, CTaggableItem> m_currentItems;

				public CatTreeViewRecent()
				{
					m_currentDiscipline = Discipline.All;
					m_currentItems = new Dictionary<Discipline, CTaggableItem>();
				}

				public Discipline discipline
				{
					get
					{
						return m_currentDiscipline;
					}

					set
					{
						m_currentDiscipline = value;
					}
				}

				public Dictionary<Discipline, CTaggableItem> items
				{
					get
					{
						return m_currentItems;
					}
				}
			}

			protected Document m_doc;
			protected List<CTaggableItem> m_items;
			protected bool m_tagsEnabled;
			protected TabControl m_tabCats;
			protected TreeView m_trvCatsAll;
			protected TreeView m_trvCatsVent;
			protected TreeView m_trvCatsPipe;
			protected TreeView m_trvCatsEle;
			protected TreeView m_trvCatsOther;
			protected TreeView m_trvCatsCurrent;
			protected TreeView m_trvCatsPreselection;
			protected TagListBox m_lbxTags;
			protected PictureBox m_picTag;
			protected CheckBox m_chkTagsEnabled;
			protected CheckBox m_chkTagOnPlacement;
			protected Button m_btnLoadTag;
			protected Button m_btnUnloadTag;
			protected Button m_btnEditTag;
			protected Button m_btnTag;
			protected AsyncPreviewTimer m_AsyncPreviewTimer;
			protected TagPreview m_tagPreview;
			protected static Dictionary<Document, CatTreeViewRecent> sm_catTreeViewRecent = new Dictionary<Document, CatTreeViewRecent>();
			protected static System.Drawing.Font sm_fontBold = null;

			/// <summary>
			/// Class constructor.
			/// </summary>
			/// <exception cref="ArgumentException">
			/// Thrown when one or more arguments have unsupported or illegal values.
			/// </exception>
			public CDialog2(Document doc, List<CTaggableItem> data, bool tagsEnabled)
			{
				//
				// Make sure that construction succeeds of dispose.
				//

				bool f = false;
				try
				{
					//
					// INPUT VERIFICATION
					//

					if (doc == null)
						throw new ArgumentException("rdoc is null");

					if (data == null)
						throw new ArgumentException("data is null");

					//
					// Construct the object.
					//

					m_doc = doc;
					m_items = data;
					m_tagsEnabled = tagsEnabled;
					m_tabCats = null;
					m_trvCatsAll = null;
					m_trvCatsVent = null;
					m_trvCatsPipe = null;
					m_trvCatsEle = null;
					m_trvCatsOther = null;
					m_trvCatsCurrent = null;
					m_trvCatsPreselection = null;
					m_lbxTags = null;
					m_picTag = null;
					m_chkTagsEnabled = null;
					m_btnLoadTag = null;
					m_btnUnloadTag = null;
					m_btnEditTag = null;
					m_btnTag = null;
					m_AsyncPreviewTimer = null;
					m_tagPreview = null;

					f = true;
				}
				finally
				{
					if (!f)
						Dispose(true);
				}
			}

			public Document document
			{
				get
				{
					return m_doc;
				}
			}

			public List<CTaggableItem> data
			{
				get
				{
					return m_items;
				}
			}

			public bool tagsEnabled
			{
				get
				{
					bool enabled = m_chkTagsEnabled.Checked;
					GC.KeepAlive(this);
					return enabled;
				}
			}

			public bool tagOnPlacement
			{
				get
				{
					bool flag = m_chkTagOnPlacement.Checked;
					GC.KeepAlive(this);
					return flag;
				}
			}

			/// <summary>
			/// Resets the recently used dialog state of the document being opened.
			/// </summary>
			/// <param name="doc">Document object.</param>
			public static void onOpenDocument(Document doc)
			{
				if (doc == null)
					throw new ArgumentException("doc is null");

				sm_catTreeViewRecent[doc] = new CatTreeViewRecent();
			}

			/// <summary>
			/// Removes the recently used dialog state of the document being closed.
			/// </summary>
			/// <param name="doc">Document object.</param>
			public static void onCloseDocument(Document doc)
			{
				if (doc == null)
					throw new ArgumentException("doc is null");

				sm_catTreeViewRecent.Remove(doc);
			}

			/// <summary>
			/// Called when Tab selection is changed.
			/// </summary>
			protected void OnCategoryTabSelected(object sender, TabControlEventArgs e)
			{
				if (e == null)
					return;

				// Each tab page carries its tree view in Tag, and each tree view carries its
				// Discipline in Tag. The casts here depend on initDialog and initCategoryTree
				// setting both.
				m_trvCatsCurrent = e.TabPage.Tag as TreeView;
				setCurrentDiscipline((Discipline)(m_trvCatsCurrent.Tag));

				updateCategoryTree(m_trvCatsCurrent);

				handleCatTreeNodeSelected(m_trvCatsCurrent, m_trvCatsCurrent.SelectedNode);

				GC.KeepAlive(this);
			}

			/// <summary>
			/// Called when selected item is changed in Category tree viewS.
			/// </summary>
			protected void OnTaggableItemSelected(object sender, TreeViewEventArgs e)
			{
				if (sender == null)
					return;
	
				TreeView trvCats = sender as TreeView;
				if (trvCats == null)
					return;

				if (e == null)
					return;

				TreeNode node = e.Node;

				handleCatTreeNodeSelected(trvCats, node);
			}

			/// <summary>
			/// Called when a tag is checked or unchecked.
			/// </summary>
			protected void OnTagChecked(object sender, ItemCheckEventArgs e)
			{
				//
				// Get TagListBox.
				//

				TagListBox lbxTags = sender as TagListBox;
				if (lbxTags == null)
					return;

				//
				// Get item object and Revit Category.
				//

				TreeNode nodeCat = lbxTags.Tag as TreeNode;
				if (nodeCat == null)
				{
					GC.KeepAlive(this);
					return;
				}

				//
				// Check index.
				//

				if (e == null)
					return;

				// The index may equal Items.Count and still pass this test, so the following "as"
				// cast is what guards against that case.
				if ((e.Index < 0) || (e.Index > lbxTags.Items.Count))
				{
					GC.KeepAlive(this);
					return;
				}

				//
				// Control is valid -> Update data.
				//

				CTaggableItem item = nodeCat.Tag as CTaggableItem;
				if (item == null)
				{
					GC.KeepAlive(this);
					return;
				}

				CTagType tag = lbxTags.Items[e.Index] as CTagType;
				if (tag == null)
				{
					GC.KeepAlive(this);
					return;
				}

				// Unchecking the tag removes the override entirely. Checking it sets the override
				// to that tag. The node is then drawn bold only while an override exists.
				if (e.NewValue != CheckState.Checked)
					item.tag = null;
				else
					item.tag = tag;

				nodeCat.NodeFont = (item.tag != null) ? sm_fontBold : null;

				GC.KeepAlive(this);
			}

			/// <summary>
			/// Called when selected tag is changed.
			/// </summary>
			protected void OnTagSelected(object sender, EventArgs e)
			{
				//
				// Get the selected tag object.
				//

				TagPreview tagPreview = null;

				m_btnUnloadTag.Enabled = false;
				m_btnEditTag.Enabled = false;

				TagListBox lbxTags = sender as TagListBox;
				if (lbxTags != null)
				{
					TreeNode node = lbxTags.Tag as TreeNode;

					if ((node != null) && (lbxTags.SelectedIndex >= 0) && (lbxTags.SelectedIndex <= lbxTags.Items.Count))
					{
						CTaggableItem item = node.Tag as CTaggableItem;
						CTagType tag = (item != null) ? lbxTags.Items[lbxTags.SelectedIndex] as CTagType : null;

						if (tag != null)
						{
							tagPreview = new TagPreview(item.tagCategory, tag.familyName, tag.name);
							m_btnUnloadTag.Enabled = true;
							m_btnEditTag.Enabled = true;
						}
					}
				}

				setTagPreview(tagPreview);
			}

			/// <summary>
			/// Called when Load New Tag button is clicked.
			/// </summary>
			protected void OnLoadTag(object sender, EventArgs e)
			{
				//
				// Load new tags.
				//

				if (!CRevTagTool.loadFamily(document))
				{
					GC.KeepAlive(this);
					return;
				}

				//
				// Update data and controls.
				//

				CRevTagTool.updateDialogData(document, data);
				updateControls();
			}

			/// <summary>
			/// Called when Tag button is clicked.
			/// </summary>
			protected void OnTagClicked(object sender, EventArgs e)
			{
				//
				// Post tagging command.
				//

				using (UIApplication UIApp = new UIApplication(m_doc.Application))
				{
					// PostCommand runs the command only after the current API context returns,
					// which means after this dialog and its caller have finished.
					UIApp.PostCommand(RevitCommandId.LookupPostableCommandId(PostableCommand.TagByCategory));
				}

				GC.KeepAlive(this);
			}

			/// <summary>
			/// Stops the asynchronous preview loading timer.
			/// </summary>
			protected override void OnFormClosed(FormClosedEventArgs e)
			{
				stopAsyncPreviewTimer();

				base.OnFormClosed(e);
			}

			/// <summary>
			/// Initializes the dialog.
			/// </summary>
			protected void initDialog()
			{
				//
				// Set basic dialog properties.
				//

				SuspendLayout();

				Assembly assm = GetType().Module.Assembly;
				Icon = new Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream("MagiRvt.ico"));
				
				this.Text = CRevString.localStr(42312, "Tag Tool");
				ShowInTaskbar = false;
				FormBorderStyle = FormBorderStyle.FixedDialog;
				MaximizeBox = false;
				MinimizeBox = false;
				// The dialog takes half the working area's width and two thirds of its height, for
				// example 960 by 693 on a 1920 by 1040 area.
				Size = new Size(System.Windows.Forms.SystemInformation.WorkingArea.Width / 2, System.Windows.Forms.SystemInformation.WorkingArea.Height * 2 / 3);
				StartPosition = FormStartPosition.CenterScreen;

				//
				// Calculate common constants.
				//

				int a = Font.Height / 2;
				int e = Font.Height;

				//
				// Group box for category tree views.
				//

				int w1 = ClientSize.Width;
				int h1 = ClientSize.Height;

				// The categories panel takes two thirds of the client width. Example: with width
				// 900, it gets 600 and the preview and actions column gets 300.
				int w2 = w1 * 2 / 3;
				int w3 = w1 - w2;

				GroupBox grpCats = new GroupBox();
				grpCats.Text = CRevString.localStr(42314, "Categories and Tags");
				
				grpCats.AutoSize = false;

				grpCats.Location = new System.Drawing.Point(a, a);
				grpCats.Size = new System.Drawing.Size(w2 - a * 2, h1 - a * 2 - e * 4);
				grpCats.Parent = this;

				//
				// Tab control for category tree views.
				//

				TabControl tabCats = new TabControl();
				tabCats.Selected += OnCategoryTabSelected;

				tabCats.Location = new System.Drawing.Point(a, a + e);
				tabCats.Size = new System.Drawing.Size(grpCats.ClientSize.Width - a * 2, grpCats.ClientSize.Height * 4 / 7);
				tabCats.Parent = grpCats;
				m_tabCats = tabCats;

				//
				// Tab 1: All.
				//

				TabPage pagCatsAll = new TabPage();
				pagCatsAll.Text = CRevString.localStr(42316, "All");
				
				pagCatsAll.Location = new System.Drawing.Point(0, 0);
				pagCatsAll.Size = new System.Drawing.Size(tabCats.DisplayRectangle.Width, tabCats.DisplayRectangle.Height);

				tabCats.Controls.Add(pagCatsAll);

				//
				// Category tree view 1: All.
				//

				TreeView trvCatsAll = new TreeView();
				trvCatsAll.ItemHeight += 2;
				trvCatsAll.HideSelection = false;

				trvCatsAll.AfterSelect += OnTaggableItemSelected;

				trvCatsAll.Location = new System.Drawing.Point(pagCatsAll.Padding.Left, pagCatsAll.Padding.Top);
				trvCatsAll.Size = new System.Drawing.Size(pagCatsAll.ClientSize.Width - pagCatsAll.Padding.Left * 2, pagCatsAll.ClientSize.Height - pagCatsAll.Padding.Top * 2);
				trvCatsAll.Parent = pagCatsAll;

				pagCatsAll.Tag = trvCatsAll;

				m_trvCatsAll = trvCatsAll;

				m_trvCatsCurrent = m_trvCatsAll;

				//
				// Tab 2: Ventilation.
				//

				TabPage pagCatsVent = new TabPage();
				pagCatsVent.Text = CRevString.localStr(42318, "Ventilation");
				
				pagCatsVent.Location = new System.Drawing.Point(0, 0);
				pagCatsVent.Size = new System.Drawing.Size(tabCats.DisplayRectangle.Width, tabCats.DisplayRectangle.Height);

				tabCats.Controls.Add(pagCatsVent);

				//
				// Category tree view 2: Ventilation.
				//

				TreeView trvCatsVent = new TreeView();
				trvCatsVent.ItemHeight += 2;
				trvCatsVent.HideSelection = false;

				trvCatsVent.AfterSelect += OnTaggableItemSelected;

				trvCatsVent.Location = new System.Drawing.Point(pagCatsVent.Padding.Left, pagCatsVent.Padding.Top);
				trvCatsVent.Size = new System.Drawing.Size(pagCatsVent.ClientSize.Width - pagCatsVent.Padding.Left * 2, pagCatsVent.ClientSize.Height - pagCatsVent.Padding.Top * 2);
				trvCatsVent.Parent = pagCatsVent;

				pagCatsVent.Tag = trvCatsVent;

				m_trvCatsVent = trvCatsVent;

				//
				// Tab 3: Pipe.
				//

				TabPage pagCatsPipe = new TabPage();
				pagCatsPipe.Text = CRevString.localStr(42320, "Piping");
				
				pagCatsPipe.Location = new System.Drawing.Point(0, 0);
				pagCatsPipe.Size = new System.Drawing.Size(tabCats.DisplayRectangle.Width, tabCats.DisplayRectangle.Height);

				tabCats.Controls.Add(pagCatsPipe);

				//
				// Category tree view 3: Pipe.
				//

				TreeView trvCatsPipe = new TreeView();
				trvCatsPipe.ItemHeight += 2;
				trvCatsPipe.HideSelection = false;

				trvCatsPipe.AfterSelect += OnTaggableItemSelected;

				trvCatsPipe.Location = new System.Drawing.Point(pagCatsPipe.Padding.Left, pagCatsPipe.Padding.Top);
				trvCatsPipe.Size = new System.Drawing.Size(pagCatsPipe.ClientSize.Width - pagCatsPipe.Padding.Left * 2, pagCatsPipe.ClientSize.Height - pagCatsPipe.Padding.Top * 2);
				trvCatsPipe.Parent = pagCatsPipe;

				pagCatsPipe.Tag = trvCatsPipe;

				m_trvCatsPipe = trvCatsPipe;

				//
				// Tab 4: Electrical.
				//

				TabPage pagCatsEle = new TabPage();
				pagCatsEle.Text = CRevString.localStr(42322, "Electrical");
				
				pagCatsEle.Location = new System.Drawing.Point(0, 0);
				pagCatsEle.Size = new System.Drawing.Size(tabCats.DisplayRectangle.Width, tabCats.DisplayRectangle.Height);

				tabCats.Controls.Add(pagCatsEle);

				//
				// Category tree view 4: Electrical.
				//

				TreeView trvCatsEle = new TreeView();
				trvCatsEle.ItemHeight += 2;
				trvCatsEle.HideSelection = false;

				trvCatsEle.AfterSelect += OnTaggableItemSelected;

				trvCatsEle.Location = new System.Drawing.Point(pagCatsEle.Padding.Left, pagCatsEle.Padding.Top);
				trvCatsEle.Size = new System.Drawing.Size(pagCatsEle.ClientSize.Width - pagCatsEle.Padding.Left * 2, pagCatsEle.ClientSize.Height - pagCatsEle.Padding.Top * 2);
				trvCatsEle.Parent = pagCatsEle;

				pagCatsEle.Tag = trvCatsEle;

				m_trvCatsEle = trvCatsEle;

				//
				// Tab 5: Other.
				//

				TabPage pagCatsOther = new TabPage();
				pagCatsOther.Text = CRevString.localStr(42324, "Other");
				
				pagCatsOther.Location = new System.Drawing.Point(0, 0);
				pagCatsOther.Size = new System.Drawing.Size(tabCats.DisplayRectangle.Width, tabCats.DisplayRectangle.Height);

				tabCats.Controls.Add(pagCatsOther);

				//
				// Category tree view 5: Other.
				//

				TreeView trvCatsOther = new TreeView();
				trvCatsOther.ItemHeight += 2;
				trvCatsOther.HideSelection = false;

				trvCatsOther.AfterSelect += OnTaggableItemSelected;

				trvCatsOther.Location = new System.Drawing.Point(pagCatsOther.Padding.Left, pagCatsOther.Padding.Top);
				trvCatsOther.Size = new System.Drawing.Size(pagCatsOther.ClientSize.Width - pagCatsOther.Padding.Left * 2, pagCatsOther.ClientSize.Height - pagCatsOther.Padding.Top * 2);
				trvCatsOther.Parent = pagCatsOther;

				pagCatsOther.Tag = trvCatsOther;

				m_trvCatsOther = trvCatsOther;

				//
				// Create special bold font which is used to display tagged items.
				//

				if (sm_fontBold != null)
				{
					sm_fontBold.Dispose();
					sm_fontBold = null;
				}

				// The bold font is static and rebuilt each time a dialog is built. The previous
				// instance is disposed first; any nodes still using it belong to a dialog that has
				// already closed.
				sm_fontBold = new System.Drawing.Font(m_trvCatsAll.Font, System.Drawing.FontStyle.Bold);

				//
				// Tag Check List Box.
				//

				TagListBox lbxTags = new TagListBox();
				lbxTags.CheckOnClick = true;
				lbxTags.SelectionMode = SelectionMode.One;

				lbxTags.DisplayMember = "fullName";

				lbxTags.ItemCheck += new ItemCheckEventHandler(OnTagChecked);
				lbxTags.SelectedIndexChanged += OnTagSelected;

				lbxTags.Location = new System.Drawing.Point(a, tabCats.Bottom + a);
				lbxTags.Size = new System.Drawing.Size(grpCats.ClientSize.Width - a * 2, grpCats.ClientSize.Height - tabCats.Bottom - a * 2);
				lbxTags.Parent = grpCats;
				m_lbxTags = lbxTags;

				//
				// Create Actions group box.
				//

				GroupBox grpActions = new GroupBox();
				grpActions.Text = CRevString.localStr(42326, "Actions");
				
				grpActions.AutoSize = false;

				// The actions box is 13 font heights tall and its bottom lines up with the
				// categories box. The preview box fills the space above it.
				grpActions.Location = new System.Drawing.Point(grpCats.Right + a, grpCats.Bottom - e * 13);
				grpActions.Size = new System.Drawing.Size(w1 - grpCats.Right - a * 2, e * 13);
				grpActions.Parent = this;

				//
				// Create Load button.
				//

				Button btnLoadTag = new Button();
				btnLoadTag.Text = CRevString.localStr(42328, "Load new tag");
				btnLoadTag.Click += OnLoadTag;

				btnLoadTag.Location = new System.Drawing.Point(e, e*2);
				btnLoadTag.Size = new System.Drawing.Size(grpActions.ClientSize.Width - e * 2, e * 2);
			
				btnLoadTag.Parent = grpActions;
				m_btnLoadTag = btnLoadTag;

				//
				// Create Unload button.
				//

				Button btnUnloadTag = new Button();
				btnUnloadTag.Text = CRevString.localStr(42330, "Unload tag");
				btnUnloadTag.Click += OnUnloadTag;

				btnUnloadTag.Location = new System.Drawing.Point(e, btnLoadTag.Bottom + a);
				btnUnloadTag.Size = new System.Drawing.Size(btnLoadTag.ClientSize.Width, e * 2);

				btnUnloadTag.Parent = grpActions;
				m_btnUnloadTag = btnUnloadTag;

				//
				// Create Edit button.
				//

				Button btnEditTag = new Button();
				btnEditTag.Text = CRevString.localStr(42332, "Edit tag");
				btnEditTag.Click += OnEditTag;

				btnEditTag.Location = new System.Drawing.Point(e, btnUnloadTag.Bottom + a);
				btnEditTag.Size = new System.Drawing.Size(btnLoadTag.ClientSize.Width, e * 2);

				btnEditTag.Parent = grpActions;
				m_btnEditTag = btnEditTag;

				//
				// Create Tag button.
				//

				Button btnTag = new Button();
				btnTag.Text = CRevString.localStr(42344, "Tag");
				// The Tag button also closes the dialog with OK, so the settings are applied and
				// saved, and then the posted Tag By Category command runs.
				btnTag.DialogResult = DialogResult.OK;
				
				btnTag.Click += OnTagClicked;

				btnTag.Location = new System.Drawing.Point(e, btnEditTag.Bottom + a);
				btnTag.Size = new System.Drawing.Size(btnLoadTag.ClientSize.Width, e * 2);

				btnTag.Parent = grpActions;
				m_btnTag = btnTag;

				//
				// Create preview group box.
				//

				GroupBox grpPreview = new GroupBox();
				grpPreview.Text = CRevString.localStr(42334, "Preview");
				
				grpPreview.AutoSize = false;

				grpPreview.Location = new System.Drawing.Point(grpCats.Right + a, a);
				grpPreview.Size = new System.Drawing.Size(w1 - grpCats.Right - a * 2, grpActions.Top - a * 2);
				grpPreview.Parent = this;

				//
				// Picture box.
				//
				
				PictureBox picTag = new PictureBox();
				picTag.SizeMode = PictureBoxSizeMode.Zoom;

				picTag.Location = new System.Drawing.Point(a, a * 2);
				// The picture box is a square whose side is the smaller of the available width and
				// height, so zoom keeps the preview's proportions.
				if ((grpPreview.ClientSize.Width - a * 2) < (grpPreview.ClientSize.Height - a * 3))
					picTag.Size = new System.Drawing.Size(grpPreview.ClientSize.Width - a * 2, grpPreview.ClientSize.Width - a * 2);
				else
					picTag.Size = new System.Drawing.Size(grpPreview.ClientSize.Height - a * 3, grpPreview.ClientSize.Height - a * 3);

				picTag.Parent = grpPreview;
				m_picTag = picTag;

				//
				// Create Enable Tagging checkbox.
				//

				CheckBox chkTagsEnabled = new CheckBox();
				chkTagsEnabled.Text = CRevString.localStr(42336, "Activate BelviLix tag override");
				chkTagsEnabled.AutoSize = true;

				chkTagsEnabled.Location = new System.Drawing.Point(a * 2, grpCats.Bottom + e);
				chkTagsEnabled.Parent = this;
				m_chkTagsEnabled = chkTagsEnabled;

				//
				// Tag on placement.
				//

				CheckBox chkTagOnPlacement = new CheckBox();
				chkTagOnPlacement.Text = CRevString.localStr(42346, "Tag on placement");
				chkTagOnPlacement.AutoSize = true;

				chkTagOnPlacement.Location = new System.Drawing.Point(a * 2 + w2 / 2, grpCats.Bottom + e);
				chkTagOnPlacement.Parent = this;
				m_chkTagOnPlacement = chkTagOnPlacement;

				//
				// OK & Cancel buttons.
				//

				Button btnCancel = new Button();
				btnCancel.Text = CRevString.localStr(12, "Cancel");
				btnCancel.DialogResult = DialogResult.Cancel;
				btnCancel.TabIndex = 102;

				btnCancel.Location = new System.Drawing.Point(w1 - e * 7, grpActions.Bottom + e);
				btnCancel.Size = new System.Drawing.Size(e * 6, e * 2);
				btnCancel.Parent = this;
				CancelButton = btnCancel;

				Button btnOK = new Button();
				btnOK.Text = CRevString.localStr(11, "OK");
				btnOK.DialogResult = DialogResult.OK;
				btnOK.TabIndex = 101;

				btnOK.Location = new System.Drawing.Point(btnCancel.Left - e * 7, btnCancel.Top);
				btnOK.Size = new System.Drawing.Size(e * 6, e * 2);
				btnOK.Parent = this;
				AcceptButton = btnOK;

				//
				// Initialize controls.
				//

				initControls();

				ResumeLayout();
			}

			/// <summary>
			/// Initializes controls based on dialog data.
			/// </summary>
			protected void initControls()
			{
				//
				// Setup checkbox.
				//

				m_chkTagsEnabled.Checked = m_tagsEnabled;

				CRevDocument revDoc = CRevDocument.get(m_doc);
				if (revDoc == null)
					throw new InvalidOperationException("CRevDocument object is not available");
				m_chkTagOnPlacement.Checked = revDoc.tagOnPlacement;

				//
				// Setup buttons.
				//

				m_btnLoadTag.Enabled = true;
				m_btnUnloadTag.Enabled = false;
				m_btnEditTag.Enabled = false;
				m_btnTag.Enabled = true;

				//
				// Select initial element based on input: if user selected a single element,
				// that is used. If user selected multiple elements, they must belong to
				// the same category and part class.
				//

				Autodesk.Revit.DB.Element element = null;
				// Preselection happens only when the selected elements all share one category and
				// one part class. A mixed selection leaves element null, and no node is
				// preselected.
				UIDocument uiDoc = GalbeFenModule.activeAddIn.UIApp.ActiveUIDocument;

				List<Autodesk.Revit.DB.Element> selectedElems = uiDoc.Selection.SelectionElements(m_doc);

				if (selectedElems != null && selectedElems.Count > 0)
				{
					if (selectedElems.Count == 1)
					{
						element = selectedElems[0];
					}
					else
					{
						bool allEqual = true;

						// Comparing neighbouring elements is enough, because equality is
						// transitive. With three elements, checking 0 against 1 and 1 against 2
						// covers all of them.
						for (int i = 1; i < selectedElems.Count; i++)
						{
							long elemId1 = selectedElems[i-1].CategoryOf64();
							int partClassId1 = CRevTagTool.getElementPartClass(selectedElems[i-1]);

							long elemId2 = selectedElems[i].CategoryOf64();
							int partClassId2 = CRevTagTool.getElementPartClass(selectedElems[i]);

							if (elemId1 != elemId2 || partClassId1 != partClassId2)
							{
								allEqual = false;
								break;
							}
						}

						if (allEqual)
						{
							element = selectedElems[0];
						}
					}
				}

				initCategoryTree(m_trvCatsAll, Discipline.All, element);

				initCategoryTree(m_trvCatsVent, Discipline.Ventilation, element);
				initCategoryTree(m_trvCatsPipe, Discipline.Piping, element);
				initCategoryTree(m_trvCatsEle, Discipline.Electrical, element);
				initCategoryTree(m_trvCatsOther, Discipline.Other, element);
				initCategoryTab(m_tabCats);
			}

			/// <summary>
			/// Updates controls from data.
			/// </summary>
			protected void updateControls()
			{
				m_btnLoadTag.Enabled = true;
				m_btnUnloadTag.Enabled = false;
				m_btnEditTag.Enabled = false;
				m_btnTag.Enabled = true;

				updateCategoryTree(m_trvCatsAll);

				updateCategoryTree(m_trvCatsVent);

				updateCategoryTree(m_trvCatsPipe);

				updateCategoryTree(m_trvCatsEle);

				updateCategoryTree(m_trvCatsOther);

				if (m_trvCatsCurrent.SelectedNode != null)
				{
					handleCatTreeNodeSelected(m_trvCatsCurrent, m_trvCatsCurrent.SelectedNode);
				}
				GC.KeepAlive(this);
			}

			/// <summary>
			/// Updates tag-related data of the given Category tree view from the list of
			/// available loaded elements.
			/// </summary>
			/// <param name="trvCats">TreeView object.</param>
			protected void updateCategoryTree(TreeView trvCats)
			{
				//
				// INPUT VALIDATION
				//

				if (trvCats == null)
					throw new ArgumentException("trvCats is null");

				//
				// Update all nodes.
				//

				if (trvCats.Nodes != null)
				{
					System.Collections.IEnumerator e = trvCats.Nodes.GetEnumerator();

					while (e.MoveNext())
					{
						TreeNode node = (TreeNode)(e.Current);

						updateCatTreeNode(node);
					}

					IDisposable disp = e as IDisposable;
					if (disp != null)
						disp.Dispose();
				}

				GC.KeepAlive(this);
			}

			/// <summary>
			/// Initializes Firstly visible Category tree view tab - depends on the
			/// category of the selected element.
			/// </summary>
			protected void initCategoryTab(TabControl tabCats)
			{
				//
				// INPUT VALIDATION
				//

				if (tabCats == null)
					throw new ArgumentException("tabCats is null");

				//
				// Select the firstly visible tab: the preselected discipline if one
				// exists, otherwise the discipline that was active previously.
				//

				Discipline discipline = getCurrentDiscipline();
				// A preselected element's discipline wins over the tab the user last had active
				// for this document.
				if (m_trvCatsPreselection != null)
					discipline = (Discipline)(m_trvCatsPreselection.Tag);

				TabPage page = null;

				foreach (TabPage pageTmp in tabCats.TabPages)
				{
					if (pageTmp == null)
						continue;

					TreeView trvCats = pageTmp.Tag as TreeView;
					if (trvCats == null)
						continue;

					Discipline trvDiscipline = (Discipline)(trvCats.Tag);

					if (trvDiscipline == discipline)
					{
						page = pageTmp;
						break;
					}
				}

				if (page != null)
					tabCats.SelectedTab = page;

				GC.KeepAlive(this);
			}

			/// <summary>
			/// Updates tag-related data of the given tree node and its children.
			/// </summary>
			/// <param name="node">TreeNode object.</param>
			protected void updateCatTreeNode(TreeNode node)
			{
				if (node == null)
					return;

				CTaggableItem item = node.Tag as CTaggableItem;
				CTagType tag = null;

				if (item != null)
					tag = item.tag;

				node.NodeFont = (tag != null) ? sm_fontBold : null;

				if (node.Nodes != null)
				{
					System.Collections.IEnumerator e = node.Nodes.GetEnumerator();

					while (e.MoveNext())
					{
						TreeNode subNode = (TreeNode)(e.Current);

						updateCatTreeNode(subNode);
					}

					IDisposable disp = e as IDisposable;
					if (disp != null)
						disp.Dispose();
				}

				GC.KeepAlive(this);
			}


			/// <summary>
			/// Handles tree node selected event. Updates tag check list box contents.
			/// </summary>
			protected void handleCatTreeNodeSelected(TreeView trvCats, TreeNode node)
			{
				//
				// INPUT VALIDATION
				//

				if (trvCats == null)
					throw new ArgumentException("trvCats is null");

				//
				// Update global state
				//

				m_btnUnloadTag.Enabled = false;
				m_btnEditTag.Enabled = false;

				setTagPreview(null);

				m_lbxTags.Items.Clear();
				m_lbxTags.Tag = null;

				setCurrentItem((Discipline)(trvCats.Tag), null);

				//
				// Ignore if the new selection is null.
				//

				if (node == null)
				{
					GC.KeepAlive(this);
					return;
				}

				//
				// Get item object.
				//

				CTaggableItem item = node.Tag as CTaggableItem;
				if (item == null)
				{
					GC.KeepAlive(this);
					return;
				}

				setCurrentItem((Discipline)trvCats.Tag, item);

				//
				// Update tag check list box.
				//

				m_lbxTags.Tag = node;

				IList<CTagType> tags = item.getTagsAvailable();
				if ((tags == null) || (tags.Count <= 0))
				{
					GC.KeepAlive(this);
					return;
				}

				//
				// Show user overriden tag selectedly and only if it's available.
				//

				string overridenTag;
				if (item.tag != null)
					overridenTag = item.tag.fullName;
				else
					overridenTag = string.Empty;

				if (overridenTag == null)
					overridenTag = string.Empty;

				//
				// Order the list tags alphabetically.
				//

				SortedList<string, CTagType> orderedTags = new SortedList<string, CTagType>(tags.Count, new Welvidor.WPFAPI.Utils.NaturalStringOrderComparer());

				foreach (CTagType tagOrder in tags)
				{
					if (tagOrder == null)
						continue;

					orderedTags.Add(tagOrder.fullName, tagOrder);
				}

				CTagType selectedTag = null;

				foreach (CTagType tagAdd in orderedTags.Values)
				{
					if (tagAdd == null)
						continue;

					// Only the tag equal to the stored override is checked. An override that is
					// not among the available tags leaves every box unchecked.
					bool isSelected = (string.Compare(tagAdd.fullName, overridenTag, StringComparison.CurrentCulture) == 0);

					m_lbxTags.Items.Add(tagAdd, isSelected);

					if (isSelected)
						selectedTag = tagAdd;
				}

				//
				// Show preview image.
				//

				if (selectedTag != null)
					m_lbxTags.SelectedItem = selectedTag;

				GC.KeepAlive(this);
			}

			/// <summary>
			/// Updates the preview image.
			/// </summary>
			protected void setTagPreview(TagPreview tagPreview)
			{
				//
				// Stop asynchronous preview timer, if one is running.
				//

				stopAsyncPreviewTimer();

				//
				// Compare to previous value.
				//

				if ((tagPreview == null) || (!TagPreview.areSame(tagPreview, m_tagPreview)))
				{
					//
					// Synchronously release previous file handle.
					//

					Image image = m_picTag.Image;
					if (image != null)
					{
						m_picTag.Image = null;
						image.Dispose();
						image = null;
					}

					//
					// Update the preview image.
					//

					m_tagPreview = tagPreview;

					// The image is loaded on a timer tick rather than directly, so the list box
					// finishes its selection change before the slow family export runs.
					if (m_tagPreview != null)
					{
						startAsyncPreviewTimer(m_tagPreview.tagCategory, m_tagPreview.tagFamily, m_tagPreview.tagName);
					}
				}

				GC.KeepAlive(this);
			}

			/// <summary>
			/// Starts the timer for asynchronous loading of preview image.
			/// </summary>
			protected void startAsyncPreviewTimer(long category, string tagFamily, string tagName)
			{
				stopAsyncPreviewTimer();

				m_AsyncPreviewTimer = new AsyncPreviewTimer(this, category, tagFamily, tagName);
				// An interval of 1 ms means the timer fires on the next pass of the message loop.
				// OnTick stops the timer, so each load runs once.
				m_AsyncPreviewTimer.Interval = 1;
				m_AsyncPreviewTimer.Start();

				GC.KeepAlive(this);
			}

			/// <summary>
			/// Stops the asynchronous preview loading timer.
			/// </summary>
			protected void stopAsyncPreviewTimer()
			{
				if (m_AsyncPreviewTimer != null)
				{
					m_AsyncPreviewTimer.Stop();
					m_AsyncPreviewTimer = null;
				}
			}

			/// <summary>
			/// Determines whether items o1 and o2 are at the same place in the dialog.
			/// </summary>
			/// <param name="o1">CTaggableItem object.</param>
			/// <param name="o2">CTaggableItem object.</param>
			/// <returns>true if equal; otherwise, false.</returns>
			protected static bool areEqualItems(CTaggableItem o1, CTaggableItem o2)
			{
				//
				// Determine type of object.
				//

				if (o1 == null || o2 == null)
					return false;

				// Items match only if they have the same concrete type and the same id. A part
				// class also needs an equal parent, so the same part class id under two categories
				// counts as different.
				if (o1.GetType() != o2.GetType())
					return false;

				if (o1.GetType() == typeof(CCategory))
				{
					//
					// The pair of objects represent categories -> Compare the category IDs.
					//

					CCategory c1 = (CCategory)o1;
					CCategory c2 = (CCategory)o2;

					if (c1.id != c2.id)
						return false;
				}
				else if (o1.GetType() == typeof(CPartClass))
				{
					//
					// The pair of objects represent part classes -> Compare the part class ID:s.
					//

					CPartClass p1 = (CPartClass)o1;
					CPartClass p2 = (CPartClass)o2;

					if (p1.id != p2.id)
						return false;

					//
					// The part classes should have same part as well -> Compare the parent nodes which MUST be CCategory objects.
					//

					if (p1.parent == null || p2.parent == null)
						return false;

					if (!areEqualItems(p1.parent, p2.parent))
						return false;
				}
				else
					throw new InvalidOperationException("Unsupported CTaggableItem-derived type.");

				return true;
			}

			/// <summary>
			/// Gets currently selected item in specified discipline.
			/// </summary>
			/// <param name="discipline">Discipline.</param>
			/// <returns>CTaggableItem object.</returns>
			protected CTaggableItem getCurrentItem(Discipline discipline)
			{
				CatTreeViewRecent recent = null;

				// The recent state is kept per document in a static map. It is reset in
				// onOpenDocument and removed in onCloseDocument, and the setters recreate it when
				// missing.
				if (!sm_catTreeViewRecent.TryGetValue(document, out recent) || (recent == null))
				{
					GC.KeepAlive(this);
					return null;
				}

				CTaggableItem item = null;
				if (!recent.items.TryGetValue(discipline, out item) || (item == null))
				{
					GC.KeepAlive(this);
					return null;
				}

				return item;
			}

			/// <summary>
			/// Sets the currently selected item in specified discipline.
			/// </summary>
			/// <param name="discipline">Discipline.</param>
			/// <param name="item">CTaggableItem object.</param>
			protected void setCurrentItem(Discipline discipline, CTaggableItem item)
			{
				CatTreeViewRecent recent = null;

				if (!sm_catTreeViewRecent.TryGetValue(document, out recent) || (recent == null))
				{
					recent = new CatTreeViewRecent();
					sm_catTreeViewRecent[document] = recent;
				}

				recent.items[discipline] = item;

				GC.KeepAlive(this);
			}

			/// <summary>
			/// Gets the discpline that was active at the previous time for this Revit project.
			/// </summary>
			/// <returns>Discipline.</returns>
			protected Discipline getCurrentDiscipline()
			{
				CatTreeViewRecent recent = null;

				if (!sm_catTreeViewRecent.TryGetValue(document, out recent) || (recent == null))
				{
					GC.KeepAlive(this);
					return Discipline.All;
				}

				try
				{
					return recent.discipline;
				}
				finally
				{
					GC.KeepAlive(this);
				}
			}

			/// <summary>
			/// Sets the discipline that would be active at the next time when this Revit project is opened.
			/// </summary>
			/// <param name="discipline">Discipline.</param>
			protected void setCurrentDiscipline(Discipline discipline)
			{
				CatTreeViewRecent recent = null;

				if (!sm_catTreeViewRecent.TryGetValue(document, out recent) || (recent == null))
				{
					recent = new CatTreeViewRecent();
					sm_catTreeViewRecent[document] = recent;
				}

				recent.discipline = discipline;

				GC.KeepAlive(this);
			}
		}

		#endregion

		#region Updater implementation

		/// <summary>
		/// Updater that reacts to changes of tag elements.
		/// </summary>
		protected partial class CUpdater : CRevUpdater
		{
			public override void registerUpdater()
			{
				base.registerUpdater();
				addTriggers();
			}

			public override string GetUpdaterName()
			{
				return "BelviLix for Revit tag tool updater";
			}

			public void addTriggers()
			{
				// The updater reacts to added IndependentTag elements. removeAllTriggers drops
				// this trigger, and enableUpdater adds it back.
				using (ElementClassFilter filter = new ElementClassFilter(typeof(IndependentTag)))
				{
					addTrigger(filter, CRevUpdater.CRevChangeTypeFlag.addChange);
				}
			}
		}

		/// <summary>
		/// Reads the data from data storage.
		/// </summary>
		/// <param name="rdoc">Document object.</param>
		/// <param name="cdoc">CDocument object.</param>
		protected static void loadDocumentData(Document rdoc, CDocument cdoc)
		{
			//
			// INPUT VERIFICATION
			//

			if (rdoc == null)
				throw new ArgumentException("rdoc is null");
			if (cdoc == null)
				throw new ArgumentException("cdoc is null");

			bool tagOnPlacement = false;
			readTagOnPlacementValue(rdoc, ref tagOnPlacement);
			cdoc.tagOnPlacement = tagOnPlacement;

			//
			// Get data carrier object.
			//

			Element elem = getDataCarrier(rdoc);
			if (elem == null)
				throw new InvalidOperationException("Data carrier object is not available");

			//
			// Create the schema
			//

			createSchema();

			//
			// Read the stored settings.
			//

			bool tagsEnabled = false;
			List<CTagInfo> tags = new List<CTagInfo>();

			Entity entity = elem.GetEntity(sm_schemaMain);
			if ((entity != null) && entity.IsValid())
			{
				// Any non-empty string counts as enabled. Saving writes "1" for enabled and an
				// empty string for disabled.
				string enabled = entity.Get<string>("tagsEnabled");
				if (!string.IsNullOrEmpty(enabled))
					tagsEnabled = true;

				string data = entity.Get<string>("tags");
				if (!string.IsNullOrEmpty(data))
				{
					// Stored format: records separated by '<', fields by '|', in the order
					// category|partClass|family|type, for example "-2008044|-1|M_Duct
					// Tag|Standard<-2008044|12|M_Duct Tag|Size". A record with the wrong field
					// count or with unparsable numbers is skipped.
					foreach (string record in data.Split('<'))
					{
						if (string.IsNullOrEmpty(record))
							continue;

						string[] fields = record.Split('|');
						if (fields.Length != 4)
							continue;

						long category = NullCategoryId;
						// NullCategoryId marks "no category" and is rejected here. Other negative
						// values pass through unchanged.
						if (!long.TryParse(fields[0], out category) || (category == NullCategoryId))
							continue;

						int partClassId = NullPartClassId;
						if (!int.TryParse(fields[1], out partClassId))
							continue;

						// Family or type names containing '<' or '|' would split incorrectly on
						// reading; those records fall out through the field count check.
						string tagFamily = fields[2];
						if (string.IsNullOrEmpty(tagFamily))
							continue;

						string tagType = fields[3];
						if (string.IsNullOrEmpty(tagType))
							continue;

						tags.Add(new CTagInfo(category, partClassId, tagFamily, tagType));
					}
				}
			}

			//
			// Update configuration.
			//

			cdoc.tagsEnabled = tagsEnabled;
			// The configuration is replaced as a whole; nothing from an earlier load is kept. If
			// two records share a key, the later one wins.
			cdoc.tagConfig.clear();

			foreach (CTagInfo info in tags)
			{
				if (info == null)
					continue;

				cdoc.tagConfig.addTag(info.category, info.partClassId, info);
			}
		}

		/// <summary>
		/// Stores the data to data storage.
		/// </summary>
		/// <param name="rdoc">Document object.</param>
		/// <param name="cdoc">CDocument object.</param>
		protected static void saveDocumentData(Document rdoc, CDocument cdoc)
		{
			//
			// INPUT VERIFICATION
			//

			if (rdoc == null)
				throw new ArgumentException("rdoc is null");
			if (cdoc == null)
				throw new ArgumentException("cdoc is null");

			saveTagOnPlacementValue(rdoc, cdoc);

			//
			// Get data carrier object.
			//

			Element elem = getDataCarrier(rdoc);
			if (elem == null)
				throw new InvalidOperationException("Data carrier object is not available");

			//
			// Create the schema
			//

			createSchema();

			//
			// Update schema
			//
			Transaction trans = new Transaction(rdoc, CRevString.localStr(42342, "Save tag settings"));
			bool commit = false;
			try
			{
				trans.Start();

				StringBuilder data = new StringBuilder();

				IList<CTagInfo> tags = cdoc.tagConfig.getAllTags();

				foreach (CTagInfo info in tags)
				{
					if (info == null)
						continue;

					if (data.Length > 0)
						data.Append("<");
					data.Append(info.category);
					data.Append("|");
					data.Append(info.partClassId);
					data.Append("|");
					data.Append(info.tagFamily);
					data.Append("|");
					data.Append(info.tagType);
				}

				// A fresh entity replaces whatever was stored on the carrier element, so both
				// fields are always written together.
				Entity entity = new Entity(sm_schemaMain);
				string enabled;
				if (cdoc.tagsEnabled)
					enabled = "1";
				else
					enabled = string.Empty;

				entity.Set<string>("tagsEnabled", enabled);
				entity.Set<string>("tags", data.ToString());

				elem.SetEntity(entity);

				trans.Commit();
				commit = true;
			}
			finally
			{
				// If anything before Commit throws, the transaction is disposed without
				// committing, and Revit rolls it back.
				if (!commit)
					trans.Dispose();
			}

			// This Dispose runs only after a successful commit, because an exception leaves the
			// method before reaching it.
			trans.Dispose();
		}

		#endregion

		#region Common utility methods

		/// <summary>
		/// Gets the data carrier object of specified Revit document.
		/// </summary>
		/// <param name="rdoc">Document object.</param>
		/// <returns>Element object.</returns>
		protected static Element getDataCarrier(Document rdoc)
		{
			//
			// INPUT VERIFICATION
			//

			if (rdoc == null)
				throw new ArgumentException("rdoc is null");

			//
			// Get the data carrier
			//

			List<Element> elems = ElementIter.Elements(rdoc, BuiltInCategory.OST_ProjectInformation);
			// Settings are kept on the first non-null Project Information element. If there is
			// none, load and save both throw.
			if (elems == null || elems.Count <= 0)
				return null;

			foreach(Element elem in elems)
			{
				if (elem == null)
					continue;

				return elem;
			}

			return null;
		}

		/// <summary>
		/// Looks up the tag settings schema in the extensible storage and
		/// creates it if it doesn't exist yet.
		/// </summary>
		/// <remarks>Uses sm_schemaMain variable for storing the schema.</remarks>
		/// <exception cref="System.InvalidOperationException" />
		protected static void createSchema()
		{
			//
			// Define the Schema
			//

			Guid guid = new Guid("DDDB80A4-9866-48AF-A737-FC80ECDD3C43");
			string name = "BelviLix_TagSettings";
			string vendorId = "MAGI";
			string doc = "BelviLix tag tool settings";

			// The schema is cached statically once it has been found or built. Lookup by GUID
			// comes first, so an existing schema is reused instead of built again.
			if (sm_schemaMain == null)
			{
				//
				// Lookup the Schema object in the data storage.
				//

				sm_schemaMain = Autodesk.Revit.DB.ExtensibleStorage.Schema.Lookup(guid);

				if (sm_schemaMain == null)
				{
					SchemaBuilder sbuilder = null;
					FieldBuilder fbuilder = null;

					sbuilder = new SchemaBuilder(guid);
					sbuilder.SetSchemaName(name);
					sbuilder.SetVendorId(vendorId);
					sbuilder.SetReadAccessLevel(AccessLevel.Public);
					sbuilder.SetWriteAccessLevel(AccessLevel.Public);
					sbuilder.SetDocumentation(doc);

					// Simple types.
					fbuilder = sbuilder.AddSimpleField("tagsEnabled", typeof(string));

					fbuilder = sbuilder.AddSimpleField("tags", typeof(string));

					//
					// Create the new schema.
					//

					try
					{
						// Finish failing is turned into null so that the single check below
						// reports it.
						sm_schemaMain = sbuilder.Finish();
					}
					catch
					{
						sm_schemaMain = null;
					}

					//
					// Make sure the schema has been created.
					//

					if (sm_schemaMain == null)
						throw new InvalidOperationException("Schema could not be created (main).");
				}
			}
		}

		/// <summary>
		/// Gets the currently defined tag type for the specified element.
		/// </summary>
		/// <param name="cdoc">CDocument object.</param>
		/// <param name="category">Element category ID.</param>
		/// <param name="partClassId">Element part class ID, or -1 if not defined.</param>
		/// <returns>CTagType object, or null if tag not defined.</returns>
		protected static CTagType getCurrentTag(CDocument cdoc, long category, int partClassId)
		{
			//
			// INPUT VERIFICATION
			//

			if (cdoc == null)
				throw new ArgumentException("cdoc is null");

			//
			// Return current tag.
			//

			CTagInfo info = cdoc.tagConfig.findTag(category, partClassId);
			return (info != null) ? new CTagType(info.tagFamily, info.tagType) : null;
		}

		/// <summary>
		/// Gets the tag type that will be applied to the specified element.
		/// </summary>
		/// <param name="rdoc">Revit Document object.</param>
		/// <param name="category">Element category ID.</param>
		/// <param name="partClassId">Element part class ID, or -1 if not defined.</param>
		/// <returns>CTagType object, or null if tag not defined.</returns>
		protected static CTagType getEffectiveTag(Document rdoc, long category, int partClassId)
		{
			//
			// INPUT VERIFICATION
			//

			if (rdoc == null)
				throw new ArgumentException("rdoc is null");
			
			//
			// Return current tag.
			//

			CDocument cdoc = getDocument(rdoc);
			if (cdoc == null)
				return null;

			CTagInfo info = cdoc.tagConfig.findEffectiveTag(category, partClassId);
			return (info != null) ? new CTagType(info.tagFamily, info.tagType) : null;
		}

		/// <summary>
		/// Reads tag on placement value
		/// </summary>
		/// <param name="rdoc">Revit Document object.</param>
		/// <param name="tagOnPlacement">Whether to tag on placement or not.</param>
		protected static void readTagOnPlacementValue(Document rdoc, ref bool tagOnPlacement)
		{

			CRevDocument revDoc = CRevDocument.get(rdoc);
			if (revDoc == null)
				throw new InvalidOperationException("CRevDocument object is not available");

			tagOnPlacement = revDoc.tagOnPlacement;
		}

		/// <summary>
		/// Prepares data for the dialog.
		/// </summary>
		/// <param name="rdoc">Document object.</param>
		/// <param name="cdoc">CDocument object.</param>
		/// <returns>List of root-level CRevTagTool.CTaggable objects.</returns>
		protected static unsafe List<CTaggableItem> prepareDialogData(Document rdoc, CDocument cdoc)
		{
			//
			// INPUT VERIFICATION
			//

			if (rdoc == null)
				throw new ArgumentException("rdoc is null");
			if (cdoc == null)
				throw new ArgumentException("cdoc is null");

			CRevDocument revdoc = CRevDocument.get(rdoc);
			if (revdoc == null)
				throw new InvalidOperationException("revdoc is null");

			//
			// Build the list of categories and their available tags.
			//

			List<CTaggableItem> cats = new List<CTaggableItem>();

			foreach (Autodesk.Revit.DB.Category cat in rdoc.Settings.Categories)
			{
				if (cat == null)
					continue;

				if (string.IsNullOrEmpty(cat.Name))
					continue;

				// Only categories that have a matching tag category are listed, so categories with
				// no tag type are never offered.
				long tagCategory = CRevTagTool.getTagCategory(cat.Id.GetValue());
				if (tagCategory == CRevTagTool.NullCategoryId)
					continue;


				List<CTagType> tagsAvailable = CRevTagTool.getAvailableTags(rdoc, cat.Id.GetValue());
				CTagType tag = CRevTagTool.getCurrentTag(cdoc, cat.Id.GetValue(), CRevTagTool.NullPartClassId);

				// A stored override whose family type is no longer loaded is dropped, so the
				// dialog never shows a tag it cannot apply.
				if (tag != null && !isTagAvailable(tag, tagsAvailable))
					tag = null;

				CCategory item = new CCategory(cat.Name, null, null, tagCategory, tagsAvailable, tag, cat.Id);

				cats.Add(item);
			}

			//
			// Build list of part classes and available tags for each category.
			//

			foreach (CTaggableItem taggableItem in cats)
			{
				CCategory cat = (CCategory)taggableItem;

				List<CPartClass> parts = new List<CPartClass>();

				List<int> partIds = getPartClasses(cat.id.GetValue());
				if (partIds == null || partIds.Count <= 0)
					continue;

				foreach (int id in partIds)
				{
					// The "no part class" id is covered by the category item itself, so it gets no
					// child entry.
					if (id == CRevTagTool.NullPartClassId)
						continue;

					string name = CRevTagTool.getPartClassName(revdoc.datasetProject(), cat.id, id);

					// Part class 353 is shown with a fixed name.
					if (id == 353)
						name = CRevString.localStr(60702, "Chambers & Roof drains");

					if (string.IsNullOrEmpty(name))
						continue;


					CTagType tag = CRevTagTool.getCurrentTag(cdoc, cat.id.GetValue(), id);
					// Part classes have no list of their own and take the available tags from
					// their category; getTagsAvailable also walks up to the parent.
					if (tag != null && !isTagAvailable(tag, cat.tagsAvailable))
						tag = null;

					CPartClass part = new CPartClass(name, cat, null, cat.tagCategory, null, tag, id);
					parts.Add(part);
				}

				foreach (CPartClass part in parts)
				{
					cat.addChild(part);
				}
			}

			return cats;
		}

		/// <summary>
		/// Commits data from dialog to internal data structures.
		/// </summary>
		/// <param name="rdoc">Document object.</param>
		/// <param name="cdoc">CDocument object.</param>
		/// <param name="data">List of CRevTagTool.CTaggable objects.</param>
		protected static void applyDialogData(Document rdoc, CDocument cdoc, List<CTaggableItem> data, bool tagsEnabled, bool tagOnPlacement)
		{
			//
			// INPUT VERIFICATION
			//

			if (rdoc == null)
				throw new ArgumentException("rdoc is null");
			if (cdoc == null)
				throw new ArgumentException("cdoc is null");
			if (data == null)
				throw new ArgumentException("data is null");

			//
			// Update configuration.
			//

			cdoc.tagsEnabled = tagsEnabled;
			cdoc.tagOnPlacement = tagOnPlacement;
			// The configuration is rebuilt from the dialog tree alone. Any stored entry for a
			// category not in the tree is lost at this point.
			cdoc.tagConfig.clear();

			foreach (CTaggableItem item in data)
			{
				CCategory cat = item as CCategory;
				if (cat == null)
					throw new ArgumentException("Invalid item in data collection");

				// A category tag is stored under NullPartClassId; it becomes the fallback that
				// findEffectiveTag uses for the category's part classes.
				if (cat.tag != null)
					cdoc.tagConfig.addTag(cat.id.GetValue(), NullPartClassId, new CTagInfo(cat.id.GetValue(), NullPartClassId, cat.tag.familyName, cat.tag.name));

				foreach (CTaggableItem child in item.children)
				{
					CPartClass part = child as CPartClass;
					if (part == null)
						throw new ArgumentException("Invalid item in data collection");

					if (part.tag != null)
						cdoc.tagConfig.addTag(cat.id.GetValue(), part.id, new CTagInfo(cat.id.GetValue(), part.id, part.tag.familyName, part.tag.name));
				}
			}
		}

		/// <summary>
		/// Updates tag-related data of the specified dialog data objects.
		/// </summary>
		/// <param name="rdoc">Document object.</param>
		/// <param name="data">List of CRevTagTool.CTaggable objects.</param>
		protected static void updateDialogData(Document rdoc, List<CTaggableItem> data)
		{
			//
			// INPUT VERIFICATION
			//

			if (rdoc == null)
				throw new ArgumentException("rdoc is null");

			if (data == null)
				throw new ArgumentException("data is null");

			//
			// Update tags of all categories and part classes.
			//

			foreach (CTaggableItem item in data)
			{
				CCategory cat = item as CCategory;
				if (cat == null)
					continue;

				//
				// Get new available tags.
				//

				List<CTagType> tagsAvailable = CRevTagTool.getAvailableTags(rdoc, cat.id.GetValue());
				// Replacing the available list also clears the category's own override when it is
				// no longer available. Part class overrides are checked below against the same
				// list.
				cat.tagsAvailable = tagsAvailable;

				//
				// Update part class tags, too.
				//

				foreach (CTaggableItem child in cat.children)
				{
					CPartClass part = child as CPartClass;
					if (part == null)
						continue;

					if ((part.tag != null) && (!isTagAvailable(part.tag, tagsAvailable)))
						part.tag = null;
				}
			}
		}

		/// <summary>
		/// Gets preview image of specified family symbol.
		/// </summary>
		/// <param name="rdoc">Document object.</param>
		/// <param name="category">FamilySymbol.category.</param>
		/// <param name="familyName">Family name.</param>
		/// <param name="typeName">Type name.</param>
		/// <returns>Image object.</returns>
		/// <remarks>The returned image might need to be scaled up.</remarks>
		/// <exception cref="ArgumentException">
		/// Thrown when one or more parameters contains an illegal value.
		/// </exception>
		protected static Image getPreviewImage(Document rdoc, long category, string familyName, string typeName)
		{
			//
			// INPUT VERIFICATION
			//

			if (rdoc == null)
				throw new ArgumentException("rdoc is null");

			if (category == NullCategoryId)
				throw new ArgumentException("category is invalid");

			if (string.IsNullOrEmpty(familyName))
				throw new ArgumentException("familyName is null or empty");

			if (string.IsNullOrEmpty(typeName))
				throw new ArgumentException("typeName is null or empty");

			//
			// Find the symbol object.
			//

			FamilySymbol s = ElementIter.FamilySymbol(rdoc, (BuiltInCategory)category, familyName, typeName);
			if (s == null)
				return null;

			Family family = s.Family;
			if (family == null)
				return null;

			//
			// Load the document.
			// Load Revit document and export an image of the symbol to temporary file
			// which will then be loaded into a new Image object.
			//

			Image image = null;
			string file = null;

			int cc = 1;
			while (true)
			{
				int pid = System.Diagnostics.Process.GetCurrentProcess().Id;
				// Including the process id keeps two concurrent Revit sessions from picking the
				// same temporary file; the counter separates names inside one session. Example:
				// with pid 4120 the first candidate is "mctagpreview245987-1-4120.tmp".
				file = "mctagpreview245987-" + cc + "-" + pid + ".tmp";
				file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), file);

				try
				{
					if (File.Exists(file))
						File.Delete(file);

					break;
				}
				catch (System.IO.IOException)
				{
					++cc;
				}

				if (cc > 100)
					break;
			}

			string pictureFileName = file + ".img";

			// The add-in's exception reporting is turned off while the family is looked up or
			// opened for editing, and the saved flag is put back afterwards. EditFamily failures
			// are therefore not reported to the user through the add-in here.
			bool save = BelviLixforRevit.instance.reportExceptions;
			BelviLixforRevit.instance.reportExceptions = false;

			Document fdoc = null;
			bool alreadyOpen = false;

			fdoc = CRevFamilyDocument.findDocumentFromApp(sm_UIApp, family);
			if (fdoc == null)
			{
				fdoc = rdoc.EditFamily(family);
			}
			else
			{
				alreadyOpen = true;
			}

			BelviLixforRevit.instance.reportExceptions = save;

			// When no family document could be obtained, image is still null, so the caller
			// receives null and shows no preview; so does one the user has open but never saved,
			// as it has no file to copy (see below).
			if (fdoc == null || alreadyOpen && string.IsNullOrEmpty(fdoc.PathName))
				return image;

			SaveAsOptions options = new SaveAsOptions();
			options.OverwriteExistingFile = true;
			CRevFamilyDocument.setReferenceLineVisibility(fdoc, false);

			// SaveAs would make the temporary file the path of a family document the user already
			// has open, so that the user's later saves went to the temp folder; such a document is
			// not saved here, the file it was saved to is copied instead.
			if (alreadyOpen == false)
				fdoc.SaveAs(file, options);

			try
			{
				// The saved copy gets "-1" appended before the extension, so "...-1-4120.tmp"
				// becomes "...-1-4120-1.tmp". Later steps read the copy rather than the file just
				// written by SaveAs (or the file of the family document the user has open).
				string file2 = file.Substring(0, file.Length - 4) + "-1.tmp";

				File.Copy(alreadyOpen ? fdoc.PathName : file, file2, true);
				file = file2;
			}
			catch (System.IO.IOException)
			{
				return image;
			}

			// A family document opened here is closed without saving. One the user already had
			// open stays open, and only the reference line visibility hidden for the export is
			// restored.
			if (alreadyOpen == false)
			{
				fdoc.Close(false);
				fdoc.Dispose();
				fdoc = null;
			}
			else
			{
				CRevFamilyDocument.setReferenceLineVisibility(fdoc, true);
			}

			// Image conversion goes through Module1.ksn, which writes pictureFileName from the
			// copied family file. If it reports failure, no image is loaded.
			if (!Module1.ksn(file, pictureFileName))
				return image;

			try
			{
				// Image.FromFile keeps the file open for as long as the image exists. This is why
				// the dialogs dispose the previous image before showing a new one.
				image = Image.FromFile(pictureFileName);
			}
			catch (Exception)
			{
				image = null;
			}

			//
			// Return the image.
			//

			return image;
		}

		/// <summary>
		/// Determines whether Enable Tagging check box is enabled in the CRevTagTool.CDialog dialog.
		/// </summary>
		/// <param name="rdoc">Document object.</param>
		/// <returns>true if enabled; otherwise, false.</returns>
		protected static bool isTaggingEnabled(Document rdoc)
		{
			if (rdoc == null)
				return false;

			CDocument cdoc = getDocument(rdoc);
			return (cdoc != null) ? cdoc.tagsEnabled : false;
		}

		/// <summary>
		/// Gets a list of available tags for specified category.
		/// </summary>
		/// <param name="rdoc">Document object.</param>
		/// <param name="category">Element category ID.</param>
		/// <returns>List of CTagType objects.</returns>
		protected static List<CTagType> getAvailableTags(Document rdoc, long category)
		{
			//
			// INPUT VERIFICATION
			//

			if (rdoc == null)
				throw new ArgumentException("rdoc is null");

			//
			// Get list of tags that are available for user.
			//

			List<CTagType> tags = new List<CTagType>();

			long elemCategory = getTagCategory(category);

			if (elemCategory == NullCategoryId)
				return tags;


			List<FamilySymbol> symbols = ElementIterGeneric.ElementTypes<FamilySymbol>(rdoc, (BuiltInCategory)elemCategory);
			if (symbols == null || symbols.Count == 0)
				return tags;


			foreach (FamilySymbol symbol in symbols)
			{
				if (symbol == null)
					continue;

				if (string.IsNullOrEmpty(symbol.Family.Name))
					continue;

				if (string.IsNullOrEmpty(symbol.Name))
					continue;

				tags.Add(new CTagType(symbol.Family.Name, symbol.Name));
			}

			return tags;
		}

		protected static bool isTagAvailable(CTagType tag, IList<CTagType> tagsAvailable)
		{
			//
			// INPUT VERIFICATION
			//

			if (tag == null)
				throw new ArgumentException("tag is null");

			if (tagsAvailable == null)
				return false;

			//
			// Look through the list.
			//

			foreach (CTagType current in tagsAvailable)
			{
				if (current == null)
					continue;

				if (CTagType.isEqual(tag, current))
					return true;
			}

			return false;
		}

		/// <summary>
		/// Unloads the specified family symbol from this document.
		/// </summary>
		/// <param name="rdoc">Document object.</param>
		/// <param name="familyName">Family name.</param>
		/// <param name="typeName">Type name.</param>
		/// <returns>true if succeeded; otherwise, false.</returns>
		protected static bool unloadFamilyType(Document rdoc, string familyName, string typeName)
		{
			//
			// INPUT VERIFICATION
			//

			if (rdoc == null)
				throw new ArgumentException("rdoc is null");

			if (string.IsNullOrEmpty(familyName))
				throw new ArgumentException("familyName is invalid");

			if (string.IsNullOrEmpty(typeName))
				throw new ArgumentException("typeName is invalid");

			//
			// Find target objects.
			//

			FamilySymbol symbol = ElementIter.FamilySymbol(rdoc, familyName, typeName);
			if (symbol == null)
				return false;

			Family family = symbol.Family;
			if (family == null)
				return false;

			//
			// Delete elements.
			//

			try
			{
				Transaction trans = new Transaction(rdoc, CRevString.localStr(42310, "Unload tag type"));
				bool trans_committed = false;
				try
				{
					trans.Start();

					// The family is deleted as well once its last type is gone, so no empty family
					// is left in the project.
					rdoc.Delete(symbol.Id);
					if (!family.HasSymbols())
						rdoc.Delete(family.Id);

					trans.Commit();
					trans_committed = true;
				}
				finally
				{
					if (!trans_committed)
						trans.Dispose();
				}

				trans.Dispose();
			}
			catch
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Opens the specified family in editor.
		/// </summary>
		/// <param name="rdoc">Document object.</param>
		/// <param name="familyName">Family name.</param>
		/// <returns>true if part of the operation succeeded; false otherwise.</returns>
		/// <remarks>The user must reload the modified family manually.</remarks>
		protected static bool openFamilyInEditor(Document rdoc, string familyName)
		{
			//
			// INPUT VERIFICATION
			//

			if (rdoc == null)
				throw new ArgumentException("rdoc is null");

			if (string.IsNullOrEmpty(familyName))
				throw new ArgumentException("familyName is invalid");

			if (sm_UIApp == null)
				throw new InvalidOperationException("UIApplication object is not available.");

			//
			// Find target objects.
			//

			Family family = ElementIter.Family(rdoc, familyName);
			if (family == null)
				return false;
			
			// A family that is already open is only reported as success; it is not opened a second
			// time.
			Document fdoc = CRevFamilyDocument.findDocumentFromApp(sm_UIApp, family);
			if (fdoc == null)
			{
				bool save = BelviLixforRevit.instance.reportExceptions;
				BelviLixforRevit.instance.reportExceptions = false;
				fdoc = rdoc.EditFamily(family);
				BelviLixforRevit.instance.reportExceptions = save;
			}
			else
			{
				return true;
			}


			if (fdoc == null)
				return false; // user cancelled


			// The editable copy is saved to the temp folder under the family name, overwriting any
			// earlier copy. The user edits that copy and has to reload the family manually.
			string file = familyName + ".rfa";

			file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), file);

			SaveAsOptions options = new SaveAsOptions();
			options.OverwriteExistingFile = true;
			fdoc.SaveAs(file, options);

			//
			// Close and release the family document before opening the saved copy.
			//

			fdoc.Close(false);
			fdoc.Dispose();
			fdoc = null;

			try
			{
				sm_UIApp.OpenAndActivateDocument(file);
			}
			catch (Exception)
			{
				return false;
			}

			return true;
		}

		#endregion
	}
}
