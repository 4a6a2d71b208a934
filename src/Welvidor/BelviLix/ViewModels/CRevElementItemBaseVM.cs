/*
 * Base for a single element row: it keeps a reference to the element, template flags, part class,
 * level, two offsets with a unit as text, a system name, and one boolean per system kind, split
 * into a general group and an electrical group. All values except element and the copy command
 * live in the base's keyed property store. The copy command puts the row's Id on the clipboard,
 * and its can-execute check allows it only while no window holds the clipboard open.
 */
namespace Welvidor.BelviLix.ViewModels
{
	using Autodesk.Revit.UI;
	using System;
	using System.Windows;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;
	using WPFAPI.ViewModels;
	using WPFAPI.Utils;


	[System.Reflection.DefaultMember("Item")]
	public abstract partial class CRevElementItemBaseVM : SimpleItemVM, IRevSystemTypeItemVM
	{
		/// <summary>
		/// GetOpenClipboardWindow returns the handle of the window that has the clipboard open, or
		/// zero when none has.
		/// </summary>
		[DllImport("user32.dll")]
		private static extern IntPtr GetOpenClipboardWindow();

		/// <summary>
		/// A plain auto-property kept outside the property store, unlike the values below.
		/// </summary>
		public CRevElement element { get; set; }

		/// <summary>
		/// Both template flags are separate stored values; setting one does not clear the other.
		/// </summary>
		public virtual bool genericTemplate
		{
			get { return PropertyValue<bool>("genericTemplate"); }
			set { SetPropertyValue("genericTemplate", value); }
		}
		public virtual bool electricalTemplate
		{
			get { return PropertyValue<bool>("electricalTemplate"); }
			set { SetPropertyValue("electricalTemplate", value); }
		}
		/// <summary>
		/// The part class text for this element, stored independently of any list of choices.
		/// </summary>
		public virtual string partClass
		{
			get { return PropertyValue<string>("partClass"); }
			set { SetPropertyValue("partClass", value); }
		}
		public virtual bool isDevice
		{
			get { return PropertyValue<bool>("isDevice"); }
			set { SetPropertyValue("isDevice", value); }
		}
		public virtual string level
		{
			get { return PropertyValue<string>("level"); }
			set { SetPropertyValue("level", value); }
		}
		/// <summary>
		/// Kept as text; CRevOffsetComparer parses it as an integer and treats text that does not
		/// parse as 0.
		/// </summary>
		public virtual string offset1
		{
			get { return PropertyValue<string>("offset1"); }
			set { SetPropertyValue("offset1", value); }
		}
		public virtual string offset2
		{
			get { return PropertyValue<string>("offset2"); }
			set { SetPropertyValue("offset2", value); }
		}
		public virtual string offsetUnit
		{
			get { return PropertyValue<string>("offsetUnit"); }
			set { SetPropertyValue("offsetUnit", value); }
		}
		public virtual string system
		{
			get { return PropertyValue<string>("system"); }
			set { SetPropertyValue("system", value); }
		}
		public virtual bool singleOffset
		{
			get { return PropertyValue<bool>("singleOffset"); }
			set { SetPropertyValue("singleOffset", value); }
		}
		/// <summary>
		/// Like element, a plain auto-property outside the property store.
		/// </summary>
		public RelayCommand copyToClipboardCmd { get; set; }

		/////////////////// Systems ///////////////////

