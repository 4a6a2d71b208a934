/*
 * Toolbar view model that passes its title and template name to the base class and exposes a
 * connection tool settings dialog model as a named property.
 */
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
	public class CRevConnectionToolBarVM : CRevToolBarVM
	{
		public CRevConnectionToolBarVM(string title, string templateName) : base(title, templateName)
		{
		}

		public virtual CRevConnectionToolSettingsVM settingsDlg
		{
			get { return PropertyValue<CRevConnectionToolSettingsVM>("settingsDlg"); }
			set { SetPropertyValue("settingsDlg", value); }
		}
	}
}
