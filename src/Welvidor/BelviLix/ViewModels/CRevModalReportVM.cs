/*
 * Extends the report view model with the state a modal dialog needs: the host window, an open
 * flag, a dialog result and a title. Each value is kept in the base class property store under its
 * own name.
 */
using Welvidor.BelviLix;
using Welvidor.BelviLix.GUI.Interfaces.Markers;
using System.Windows;
using Welvidor.WPFAPI.ViewModels.Interfaces;

namespace Welvidor.BelviLix.ViewModels
{
	[System.Reflection.DefaultMember("Item")]
	public class CRevModalReportVM : CRevReportVM, IModalDlgVM, IRevModalReportDlgVM
	{
		public CRevModalReportVM(CRevOperationResult result) : base(result)
		{
		}

		public virtual int DialogResult
		{
			get
			{
				int num = base.PropertyValue<int>("DialogResult");
				return num;
			}
			set
			{
				base.SetPropertyValue<int>("DialogResult", value);
			}
		}

		public virtual Window HostWindow
		{
			get
			{
				Window windows = base.PropertyValue<Window>("HostWindow");
				return windows;
			}
			set
			{
				base.SetPropertyValue<Window>("HostWindow", value);
			}
		}

		public virtual bool IsOpen
		{
			get
			{
				bool flag = base.PropertyValue<bool>("IsOpen");
				return flag;
			}
			set
			{
				// When the dialog goes from closed to open, the result is reset to 0 before the
				// flag is stored. This keeps an earlier result from leaking into the new session;
				// reopening a dialog that is already open keeps its result.
				if (!this.IsOpen && value)
				{
					this.DialogResult = 0;
				}
				base.SetPropertyValue<bool>("IsOpen", value);
			}
		}

		public virtual string Tittle
		{
			get
			{
				string str = base.PropertyValue<string>("Tittle");
				return str;
			}
			set
			{
				base.SetPropertyValue<string>("Tittle", value);
			}
		}
	}
}
