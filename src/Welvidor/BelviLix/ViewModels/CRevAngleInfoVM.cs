/*
 * Wraps one editable angle value as a list row whose add button starts hidden; both values are
 * stored and read by name through the base class property accessors.
 */
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
	public class CRevAngleInfoVM : SimpleItemVM
	{
		public CRevAngleInfoVM(InputFieldVM<double> angleVal)
		{
			angle = angleVal;
			showAddButton = false;
		}
		
		public virtual InputFieldVM<double> angle
		{
			get { return PropertyValue<InputFieldVM<double>>("angle"); }
			set { SetPropertyValue("angle", value); }
		}

		public virtual bool showAddButton
		{
			get { return PropertyValue<bool>("showAddButton"); }
			set { SetPropertyValue("showAddButton", value); }
		}
	}
}
