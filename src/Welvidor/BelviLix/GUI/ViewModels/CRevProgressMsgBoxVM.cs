using System;
using System.Threading.Tasks;
using Welvidor.BelviLix.GUI.Interfaces.Markers;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;

namespace Welvidor.BelviLix.GUI.ViewModels
{
    /// <summary>
    /// ViewModel for <see cref="RevProgressMsgBoxDlg" />
    /// </summary>
    public class CRevProgressMsgBoxVM : WPFAPI.ViewModels.ModalDlgVM, IRevProgressDlgBoxVM, IConfirmOnExitVM
	{
		private Action cancelAction = null;

		/// <summary>
		/// min and max are passed straight to the progress bar.
		/// </summary>
		public CRevProgressMsgBoxVM(double min, double max)
		{
			ProgressbarVm = new ProgressbarVM(min, max);
		}

		/// <summary>
		/// The default range is 0 to 0, so the caller is expected to set a real range or use the
		/// bar without a known range.
		/// </summary>
		public CRevProgressMsgBoxVM() : this(0, 0)
		{
		}

		public ProgressbarVM ProgressbarVm { get; private set; }

		public virtual bool ConfirmOnOK() => true;

        /// <summary>
        /// A window that is already closed may always exit; while it is open, exit is allowed only
        /// if a cancel action exists.
        /// </summary>
        public virtual bool ConfirmOnCancel() => !IsOpen || CanExecuteCloseCommand();

        public void Show(Task task, Action onCancel)
		{
			cancelAction = onCancel;
			// The continuation runs on any completion, whether the task finished, faulted or was
			// cancelled, and it is attached before IsOpen is set; a task already done opens nothing.
			task.ContinueWith(t => { IsOpen = false; }); // when task complete close window
			if (!task.IsCompleted)
				IsOpen = true;
		}

		#region overrides

		protected override void ExecuteCloseCommand()
		{
			// The dialog closes first, and only then is the caller's cancel action invoked.
			base.ExecuteCloseCommand();
			cancelAction?.Invoke();
		}

		/// <summary>
		/// User can click cancel if <see cref="cancelAction"/> not null
		/// </summary>
		/// <returns> true if a cancel action is set </returns>
		protected override bool     CanExecuteCloseCommand() => cancelAction != null;
		#endregion
	}
}
