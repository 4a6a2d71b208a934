/*
 * Holds the settings for a modal BCF export dialog as three integer and boolean properties, each
 * stored by name in the base class. Changing reportType also drives the two version properties, so
 * report type decides whether version choice is available.
 */
using Welvidor.BelviLix.GUI.Interfaces.Markers;
using System.Runtime.InteropServices;

namespace Welvidor.BelviLix.ViewModels
{
	[global::System.Reflection.DefaultMember("Item")]
	public class CRevBcfExportSettingsVM : global::Welvidor.WPFAPI.ViewModels.ModalDlgVM, global::Welvidor.BelviLix.GUI.Interfaces.Markers.IRevModalBcfExportSettingsDlgVM
	{
		public int reportType
		{
			get
			{
				int result = base.PropertyValue<int>("reportType");
				return result;
			}
			set
			{
				base.SetPropertyValue<int>("reportType", value);
				// Report types 1, 2 and 3 enable version selection. Any other value, 0 included,
				// disables it and resets versionType to 1. For example, setting 4 leaves
				// versionEnabled false and versionType 1.
				switch (value)
				{
				case 1:
				case 2:
				case 3:
					versionEnabled = true;
					break;
				default:
					this.versionEnabled = false;
					this.versionType = 1;
					break;
				}
			}
		}

		public virtual int versionType
		{
			get
			{
				int result = base.PropertyValue<int>("versionType");
				return result;
			}
			set
			{
				base.SetPropertyValue<int>("versionType", value);
			}
		}

		public virtual bool versionEnabled
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool result = base.PropertyValue<bool>("versionEnabled");
				return result;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				base.SetPropertyValue<bool>("versionEnabled", value);
			}
		}

		public CRevBcfExportSettingsVM()
		{
			// Setting reportType to 0 already takes the default branch, which sets the same two
			// values the next lines assign.
			reportType = 0;
			versionType = 1;
			versionEnabled = false;
		}
	}
}
