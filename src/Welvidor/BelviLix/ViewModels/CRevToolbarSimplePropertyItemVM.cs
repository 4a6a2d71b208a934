/*
 * Wraps one product property as an editable toolbar item for a Revit document. The first
 * constructor stores the property and calls init, which picks a boolean, int, long, double or
 * string editor, or a sorted selectable list when the property supplies input values. synchToModel
 * later writes the edited value back into that same property. Bindable values are kept through the
 * inherited SetPropertyValue/PropertyValue accessors keyed by member name. Edits, validation
 * results and optional-state toggles are reported to the owner through three assignable callbacks,
 * and copyValues transfers state from another item.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.WPFAPI;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.BelviLix;
using System.Windows.Data;
using System.ComponentModel;

namespace Welvidor.BelviLix.ViewModels
{
	internal class CRevToolbarSimplePropertyItemVM : SimpleItemVM
	{

		/// <summary>
		/// Plain auto-property, not stored through SetPropertyValue; it is set false by
		/// synchToModel when a list has no current item and by updateValidationStatus when an error
		/// text is present.
		/// </summary>
		public bool isValid { get; set; } = false;

		public CRevProductPropertyBase property { get { return m_property; } }

		public virtual string name
		{
			set { SetPropertyValue("name", value); }
			get { return PropertyValue<string>("name"); }
		}

		public virtual CRevInputType inputType
		{
			set { SetPropertyValue("inputType", value); }
			get { return PropertyValue<CRevInputType>("inputType"); }
		}

		public virtual bool isList
		{
			set { SetPropertyValue("isList", value); }
			get { return PropertyValue<bool>("isList"); }
		}

		public virtual bool isSystemList
		{
			set { SetPropertyValue("isSystemList", value); }
			get { return PropertyValue<bool>("isSystemList"); }
		}

		public virtual string toolTip1
		{
			set { SetPropertyValue("toolTip1", value); }
			get { return PropertyValue<string>("toolTip1"); }
		}

		public virtual string toolTip2
		{
			set { SetPropertyValue("toolTip2", value); }
			get { return PropertyValue<string>("toolTip2"); }
		}

		public virtual string toolTipOptProp
		{
			set { SetPropertyValue("toolTipOptProp", value); }
			get { return PropertyValue<string>("toolTipOptProp"); }
		}

		public virtual string unitType
		{
			set { SetPropertyValue("unitType", value); }
			get { return PropertyValue<string>("unitType"); }
		}

		public virtual string groupName
		{
			set { SetPropertyValue("groupName", value); }
			get { return PropertyValue<string>("groupName"); }
		}

		public virtual ListCollectionView listItems
		{
			set { SetPropertyValue("listItems", value); }
			get { return PropertyValue<ListCollectionView>("listItems"); }
		}

		public virtual bool unitSelectable
		{
			set { SetPropertyValue("unitSelectable", value); }
			get { return PropertyValue<bool>("unitSelectable"); }
		}

		public virtual bool isValueOptional
		{
			set { SetPropertyValue("isValueOptional", value); }
			get { return PropertyValue<bool>("isValueOptional"); }
		}

		public virtual ListCollectionView unitTypeList
		{
			set { SetPropertyValue("unitTypeList", value); }
			get { return PropertyValue<ListCollectionView>("unitTypeList"); }
		}


		/// <summary>
		/// Every set fires onValueChanged, including sets made by init and copyValues; during
		/// construction the callback is still null, so nothing fires there.
		/// </summary>
		public bool booleanValue
		{
			set
			{
				SetPropertyValue("booleanValue", value);
				if (onValueChanged != null)
					onValueChanged(this);
			}
			get { return PropertyValue<bool>("booleanValue"); }
		}


		public int intValue
		{
			set
			{
				SetPropertyValue("intValue", value);
				if (onValueChanged != null)
					onValueChanged(this);
			}
			get { return PropertyValue<int>("intValue"); }
		}

		public long int64Value
		{
			set
			{
				SetPropertyValue("int64Value", value);
				if (onValueChanged != null)
					onValueChanged(this);
			}
			get { return PropertyValue<long>("int64Value"); }
		}

		/// <summary>
		/// Changes to the double value are reported through the field's ValueChanged event, which
		/// init hooks, and not through this setter.
		/// </summary>
		public virtual InputFieldVM<double> doubleValue
		{
			set { SetPropertyValue("doubleValue", value); }
			get { return PropertyValue<InputFieldVM<double>>("doubleValue"); }
		}

		public virtual InputFieldVM<string> stringValue
		{
			set { SetPropertyValue("stringValue", value); }
			get { return PropertyValue<InputFieldVM<string>>("stringValue"); }
		}

		#region Callback functions

		/// <summary>
		/// All three callbacks are optional and checked for null before each call; each receives
		/// this item.
		/// </summary>
		public Action<CRevToolbarSimplePropertyItemVM> onValueChanged { get; set; } = null;
		public Action<CRevToolbarSimplePropertyItemVM> onValueValidated { get; set; } = null;
		public Action<CRevToolbarSimplePropertyItemVM> onOptionalPropStateChanged { get; set; } = null;

		#endregion

		#region Member variables

		public RelayCommand checkBoxChangedCommand { get; set; } = null;

		/// <summary>
		/// When true and the item is disabled, synchToModel writes 0 or false instead of the edited
		/// value.
		/// </summary>
		public bool resetDisabledValue { get; set; } = false;

		private CRevProductPropertyBase m_property = null;
		private CRevProductConnection m_connection = null;

		#endregion

		// Constructor
		public CRevToolbarSimplePropertyItemVM(Document doc, CRevProductPropertyBase baseProp)
		{
			m_property = baseProp;
			init(doc);
		}

		/// <summary>
		/// Builds a fixed text item with no backing property, so m_property stays null;
		/// synchToModel then matches none of its branches and simply returns true.
		/// </summary>
		public CRevToolbarSimplePropertyItemVM(string name, string constantString, Guid id, string groupName)
		{
			string invalidMessage = null;

			resetBooleanFlags();

			this.name = name;
			invalidMessage = CRevString.localStr(60554, "Invalid format"); ;
			stringValue = new InputFieldVM<string>(invalidMessage);
			stringValue.ValueString = constantString;
			UniqueId = id;
			this.groupName = groupName;
			isValid = true;
			inputType = CRevInputType.ConstantStringInput;
			resetDisabledValue = false;
		}


		/// <summary>
		/// Leaves m_property null and the value fields unset; init cannot be used on an item built
		/// this way because it reads m_property immediately.
		/// </summary>
		public CRevToolbarSimplePropertyItemVM()
		{
		}

		/// <summary>
		/// Requires m_property to be set. Flags are reset first, so each branch below starts from
		/// inputType None and non-list.
		/// </summary>
		public void init(Document doc)
		{
			resetBooleanFlags();
			isValid = true;
			resetDisabledValue = false;

			name = m_property.title;
			toolTip1 = m_property.title;
			groupName = m_property.groupName;
			var uniqueId = m_property.uniqueId;
			UniqueId = uniqueId;

			if (m_property.isHiddenProperty == true)
			{
				IsVisible = false;
			}
			else
			{
				IsVisible = true;
			}

			// This check comes before the generic int case; the stored value is numeric and any
			// nonzero value shows as checked, so 2 becomes true.
			if (m_property is CRevProductBooleanParameterProperty boolProp)
			{
				bool prop1Value = (boolProp.value != 0);
				toolTip2 = boolProp.getRevitUIParameterName(doc);
				booleanValue = prop1Value;
				inputType = CRevInputType.BooleanInput;
			}
			else if (m_property is CRevProductOperAreaProperty operAreaProp)
			{
				bool prop1Value = operAreaProp.value;
				toolTip2 = "";
				booleanValue = prop1Value;
				inputType = CRevInputType.BooleanInput;
			}
			else if (m_property is CRevProductParameterProperty<int> intProp)
			{
				toolTip2 = intProp.getRevitUIParameterName(doc);
				intValue = intProp.value;
				inputType = CRevInputType.IntInput;

				if (intProp.inputValues != null)
				{
					// Resetting here sets inputType back to None, so a list-backed int is handled
					// only by the isList path in synchToModel.
					resetBooleanFlags();
					initInputValues(intProp.inputValues, intProp.value);
				}
			}
			else if (m_property is CRevProductParameterProperty<long> int64Prop)
			{
				toolTip2 = int64Prop.getRevitUIParameterName(doc);
				int64Value = int64Prop.value;
				inputType = CRevInputType.Int64Input;

				if (int64Prop.inputValues != null)
				{
					resetBooleanFlags();
					initInputValues(int64Prop.inputValues, int64Prop.value);
				}

			}
			else if (m_property is CRevProductDoubleParameterProperty doubleProp)
			{
				toolTip2 = doubleProp.getRevitUIParameterName(doc);
				inputType = CRevInputType.DoubleInput;
				string invalidMessage = string.Empty;
				invalidMessage = CRevString.localStr(60554, "Invalid format");

				string unitLabel = string.Empty;
				// A label from the UI unit is preferred; the symbol label is used only when that
				// comes back empty.
				CRevUnitUtils.getUnitLabel(doubleProp.unit.uiUnit, ref unitLabel);

				if (string.IsNullOrEmpty(unitLabel) && (doubleProp.unit.unitSymbolType != null))
				{
					unitLabel = LabelUtils.GetLabelForSymbol(doubleProp.unit.unitSymbolType);
				}

				unitType = unitLabel;

				InputFieldVM<double>.ValidationDelegate validateCalback = new InputFieldVM<double>.ValidationDelegate(validate);

				// Unit-aware fields are used when units are assigned. Otherwise a fixed-point
				// format applies: a decimalCount of 2 gives "F2", which shows 3.14159 as 3.14.
				if (doubleProp.unitsAssigned)
				{
					if (doubleProp.minMaxSet)
						doubleValue = new CRevInputFieldWithUnitVM(invalidMessage, null, doubleProp.unit.specTypeId, doubleProp.unit.defaultUnit, doubleProp.minValue, doubleProp.maxValue);
					else
						doubleValue = new CRevInputFieldWithUnitVM(invalidMessage, null, doubleProp.unit.specTypeId, doubleProp.unit.defaultUnit);
				}
				else
				{
					if (doubleProp.minMaxSet)
						doubleValue = InputFieldVM<double>.CreateForDouble(invalidMessage, doubleProp.minValue, doubleProp.maxValue);
					else
						doubleValue = new InputFieldVM<double>(invalidMessage);
					doubleValue.StringRepresentationFormat = $"F{doubleProp.unit.decimalCount}";
				}

				doubleValue.ValueValidation = validateCalback;
				doubleValue.InformFormatError = true;
				doubleValue.Value = doubleProp.value;

				// The handler is attached after Value is assigned, so the initial value is not
				// reported through this subscription.
				doubleValue.ValueChanged += inputFieldValueUpdated;

				// Optional-value handling exists only for double properties.
				initOptionalProperty();
			}
			else if (m_property is CRevProductParameterProperty<string> strProp)
			{
				toolTip2 = strProp.getRevitUIParameterName(doc);

				string invalidMessage = string.Empty;
				invalidMessage = CRevString.localStr(60554, "Invalid format");
				stringValue = new InputFieldVM<string>(invalidMessage);
				stringValue.ValueString = strProp.value;
				stringValue.ValueChanged += inputFieldValueUpdated;
				inputType = CRevInputType.StringInput;

				if (strProp.inputValues != null)
				{
					resetBooleanFlags();
					initInputValues(strProp.inputValues, strProp.value);
				}
			}

			// Keeps this object reachable until this point; it does not change any value.
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Returns false only when a list item has no current selection. Every other path returns
		/// true, including a list whose property type matches none of the list branches, which then
		/// falls through without writing anything.
		/// </summary>
		public virtual bool synchToModel()
		{
			bool ret = false;

			SimpleItemVM selectedItem = null;
			if (isList)
			{
				if (listItems.CurrentItem != null)
					selectedItem = (SimpleItemVM)listItems.CurrentItem;
				else
				{
					isValid = false;
					return false;
				}

				if (m_property is CRevProductParameterProperty<string> strTextProp)
				{
					// For string lists, Text1 goes to this property and Text2 goes to the
					// reference property when that is also a string parameter property.
					strTextProp.value = selectedItem.Text1;

					if (strTextProp.referenceProperty != null)
					{
						if (m_property.referenceProperty is CRevProductParameterProperty<string> strRefTextProp)
							strRefTextProp.value = selectedItem.Text2;
					}

					GC.KeepAlive(this);
					return true;
				}
				else if (m_property is CRevProductParameterProperty<int> strpropInt)
				{
					if (resetDisabledValue && !IsEnabled)
						strpropInt.value = 0;
					else
						strpropInt.value = (int)selectedItem.Id;
					GC.KeepAlive(this);
					return true;
				}
				else if (m_property is CRevProductParameterProperty<long> intProp)
				{
					if (resetDisabledValue && !IsEnabled)
						intProp.value = 0;
					else
						intProp.value = selectedItem.Id;
					GC.KeepAlive(this);
					return true;
				}
			}
			else
			{
				if (m_property != null &&
					inputType == CRevInputType.BooleanInput)
				{
					if (m_property is CRevProductParameterProperty<int> boolProp )
					{
						if (resetDisabledValue && !IsEnabled)
							boolProp.value = 0;
						else
							boolProp.value = (booleanValue) ? 1 : 0;
					}
					else if (m_property is CRevProductProperty<bool> operAreaProp)
					{
						if (resetDisabledValue && !IsEnabled)
							operAreaProp.value = false;
						else
							operAreaProp.value = booleanValue;
					}
				}

				else if (m_property != null &&
						inputType == CRevInputType.DoubleInput)
				{
					CRevProductParameterProperty<double> doubleProp = m_property as CRevProductParameterProperty<double>;
					// Without resetDisabledValue the field value is always written. With it, the
					// value is written only when both the field and the item are enabled;
					// otherwise 0 is written, so a disabled optional field stores 0.
					if ((resetDisabledValue && doubleValue.IsEnabled && IsEnabled) ||
						(!resetDisabledValue) )
						doubleProp.value = doubleValue.Value;
					else
						doubleProp.value = 0;
				}
				else if (m_property is CRevProductParameterProperty<int> intScalarProp &&
						inputType == CRevInputType.IntInput)
				{
					intScalarProp.value = intValue;
				}
				else if (m_property is CRevProductParameterProperty<long> int64ScalarProp &&
						inputType == CRevInputType.Int64Input)
				{
					int64ScalarProp.value = int64Value;
				}
				else if (m_property != null &&
						inputType == CRevInputType.StringInput)
				{
					var strProp = m_property as CRevProductParameterProperty<string>;
					strProp.value = stringValue.ValueString;
				}
			}

			GC.KeepAlive(this);
			ret = true;

			return ret;
		}

		/// <summary>
		/// Used as the double field's validation delegate, where err already holds any format
		/// error. With no min/max, a negative value such as -1 sets an error and returns false
		/// without calling updateValidationStatus, so isValid and onValueValidated are left
		/// untouched in that case.
		/// </summary>
		public bool validate(double val, ref string err)
		{
			if (!string.IsNullOrEmpty(err))
			{
				GC.KeepAlive(this);
				return updateValidationStatus(err);
			}

			var doubleProp = m_property as CRevProductDoubleParameterProperty;
			if (doubleProp != null && !doubleProp.minMaxSet && val < 0.0)
			{
				err = CRevString.localStr(63484, "Value should be zero or greater than zero");
				GC.KeepAlive(this);
				return false;
			}

			return updateValidationStatus(err);
		}

		/// <summary>
		/// Scalar setters here fire onValueChanged. A list selection is matched by Text1 for string
		/// properties and by Id for int or long properties; when nothing matches, the current
		/// selection stays as it is.
		/// </summary>
		public void copyValues(CRevToolbarSimplePropertyItemVM refItem)
		{
			if (refItem == null)
				return;

			booleanValue = refItem.booleanValue;

			if (doubleValue != null &&
				refItem.doubleValue != null)
				doubleValue.Value = refItem.doubleValue.Value;
			intValue = refItem.intValue;
			int64Value = refItem.int64Value;

			if (stringValue != null &&
				refItem.stringValue != null)
				stringValue.ValueString = refItem.stringValue.ValueString;

			inputType = refItem.inputType;

			if (listItems != null &&
				refItem.listItems != null)
			{
				SimpleItemVM listItemRef = refItem.listItems.CurrentItem as SimpleItemVM;
				if (listItemRef != null)
				{
					SimpleItemVM selectedItem = null;
					if (m_property is CRevProductParameterProperty<string>)
					{
						foreach (SimpleItemVM item in listItems)
						{
							if (listItemRef.Text1 == item.Text1)
							{
								selectedItem = item;
								break;
							}
						}
					}
					else if (m_property is CRevProductParameterProperty<int> ||
									m_property is CRevProductParameterProperty<long>)
					{
						foreach (SimpleItemVM item in listItems)
						{
							if (listItemRef.Id == item.Id)
							{
								selectedItem = item;
								break;
							}
						}
					}
					if (selectedItem != null)
						listItems.MoveCurrentTo(selectedItem);
				}
			}

			// List flags are copied last, after the selection has been matched against this item's
			// own list.
			isList = refItem.isList;
			isSystemList = refItem.isSystemList;

			GC.KeepAlive(this);
		}

		/// <summary>
		/// An empty or null error means valid. onValueValidated is notified on every call, both
		/// valid and invalid.
		/// </summary>
		public bool updateValidationStatus(string err)
		{
			if (string.IsNullOrEmpty(err))
			{
				isValid = true;
			}
			else
			{
				isValid = false;
			}

			if (onValueValidated != null)
				onValueValidated(this);

			return isValid;
		}

		/// <summary>
		/// Returns true only for optional double properties. If ignoreOptional is already set, the
		/// item becomes non-editable and disabled. Otherwise it is enabled when value is at least
		/// minValue, and ignoreOptional is updated to match: with minValue 0, a value of -1
		/// disables the item and sets ignoreOptional true.
		/// </summary>
		public bool initOptionalProperty()
		{
			var doubleProp = m_property as CRevProductDoubleParameterProperty;
			if (doubleProp != null && doubleProp.isValueOptional)
			{
				isValueOptional = true;
				IsEditable = (doubleProp.ignoreOptional) ? false : true;
				IsEnabled = false;
				if (IsEditable)
				{
					if (doubleProp.value >= doubleProp.minValue)
						IsEnabled = true;
					doubleProp.ignoreOptional = (!IsEnabled) ? true : false;
				}

				if (doubleValue != null)
					doubleValue.IsEnabled = IsEnabled;

				// The command is created only for optional properties and is null otherwise.
				checkBoxChangedCommand = new RelayCommand(onCheckBoxChanged);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Clears the input type and the list and unit flags, but leaves the stored values alone.
		/// </summary>
		protected void resetBooleanFlags()
		{
			inputType = CRevInputType.None;
			isList = false;
			isSystemList = false;
			unitSelectable = false;
		}

		void inputFieldValueUpdated(object dmy, EventArgs e)
		{
			if (onValueChanged != null)
				onValueChanged(this);
		}

		void onListValueChanged(object sender, EventArgs e)
		{
			if (onValueChanged != null)
				onValueChanged(this);
		}

		/// <summary>
		/// Builds the selectable list from inputValues and selects the entry that matches
		/// defaultValue. An int or long default matches on Id, and a non-empty string default
		/// matches on Text1. The loop does not stop at the first match, so with duplicate keys the
		/// last matching item wins.
		/// </summary>
		void initInputValues(List<CRevInputSimpleListProperty> inputValues, object defaultValue)
		{
			CRevInputSimpleListProperty inputValue = null;
			List<SimpleItemVM> inputSimpleList = null;
			SimpleItemVM defaultSimpleItem = null, selectedItem = null;
			string textValue = null;

			isList = true;
			isValid = true;

			inputSimpleList = new List<SimpleItemVM>();
			foreach (CRevInputSimpleListProperty _inputValue in inputValues)
			{
				inputValue = _inputValue;
				SimpleItemVM simpleItem = new SimpleItemVM(inputValue.text1, inputValue.text2, inputValue.id);
				inputSimpleList.Add(simpleItem);
			}

			defaultSimpleItem = null;
			textValue = null;
			if (defaultValue != null)
			{
				long id = 0L;
				// An int default of 5 becomes the long id 5, so it matches an item whose Id is 5.
				if (defaultValue.GetType().Equals(typeof(int)))
					id = (int)defaultValue;
				else if (defaultValue.GetType().Equals(typeof(long)))
					id = (long)defaultValue;
				else if (defaultValue.GetType().Equals(typeof(string)))
					textValue = (string)defaultValue;

				foreach (SimpleItemVM item in inputSimpleList)
				{
					if (defaultValue.GetType().Equals(typeof(int)) ||
						defaultValue.GetType().Equals(typeof(long)))
					{
						if (id == item.Id)
							defaultSimpleItem = item;
					}
					else if (defaultValue.GetType().Equals(typeof(string)) &&
							 !string.IsNullOrEmpty(textValue) &&
							 textValue == item.Text1)
					{
						defaultSimpleItem = item;
					}
				}
			}
			ListCollectionView itemsView = new ListCollectionView(inputSimpleList);

			// Items are sorted by Text1 and then by Text2 to break ties, so display order can
			// differ from the order in inputValues.
			SortDescription text1Sort = new SortDescription("Text1", ListSortDirection.Ascending);
			itemsView.SortDescriptions.Add(text1Sort);

			SortDescription text2Sort = new SortDescription("Text2", ListSortDirection.Ascending);
			itemsView.SortDescriptions.Add(text2Sort);

			if (defaultSimpleItem != null)
				itemsView.MoveCurrentTo(defaultSimpleItem);

			// Subscribing after MoveCurrentTo keeps the initial selection from being reported as a
			// change.
			itemsView.CurrentChanged += new EventHandler(onListValueChanged);
			listItems = itemsView;
		}

		/// <summary>
		/// Copies the item's current IsEnabled into the field and stores its inverse in
		/// ignoreOptional, then forces the field to revalidate so its error state follows the new
		/// enabled state. Nothing happens unless the item is optional.
		/// </summary>
		void onCheckBoxChanged(object dmy)
		{
			if (isValueOptional)
			{
				var prodProp = m_property as CRevProductDoubleParameterProperty;
				if (prodProp != null)
				{
					prodProp.ignoreOptional = !IsEnabled;
					if(doubleValue != null)
					{
						doubleValue.IsEnabled = IsEnabled;
						doubleValue.ForceValidation();
					}
				}

				if (onOptionalPropStateChanged != null)
					onOptionalPropStateChanged(this);
			}
		}

		/// <summary>
		/// The explicit numeric values fix the integer stored for each input kind.
		/// </summary>
		public enum CRevInputType : int
		{
			None = 0,
			BooleanInput = 1,
			DoubleInput = 2,
			IntInput = 3,
			Int64Input = 4,
			StringInput = 5,
			ConstantStringInput = 6,
		}

	}
}
