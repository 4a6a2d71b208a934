/*
 * Modal dialog model for connection tool settings, holding four angle lists and the tab state. The
 * settings property turns the active tab into a ConnectionToolSettings: tab 0 uses the standard
 * angles, tab 1 the device angles, and any other value the drainage elbow angles plus the drainage
 * branch angles. OK close is allowed when the dialog is not in use, or when every angle list that
 * exists passes its isValid check.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.GUI.Interfaces.Markers;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
	public class CRevConnectionToolSettingsVM : ModalDlgVM, IRevModalConnectionToolSettingsDlgVM
	{
		/// <summary>
		/// Disables all three tabs; selectedTab and the angle lists are left as they are.
		/// </summary>
		public void init()
		{
			this.standardTabEnabled = false;
			this.deviceTabEnabled = false;
			this.drainageTabEnabled = false;
		}

		public virtual CRevConnectionToolAngleListVM standardAngles
		{
			get { return PropertyValue<CRevConnectionToolAngleListVM>("standardAngles"); }
			set { SetPropertyValue("standardAngles", value); }
		}

		public virtual CRevConnectionToolAngleListVM deviceAngles
		{
			get { return PropertyValue<CRevConnectionToolAngleListVM>("deviceAngles"); }
			set { SetPropertyValue("deviceAngles", value); }
		}

		public virtual CRevConnectionToolAngleListVM drainageAngles
		{
			get { return PropertyValue<CRevConnectionToolAngleListVM>("drainageAngles"); }
			set { SetPropertyValue("drainageAngles", value); }
		}

		public virtual CRevConnectionToolAngleListVM drainageBranchAngles
		{
			get { return PropertyValue<CRevConnectionToolAngleListVM>("drainageBranchAngles"); }
			set { SetPropertyValue("drainageBranchAngles", value); }
		}

		public virtual bool standardTabEnabled
		{
			get { return PropertyValue<bool>("standardTabEnabled"); }
			set { SetPropertyValue("standardTabEnabled", value); }
		}

		public virtual bool deviceTabEnabled
		{
			get { return PropertyValue<bool>("deviceTabEnabled"); }
			set { SetPropertyValue("deviceTabEnabled", value); }
		}

		public virtual bool drainageTabEnabled
		{
			get { return PropertyValue<bool>("drainageTabEnabled"); }
			set { SetPropertyValue("drainageTabEnabled", value); }
		}

		public virtual int selectedTab
		{
			get { return PropertyValue<int>("selectedTab"); }
			set { SetPropertyValue("selectedTab", value); }
		}

		public ConnectionToolSettings settings
		{
			get
			{
				List<double> angleList = null;
				ConnectionToolSettings settings = new ConnectionToolSettings();

				angleList = null;
					
				// Example: selectedTab 2, or any value other than 0 and 1, takes the drainage
				// path, filling ElbowAngles from drainageAngles and BranchAngles from
				// drainageBranchAngles.
				if (this.selectedTab == 0)										// standard
				{
					angleList = this.standardAngles.selectedAngles;
				}
				else if (this.selectedTab == 1)									// device connection
				{
					angleList = this.deviceAngles.selectedAngles;
				}
				else															// drainage
				{
					angleList = this.drainageAngles.selectedAngles;

					foreach (double val in this.drainageBranchAngles.selectedAngles)
					{
						settings.BranchAngles.Add(new Angle(val));
					}
				}

				if (angleList != null)
				{
					foreach (double val in angleList)
					{
						// Each value already comes rounded to one decimal from selectedAngles
						// before it is wrapped in an Angle.
						settings.ElbowAngles.Add(new Angle(val));
					}
				}				

				GC.KeepAlive(this);

				return settings;
			}
		}

		/// <summary>
		/// Outside use OK stays enabled; otherwise a list that is null is skipped and any list that
		/// fails isValid disables OK.
		/// </summary>
		protected override bool CanExecuteOKCloseCOmmand()
		{			
			if (!InUse)
			{
				return true;
			}

			if (standardAngles != null && standardAngles.isValid == false)
            {
                GC.KeepAlive(this);
				return false;
            }
			if (deviceAngles != null && deviceAngles.isValid == false)
            {
                GC.KeepAlive(this);
				return false;
            }
			if (drainageAngles != null && drainageAngles.isValid == false)
            {
                GC.KeepAlive(this);
				return false;
            }
			if (drainageBranchAngles != null && drainageBranchAngles.isValid == false)
            {
                GC.KeepAlive(this);
				return false;
            }

            return true;
        }



		private static string m_settingsVmId;

		/// <summary>
		/// Runs once per process, giving m_settingsVmId a fresh GUID string.
		/// </summary>
		static CRevConnectionToolSettingsVM()
		{
			Guid id = System.Guid.NewGuid();
			m_settingsVmId = id.ToString();
		}
	}
}
