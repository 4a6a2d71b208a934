using Welvidor.BelviLix.GUI.Views;
using System.Collections.Generic;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.Message;

namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// View Model class for RemoveBendSymbolsWindow.
	/// </summary>
	public class RemoveBendSymbolsVM : WindowVM
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="views"> List of views to show in the grid </param>
		public RemoveBendSymbolsVM(List<ViewDataVM> views)
		{
			// Setting RangeInt also runs OnRangeSettingsChanged, which sets ViewListEnabled from
			// it; the explicit false that follows then overrides that result.
			RangeInt = 1;
			ViewListEnabled = false;
			ViewList = new BendSymbolGridVM(false, views);

			OkButtonClickedCmd = new RelayCommand(OkClicked, CanOkClickedExecute);
		}

		#region Properties

		/// <summary>
		/// Selected range.
		/// </summary>
		public int RangeInt
		{
			get
			{
				return PropertyValue(() => RangeInt);
			}
			set
			{
				SetPropertyValue(() => RangeInt, value);
				OnRangeSettingsChanged(value);
			}
		}

		/// <summary>
		/// Is the view grid enabled for editing?
		/// </summary>
		public bool ViewListEnabled
		{
			get
			{
				return PropertyValue(() => ViewListEnabled);
			}
			set
			{
				SetPropertyValue(() => ViewListEnabled, value);
			}
		}

		/// <summary>
		/// Viewmodel presenting the grid containing the linked views.
		/// </summary>
		public BendSymbolGridVM ViewList
		{
			get
			{
				return PropertyValue(() => ViewList);
			}
			set
			{
				// Null is replaced with an empty grid, so ViewList is never null and
				// GetSelectedViews can be called without a check.
				SetPropertyValue(() => ViewList, value == null ? new BendSymbolGridVM(false, new List<ViewDataVM>()) : value);
			}
		}
		#endregion

		/// <summary>
		/// Command handling what's done when OK button is clicked.
		/// </summary>
		public RelayCommand OkButtonClickedCmd { get; set; }

		/// <summary>
		/// Called when the window is loaded.
		/// </summary>
		public override void OnWindowLoaded()
		{
			base.OnWindowLoaded();
		}

		/// <summary>
		/// Is the OK button enabled?
		/// </summary>
		/// <param name="buttonObj"></param>
		/// <returns></returns>
		protected bool CanOkClickedExecute(object buttonObj)
		{
			// Before the window is in use the button is reported enabled and no validation runs.
			if (!InUse)
				return true;

			// Range "Views" requires at least one selected view before OK is allowed.
			if (RangeInt == (int)CalcRangeType.Views && ViewList.GetSelectedViews().Count == 0)
				return false;

			return ValidateProperties();
		}

		/// <summary>
		/// Called when OK button is clicked.
		/// </summary>
		/// <param name="buttonObj"></param>
		protected void OkClicked(object buttonObj)
		{
		}

		/// <summary>
		/// When calculation range settings are changed, do necessary
		/// </summary>
		/// <param name="rangeSettings"></param>
		protected void OnRangeSettingsChanged(int rangeSettings)
		{
			// The view grid is editable only when the range is Views.
			ViewListEnabled = (rangeSettings == (int)CalcRangeType.Views);
		}
	}
}
