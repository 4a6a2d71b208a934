using System.IO;
using System.Resources;
using System.Windows;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// The file field of a tool's saved selections: the selection file, whether it can be loaded,
	/// whether a save is pending, and the save error and warning the view shows (pulsed true then
	/// false; the view puts the user's answer to the warning in WarningResult).
	/// </summary>
	public class CRevSelectionManagerVM : VMBase
	{
		private bool m_pendingSelections;

		public CRevSelectionManagerVM(ResourceManager resources)
		{
			Resources = resources;
		}

		public ResourceManager Resources { get; private set; }

		public virtual string SelectionTypeDescription
		{
			get { return PropertyValue<string>("SelectionTypeDescription"); }
			set { SetPropertyValue<string>("SelectionTypeDescription", value); }
		}

		public virtual int SelectionTypeId
		{
			get { return PropertyValue<int>("SelectionTypeId"); }
			set { SetPropertyValue<int>("SelectionTypeId", value); }
		}

		/// <summary>
		/// Key word that marks a file as a selection file of this tool.
		/// </summary>
		public virtual string SelectionFileKeyWord
		{
			get { return PropertyValue<string>("SelectionFileKeyWord"); }
			set { SetPropertyValue<string>("SelectionFileKeyWord", value); }
		}

		/// <summary>
		/// Path of the selection file; choosing another one makes a save pending.
		/// </summary>
		public virtual string TextField
		{
			get { return PropertyValue<string>("TextField"); }
			set
			{
				if (TextField == value)
					return;
				SetPropertyValue<string>("TextField", value);
				m_pendingSelections = !string.IsNullOrEmpty(value);
			}
		}

		public bool IsFilePathValidForLoad
		{
			get { return !string.IsNullOrEmpty(TextField) && File.Exists(TextField); }
		}

		public virtual bool ShowSaveError
		{
			get { return PropertyValue<bool>("ShowSaveError"); }
			set { SetPropertyValue<bool>("ShowSaveError", value); }
		}

		public virtual bool ShowSaveWarning
		{
			get { return PropertyValue<bool>("ShowSaveWarning"); }
			set { SetPropertyValue<bool>("ShowSaveWarning", value); }
		}

		public virtual MessageBoxResult WarningResult
		{
			get { return PropertyValue<MessageBoxResult>("WarningResult"); }
			set { SetPropertyValue<MessageBoxResult>("WarningResult", value); }
		}

		/// <summary>
		/// True when a save to the named selection file is pending.
		/// </summary>
		public bool CanExecuteSaveButtonCommand()
		{
			return m_pendingSelections && !string.IsNullOrEmpty(TextField);
		}

		public void ResetPendingSelectionsStatus()
		{
			m_pendingSelections = false;
		}

		public void resetSaveParams()
		{
			ShowSaveError = false;
			ShowSaveWarning = false;
			WarningResult = MessageBoxResult.None;
		}
	}
}