		public virtual bool IsSupplyAir
		{
			// Each system flag is stored on its own; nothing here keeps them mutually exclusive,
			// so a row can report several systems at once.
			get { return PropertyValue<bool>("IsSupplyAir"); }
			set { SetPropertyValue("IsSupplyAir", value); }
		}
		public virtual bool IsReturnAir
		{
			get { return PropertyValue<bool>("IsReturnAir"); }
			set { SetPropertyValue("IsReturnAir", value); }
		}
		public virtual bool IsExhaustAir
		{
			get { return PropertyValue<bool>("IsExhaustAir"); }
			set { SetPropertyValue("IsExhaustAir", value); }
		}
		public virtual bool IsReturnHydronic
		{
			get { return PropertyValue<bool>("IsReturnHydronic"); }
			set { SetPropertyValue("IsReturnHydronic", value); }
		}
		public virtual bool IsSupplyHydronic
		{
			get { return PropertyValue<bool>("IsSupplyHydronic"); }
			set { SetPropertyValue("IsSupplyHydronic", value); }
		}
		public virtual bool IsOtherPipe
		{
			get { return PropertyValue<bool>("IsOtherPipe"); }
			set { SetPropertyValue("IsOtherPipe", value); }
		}
		public virtual bool IsDomesticColdWater
		{
			get { return PropertyValue<bool>("IsDomesticColdWater"); }
			set { SetPropertyValue("IsDomesticColdWater", value); }
		}
		public virtual bool IsDomesticHotWater
		{
			get { return PropertyValue<bool>("IsDomesticHotWater"); }
			set { SetPropertyValue("IsDomesticHotWater", value); }
		}
		public virtual bool IsFireProtectWet
		{
			get { return PropertyValue<bool>("IsFireProtectWet"); }
			set { SetPropertyValue("IsFireProtectWet", value); }
		}
		public virtual bool IsFireProtectDry
		{
			get { return PropertyValue<bool>("IsFireProtectDry"); }
			set { SetPropertyValue("IsFireProtectDry", value); }
		}
		public virtual bool IsFireProtectPreaction
		{
			get { return PropertyValue<bool>("IsFireProtectPreaction"); }
			set { SetPropertyValue("IsFireProtectPreaction", value); }
		}
		public virtual bool IsFireProtectOther
		{
			get { return PropertyValue<bool>("IsFireProtectOther"); }
			set { SetPropertyValue("IsFireProtectOther", value); }
		}
		public virtual bool IsSanitary
		{
			get { return PropertyValue<bool>("IsSanitary"); }
			set { SetPropertyValue("IsSanitary", value); }
		}
		public virtual bool IsVent
		{
			get { return PropertyValue<bool>("IsVent"); }
			set { SetPropertyValue("IsVent", value); }
		}

		/////////////////// E L E C T R I C A L ///////////////////

		public virtual bool IsGlobal
		{
			// The electrical flags are independent of the group above and of each other.
			get { return PropertyValue<bool>("IsGlobal"); }
			set { SetPropertyValue("IsGlobal", value); }
		}
		public virtual bool IsCommunication
		{
			get { return PropertyValue<bool>("IsCommunication"); }
			set { SetPropertyValue("IsCommunication", value); }
		}
		public virtual bool IsControls
		{
			get { return PropertyValue<bool>("IsControls"); }
			set { SetPropertyValue("IsControls", value); }
		}
		public virtual bool IsData
		{
			get { return PropertyValue<bool>("IsData"); }
			set { SetPropertyValue("IsData", value); }
		}
		public virtual bool IsFireAlarm
		{
			get { return PropertyValue<bool>("IsFireAlarm"); }
			set { SetPropertyValue("IsFireAlarm", value); }
		}
		public virtual bool IsNurseCall
		{
			get { return PropertyValue<bool>("IsNurseCall"); }
			set { SetPropertyValue("IsNurseCall", value); }
		}
		public virtual bool IsPower
		{
			get { return PropertyValue<bool>("IsPower"); }
			set { SetPropertyValue("IsPower", value); }
		}
		public virtual bool IsSecurity
		{
			get { return PropertyValue<bool>("IsSecurity"); }
			set { SetPropertyValue("IsSecurity", value); }
		}
		public virtual bool IsTelephone
		{
			get { return PropertyValue<bool>("IsTelephone"); }
			set { SetPropertyValue("IsTelephone", value); }
		}


		/// <summary>Invoked when the copy to clipboard button is checked for validity</summary>
		/// <param name="dmy">Unused member, required for the ButtonCommand interface</param>
		/// <returns>True if the copy to clipboard button can be clicked</returns>
		private bool canCopyToClipboardCmdExecute(object dmy)
		{
			// Zero means no window has the clipboard open, so the copy can proceed; any handle
			// disables the command.
			IntPtr hWnd = GetOpenClipboardWindow();
			GC.KeepAlive(this);
			// E.g. another program holding the clipboard gives a non-zero handle and false here.
			return hWnd == IntPtr.Zero;
		}


		/// <summary>Invoked when the copy to clipboard button is clicked</summary>
		/// <param name="dmy">Unused member, required for the ButtonCommand interface</param>
		private void copyToClipboardCmdExecute(object dmy)
		{
			// Id comes from the base item; another window can open the clipboard between the check
			// and this call, and SetText can then throw ExternalException.
			System.Windows.Forms.Clipboard.SetText(Id.ToString());
			GC.KeepAlive(this);
		}
	}
}
