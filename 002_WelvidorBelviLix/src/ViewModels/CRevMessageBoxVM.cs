using System.Windows;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// Modal message box: text, caption, icon, an optional "do not show anymore" check box and an
	/// optional cancel button.
	/// </summary>
	public class CRevMessageBoxVM : ModalDlgVM
	{
		public virtual string Message
		{
			get { return PropertyValue<string>("Message"); }
			set { SetPropertyValue<string>("Message", value); }
		}
		public virtual MessageBoxImage Image
		{
			get { return PropertyValue<MessageBoxImage>("Image"); }
			set { SetPropertyValue<MessageBoxImage>("Image", value); }
		}
		public virtual bool CheckBoxVisible
		{
			get { return PropertyValue<bool>("CheckBoxVisible"); }
			set { SetPropertyValue<bool>("CheckBoxVisible", value); }
		}
		public virtual bool CancelButtonVisible
		{
			get { return PropertyValue<bool>("CancelButtonVisible"); }
			set { SetPropertyValue<bool>("CancelButtonVisible", value); }
		}
		public virtual bool DoNotShowAnymore
		{
			get { return PropertyValue<bool>("DoNotShowAnymore"); }
			set { SetPropertyValue<bool>("DoNotShowAnymore", value); }
		}
	}
}
