/*
 * Holds one editable sheet row for a sheet grid. Number, name, panel code, row flags, the per-slot
 * view lists and the parameter items are kept in the base class property store, while the sheet,
 * old view ids and the validity flag are plain fields. saveInitValues takes a snapshot of the
 * number, the name and the selected view ids. checkEdited compares the current state with that
 * snapshot to set isEdited, and it changes nothing until a snapshot with some text exists. Setting
 * the number or name while the row is in use sends a value-change message through the default
 * Messenger.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.RevitAPI;
using Welvidor.RevitAPI.Element;
using Welvidor.WPFAPI.Message;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
	[DefaultMember("Item")]
	public class CRevSheetInfoVM : SimpleItemVM
	{
		private ViewSheet m_sheet;

		private List<ElementId> m_oldViews;

		private bool m_isValid;

		private string m_initValues;

		public CRevSheetInfoVM(ViewSheet sheet)
		{
			// Both collections are created before anything else, so the loops in recycle,
			// findParameter, currentViews and checkEdited never meet a missing collection on a new
			// row.
			SetPropertyValue("views", new List<CRevFilteredListCollectionView<CRevViewItemVM>>());
			SetPropertyValue("parameters", new ObservableCollection<CRevSheetManagerParameterItemVM>());
			isDisabledRow = false;
			isEditableRow = false;
			isEdited = false;
			this.sheet = sheet;
			oldViews = new List<ElementId>();
			isValid = true;
			isPermissionToEdit = true;
		}

		/// <summary>
		/// Clears IsSelected on each list's current item. The current item itself stays as it is,
		/// so currentViews still reports it.
		/// </summary>
		public void recycle()
		{
			foreach (CRevFilteredListCollectionView<CRevViewItemVM> view in views)
			{
				if (view.CurrentItem != null)
				{
					((SimpleItemVM)view.CurrentItem).IsSelected = false;
				}
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Linear search that matches on ParameterReference.IdentifierString. Items with no Model
		/// are skipped, and the first match is returned, or null if none matches.
		/// </summary>
		public CRevSheetManagerParameterItemVM findParameter(SheetManagerParameterReference parameterRef)
		{
			foreach (CRevSheetManagerParameterItemVM parameter in parameters)
			{
				if (parameter.Model == null)
				{
					continue;
				}
				SheetManagerParameterReference model = (SheetManagerParameterReference)parameter.Model;
				if (parameterRef.ParameterReference.IdentifierString == model.ParameterReference.IdentifierString)
				{
					GC.KeepAlive(this);
					return parameter;
				}
			}
			GC.KeepAlive(this);
			return null;
		}

		public ViewSheet sheet
		{
			get
			{
				ViewSheet result = m_sheet;
				return result;
			}
			set
			{
				m_sheet = value;
			}
		}

		public virtual string sheetNumber
		{
			get
			{
				string text = PropertyValue<string>("sheetNumber");
				return text;
			}
			set
			{
				// The value is stored first so that sheetNumberChanged reads and sends the new
				// number.
				SetPropertyValue("sheetNumber", value);
				sheetNumberChanged();
			}
		}

		public virtual string sheetName
		{
			get
			{
				string text = PropertyValue<string>("sheetName");
				return text;
			}
			set
			{
				SetPropertyValue("sheetName", value);
				sheetNameChanged();
			}
		}

		public virtual string mcPanelCode
		{
			get
			{
				string text = PropertyValue<string>("mcPanelCode");
				return text;
			}
			set
			{
				SetPropertyValue("mcPanelCode", value);
			}
		}

		public virtual ObservableCollection<CRevSheetManagerParameterItemVM> parameters
		{
			get
			{
				ObservableCollection<CRevSheetManagerParameterItemVM> result = PropertyValue<ObservableCollection<CRevSheetManagerParameterItemVM>>("parameters");
				return result;
			}
			set
			{
				SetPropertyValue("parameters", value);
			}
		}

		public virtual List<CRevFilteredListCollectionView<CRevViewItemVM>> views
		{
			get
			{
				List<CRevFilteredListCollectionView<CRevViewItemVM>> result = PropertyValue<List<CRevFilteredListCollectionView<CRevViewItemVM>>>("views");
				return result;
			}
			set
			{
				SetPropertyValue("views", value);
			}
		}

		public List<ElementId> oldViews
		{
			get
			{
				List<ElementId> result = m_oldViews;
				return result;
			}
			set
			{
				m_oldViews = value;
			}
		}

		/// <summary>
		/// Gives one id per view list that has a current item, in list order. Null lists and lists
		/// with no current item add nothing, so an index here need not match an index in views.
		/// </summary>
		public List<ElementId> currentViews()
		{
			List<ElementId> result = new List<ElementId>();
			foreach (CRevFilteredListCollectionView<CRevViewItemVM> view in views)
			{
				if (view == null)
				{
					continue;
				}
				if (view.CurrentItem != null)
				{
					CRevViewItemVM cRevViewItemVM = (CRevViewItemVM)view.CurrentItem;
					result.Add(ElemId.Create(cRevViewItemVM.Id));
				}
			}
			GC.KeepAlive(this);
			return result;
		}

		public virtual bool isDisabledRow
		{
			get
			{
				bool result = PropertyValue<bool>("isDisabledRow");
				return result;
			}
			set
			{
				SetPropertyValue("isDisabledRow", value);
			}
		}

		public virtual bool isEditableRow
		{
			get
			{
				bool result = PropertyValue<bool>("isEditableRow");
				return result;
			}
			set
			{
				SetPropertyValue("isEditableRow", value);
			}
		}

		public virtual bool isEdited
		{
			get
			{
				bool result = PropertyValue<bool>("isEdited");
				return result;
			}
			set
			{
				SetPropertyValue("isEdited", value);
			}
		}

		public virtual bool isDeleted
		{
			get
			{
				bool result = PropertyValue<bool>("isDeleted");
				return result;
			}
			set
			{
				SetPropertyValue("isDeleted", value);
			}
		}

		public virtual bool isPermissionToEdit
		{
			get
			{
				bool result = PropertyValue<bool>("isPermissionToEdit");
				return result;
			}
			set
			{
				SetPropertyValue("isPermissionToEdit", value);
			}
		}

		public bool isValid
		{
			get
			{
				bool result = m_isValid;
				return result;
			}
			set
			{
				m_isValid = value;
			}
		}

		/// <summary>
		/// Stores number and name as one string, for example "A101" and "Plan" give "A101Plan", and
		/// copies the current view ids into oldViews.
		/// </summary>
		public void saveInitValues()
		{
			m_initValues = sheetNumber;
			m_initValues += sheetName;
			oldViews = currentViews();
		}

		public void checkEdited()
		{
			if (!base.InUse)
			{
				return;
			}
			// No snapshot yet, or both number and name were empty when it was taken; isEdited is
			// left untouched.
			if (string.IsNullOrEmpty(m_initValues))
			{
				GC.KeepAlive(this);
				return;
			}
			string left = sheetNumber;
			left += sheetName;
			// A text difference decides the result at once; the view and parameter checks are
			// skipped.
			bool flag = !m_initValues.Equals(left);
			if (flag)
			{
				isEdited = flag;
				return;
			}
			List<ElementId> list = currentViews();
			// With equal counts the ids are compared by position, so the same views picked in a
			// different order still count as an edit.
			if (list.Count != oldViews.Count)
			{
				flag = true;
			}
			else
			{
				for (int num = 0; num < list.Count; num++)
				{
					long value = ElemId.GetValue(list[num]);
					long value2 = ElemId.GetValue(oldViews[num]);
					if (value != value2)
					{
						flag = true;
						break;
					}
				}
			}
			if (!flag)
			{
				foreach (CRevSheetManagerParameterItemVM current in parameters)
				{
					if (current.isEdited())
					{
						flag = true;
						break;
					}
				}
			}
			// This can also set false, which clears an earlier edit flag once the values return to
			// the snapshot.
			isEdited = flag;
		}

		/// <summary>
		/// Unlike the number setter, this does not call checkEdited before sending.
		/// </summary>
		private void sheetNameChanged()
		{
			if (!base.InUse)
			{
				return;
			}
			CRevParameterValueChangeMsgData data = new CRevParameterValueChangeMsgData(MessageValueType.sheetName, sheetName);
			GenericMessage<CRevParameterValueChangeMsgData> message = new GenericMessage<CRevParameterValueChangeMsgData>(this, data);
			Messenger.Default.Send(message);
			GC.KeepAlive(this);
		}

		private void sheetNumberChanged()
		{
			if (!base.InUse)
			{
				return;
			}
			// Runs before the send so that isEdited already reflects the new number when listeners
			// get the message.
			checkEdited();
			CRevParameterValueChangeMsgData data = new CRevParameterValueChangeMsgData(MessageValueType.sheetNumber, sheetNumber);
			GenericMessage<CRevParameterValueChangeMsgData> message = new GenericMessage<CRevParameterValueChangeMsgData>(this, data);
			Messenger.Default.Send(message);
			GC.KeepAlive(this);
		}
	}
}
