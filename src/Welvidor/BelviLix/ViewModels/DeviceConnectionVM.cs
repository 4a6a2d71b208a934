/*
 * View model for a device connection dialog: the user picks a rigid duct type, may switch to a
 * flex duct type, and sets a maximum flex duct length. The constructor creates only the length
 * field and the refresh command. The two type lists are built in Init when the window loads, and
 * the change handlers ignore events until initDone is set, so restoring earlier selections sends
 * no configuration change. Selected list items are turned back into model duct types by matching
 * element id values. On OK the current flex type is kept in LastUsedFlexDuctType, and on close the
 * length handler is unsubscribed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Features.Common.Utils;
using Welvidor.RevitAPI.Element;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;
using static Welvidor.BelviLix.CRevString;


namespace Welvidor.BelviLix.ViewModels
{
	public class DeviceConnectionVM : StandardConnectionVM
	{
		private List<SimpleItemVM> flexDuctTypes;
		private List<SimpleItemVM> ductTypes;
		private DeviceConnectionModelData modelData;
		private bool initDone;

		public DeviceConnectionVM(DeviceConnectionModelData data) : base(data)
		{
			modelData = data;
			// The default of 1000 lies inside the 1 to 999999 range that ValidateMaxLength
			// accepts.
			MaxFlexDuctLength = new InputFieldVM<double>(string.Empty) { Value = 1_000 };
			RefreshDistanceCmd = new RelayCommand((param) => ExecuteRefreshFlexDuctLength());
		}

		public RelayCommand RefreshDistanceCmd { get; private set; }

		/// <summary>
		/// List of predefined flex duct types
		/// </summary>
		public ListCollectionView FlexDuctTypes
		{
			get { return PropertyValue(() => FlexDuctTypes); }
			set { SetPropertyValue(() => FlexDuctTypes, value); }
		}

		/// <summary>
		/// List of predefined duct types
		/// </summary>
		public ListCollectionView DuctTypes
		{
			get { return PropertyValue(() => DuctTypes); }
			set { SetPropertyValue(() => DuctTypes, value); }
		}

		[RestorableProperty]
		public bool UseFlexDuct
		{
			get { return PropertyValue(() => UseFlexDuct); }
			set
			{
				SetPropertyValue(() => UseFlexDuct, value);
				if (InUse)
				{
					SendConfChanged();
				}
			}
		}

		public bool FlexDuctLengthChanged
		{
			get { return PropertyValue(() => FlexDuctLengthChanged); }
			set { SetPropertyValue(() => FlexDuctLengthChanged, value); }
		}

		public CRevDuctType SelectedDuctType
		{
			get
			{
				// Finds the model duct type by a linear search of modelData.DuctTypes, comparing
				// each curve type's id value with the Id of the current list item; it returns null
				// when nothing is current or no id matches.
				if (DuctTypes.CurrentItem is not null)
				{
					SimpleItemVM itemVm = (SimpleItemVM)DuctTypes.CurrentItem;
					if (itemVm is not null)
					{
						foreach (CRevDuctType type in modelData.DuctTypes)
						{
							if (type.curveType.Id.GetValue() == itemVm.Id)
							{
								return type;
							}
						}
					}
				}
				return null;
			}
		}


		public CRevDuctType SelectedFlexDuctType
		{
			get
			{
				if (FlexDuctTypes.CurrentItem is not null)
				{
					SimpleItemVM itemVm = (SimpleItemVM)FlexDuctTypes.CurrentItem;
					if (itemVm is not null)
					{
						foreach (CRevDuctType type in modelData.FlexDuctTypes)
						{
							if (type.curveType.Id.GetValue() == itemVm.Id)
							{
								return type;
							}
						}
					}
				}
				return null;
			}
		}

		[RestorableProperty]
		public InputFieldVM<double> MaxFlexDuctLength
		{
			get { return PropertyValue(() => MaxFlexDuctLength); }
			private set { SetPropertyValue(() => MaxFlexDuctLength, value); }
		}


		[RestorableProperty]
		public SimpleItemVM LastUsedFlexDuctType
		{
			get { return PropertyValue(() => LastUsedFlexDuctType); }
			set { SetPropertyValue(() => LastUsedFlexDuctType, value); }
		}


		public void Init(DeviceConnectionModelData data)
		{
			// Reset first so the handlers stay quiet while the lists are rebuilt and positioned
			// below.
			initDone = false;

			// This subscription is paired with the unsubscribe in OnWindowClosed.
			MaxFlexDuctLength.ValueChanged += OnFlexDuctLengthChange;
			MaxFlexDuctLength.ValueValidation = new InputFieldVM<double>.ValidationDelegate(ValidateMaxLength);

			FlexDuctLengthChanged = false;

			ductTypes = [];
			SimpleItemVM selected = null;
			foreach (var type in data.DuctTypes)
			{
				SimpleItemVM itemVm = new(type.curveType.Name, type.curveType.Id.GetValue());
				ductTypes.Add(itemVm);
				// The rigid type to preselect comes from the model data's LastUsedDuctType,
				// matched by element id.
				if (type.curveType.Id == data.LastUsedDuctType.curveType.Id)
				{
					selected = itemVm;
				}
			}
			DuctTypes = new ListCollectionView(ductTypes);
			// The handler is attached before MoveCurrentTo, so it does fire, but initDone is still
			// false and it returns without sending anything.
			DuctTypes.CurrentChanged += DuctTypeChanged;
			if (selected is not null)
			{
				selected.IsSelected = true;
				DuctTypes.MoveCurrentTo(selected);
			}

			flexDuctTypes = [];
			SimpleItemVM selectedFlexType = null;
			foreach (var type in data.FlexDuctTypes)
			{
				SimpleItemVM itemVm = new(type.curveType.Name, type.curveType.Id.GetValue());
				// The flex type to preselect comes from the restorable LastUsedFlexDuctType and is
				// matched with Equals; when nothing matches, this code makes no item current.
				if (itemVm.Equals(LastUsedFlexDuctType))
				{
					selectedFlexType = itemVm;
				}
				flexDuctTypes.Add(itemVm);
			}
			FlexDuctTypes = new ListCollectionView(flexDuctTypes);
			FlexDuctTypes.CurrentChanged += FlexDuctTypeChanged;
			if (selectedFlexType is not null)
			{
				selectedFlexType.IsSelected = true;
				FlexDuctTypes.MoveCurrentTo(selectedFlexType);
			}
			initDone = true;
		}


		public override void OnWindowLoaded()
		{
			base.OnWindowLoaded();
			Init(modelData);
		}

		public override bool ConfirmOnOK()
		{
			// The base result is ignored and OK is always accepted.
			base.ConfirmOnOK();
			if (FlexDuctTypes is not null && FlexDuctTypes.CurrentItem is not null)
			{
				LastUsedFlexDuctType = (SimpleItemVM)FlexDuctTypes.CurrentItem;
			}
			return true;
		}

		public override bool ConfirmOnCancel()
		{
			base.ConfirmOnCancel();
			return true;
		}

		public override void OnWindowClosed(bool result)
		{
			base.OnWindowClosed(result);
			if (MaxFlexDuctLength is not null)
			{
				MaxFlexDuctLength.ValueChanged -= OnFlexDuctLengthChange;
			}
		}

		private void DuctTypeChanged(object sender, EventArgs e)
		{
			// Changes are forwarded only while the connection is in use and after Init has
			// finished.
			if (!InUse)
			{
				return;
			}
			if (!initDone)
			{
				return;
			}
			if (DuctTypes.CurrentItem is not null)
			{
				SendConfChanged();
			}
		}

		private void FlexDuctTypeChanged(object sender, EventArgs e)
		{
			if (!InUse)
			{
				return;
			}
			if (!initDone)
			{
				return;
			}
			if (FlexDuctTypes.CurrentItem is not null)
			{
				SendConfChanged();
			}
		}

		private void OnFlexDuctLengthChange(object sender, EventArgs e)
		{
			if (!initDone)
			{
				return;
			}
			// Marks the length as edited but not yet applied; the refresh command applies it.
			FlexDuctLengthChanged = true;
		}

		private void ExecuteRefreshFlexDuctLength()
		{
			if (!initDone)
			{
				return;
			}
			// Sends the configuration change first and then clears the pending flag.
			SendConfChanged();
			FlexDuctLengthChanged = false;
		}

		private bool ValidateMaxLength(double val, ref string str)
		{
			str = string.Empty;
			// Example: 0.5 or 1000000 fails and sets the message "1 ... 999999", while 1 and
			// 999999 pass; a failing value also clears the pending flag.
			if (val < 1 || val > 999999)
			{
				str = $"{1} ... {999999}";
				FlexDuctLengthChanged = false;
				return false;
			}
			return true;
		}
	}
}
