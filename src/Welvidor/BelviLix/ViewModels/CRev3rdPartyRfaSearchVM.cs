/*
 * Backs a window where a source and a target folder are picked for family files. When the source
 * text changes, its handler caches the text and rebuilds the grid with one row per *.rfa file
 * found in that folder, while the target handler only caches its text. The OK command's
 * can-execute check reads both cached folders, so it allows the click only while InUse is true and
 * both folders are set and exist. Each grid row carries a file name, a part class and an object
 * ID, and its constructor fills the part class choices in sorted order.
 */
using BelviLix.Plugins.Features1.UI.ViewModels;
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix.ViewModels
{
	using System.Windows;
	using System.IO;
	using System.Xaml;
	using WPFAPI.ViewModels;
	using WPFAPI.ViewModels.Utils;
	using WPFAPI.Utils;


	[System.Reflection.DefaultMember("Item")]
	public partial class CRevEditing3rdPartyRfaVM : WindowVM
	{
		private RelayCommand okButtonClickedCmdPrivate;
		/// <summary>
		/// Last text read from the source browse control; returned by sourcePath and checked by
		/// canOkClickedExecute, and null until the first text change.
		/// </summary>
		private string m_sourceFolder;
		private string m_targetFolder;

		/// <summary>Gets and sets the grid containing all the third party families found in the source folder</summary>
		public virtual List<CRev3rdPartyRfaDataVM> grid3rdPartyRfaList
		{
			// Stored in the base's property store under the same key the setter writes; assigning
			// a new list replaces the old one rather than merging into it.
			get { return PropertyValue<List<CRev3rdPartyRfaDataVM>>("grid3rdPartyRfaList"); }
			set { SetPropertyValue("grid3rdPartyRfaList", value); }
		}

		[RestorableProperty]
		public virtual CRevBrowseEditAndButtonVM browseSourcePath
		{
			get { return PropertyValue<CRevBrowseEditAndButtonVM>("browseSourcePath"); }
			set { SetPropertyValue("browseSourcePath", value); }
		}

		[RestorableProperty]
		public virtual CRevBrowseEditAndButtonVM browseTargetPath
		{
			get { return PropertyValue<CRevBrowseEditAndButtonVM>("browseTargetPath"); }
			set { SetPropertyValue("browseTargetPath", value); }
		}

		/// <summary>The ok button command</summary>
		public RelayCommand okButtonClickedCmd
		{
			get { return okButtonClickedCmdPrivate; }
			set { okButtonClickedCmdPrivate = value; }
		}

		/// <summary>
		/// Both return only the cached folder text, so they lag behind the browse controls until a
		/// text-modified handler runs.
		/// </summary>
		public string sourcePath { get { return m_sourceFolder; } }
		public string targetPath { get { return m_targetFolder; } }


		/// <summary>Invoked when the ok button is clicked</summary>
		/// <param name="dmy">Unused member, required for the ButtonCommand interface</param>
		private void okButtonCmdExecute(object dmy)
		{
		}


		/// <summary>Invoked when the ok button is checked for validity</summary>
		/// <param name="dmy">Unused member, required for the ButtonCommand interface</param>
		/// <returns>True if the ok button can be clicked</returns>
		private bool canOkClickedExecute(object dmy)
		{
			// Blank text fails here before any disk access; e.g. a target of " " returns false
			// even when the source exists.
			if (InUse == false || string.IsNullOrWhiteSpace(m_targetFolder) || string.IsNullOrWhiteSpace(m_sourceFolder))
			{
				return false;
			}

			// Directory.Exists is asked on every evaluation, so deleting or renaming a folder
			// after typing it makes this return false again.
			if (Directory.Exists(m_targetFolder) == false || Directory.Exists(m_sourceFolder) == false)
			{
				return false;
			}
			return true;
		}


		private void onBrowseSourcePathTextFieldModified(object sender, EventArgs e)
		{
			m_sourceFolder = browseSourcePath.TextField;
			// Only the exact empty string is skipped, which keeps the previous grid; whitespace
			// text still reaches createRfaList, whose Directory.Exists check then gives an empty
			// list.
			if(m_sourceFolder != String.Empty)
			{
				grid3rdPartyRfaList = createRfaList(m_sourceFolder);
			}
		}

		private void onBrowseTargetPathTextFieldModified(object sender, EventArgs e)
		{
			// The target folder builds no list; it only feeds canOkClickedExecute and targetPath.
			m_targetFolder = browseTargetPath.TextField;
		}

		/// <summary>One row for each family file (*.rfa) in the folder; none when the folder does not exist.</summary>
		private List<CRev3rdPartyRfaDataVM> createRfaList(string folder)
		{
			List<CRev3rdPartyRfaDataVM> rows = new List<CRev3rdPartyRfaDataVM>();
			if (Directory.Exists(folder) == false)
				return rows;
			// Only the top level of the folder is searched, not its subfolders.
			foreach (string file in Directory.GetFiles(folder, "*.rfa"))
				rows.Add(new CRev3rdPartyRfaDataVM { rfaName = Path.GetFileNameWithoutExtension(file) });
			return rows;
		}
	}


	[System.Reflection.DefaultMember("Item")]
	public class CRev3rdPartyRfaDataVM : VMBase
	{
		public virtual string rfaName
		{
			get { return PropertyValue<string>("rfaName"); }
			set { SetPropertyValue("rfaName", value); }
		}

		public virtual string partClass
		{
			get { return PropertyValue<string>("partClass"); }
			set { SetPropertyValue("partClass", value); }
		}

		public virtual List<string> partClasses
		{
			get { return PropertyValue<List<string>>("partClasses"); }
			set { SetPropertyValue("partClasses", value); }
		}

		public virtual string objectID
		{
			get { return PropertyValue<string>("objectID"); }
			set { SetPropertyValue("objectID", value); }
		}

		/// <summary>
		/// Each row builds its own list instance, so rows share no choice list after construction.
		/// </summary>
		public CRev3rdPartyRfaDataVM()
		{
			List<string> partclasses = null;
			partclasses = new List<string>();
			partclasses.Add("dExhaustType");
			partclasses.Add("dExtractType");
			partclasses.Add("dFireDamperType");
			partclasses.Add("dFlowDamperType");
			partclasses.Add("dOtherComponentType");
			partclasses.Add("dOtherPartType");
			partclasses.Add("dOutdoorType ");
			partclasses.Add("dSilencerType");
			partclasses.Add("dSupplyType");
			partclasses.Add("eBoxType");
			partclasses.Add("eEquipmentType");
			partclasses.Add("eHeaterType");
			partclasses.Add("eLuminaireType");
			partclasses.Add("eOtherType");
			partclasses.Add("eSocketType");
			partclasses.Add("eSwitchboardType");
			partclasses.Add("eSwitchType");
			partclasses.Add("hOtherComponentType");
			partclasses.Add("hOtherDeviceType");
			partclasses.Add("hOtherValveType");
			partclasses.Add("hRadiatorType");
			partclasses.Add("hRadiatorValveType");
			partclasses.Add("hStopValveType");
			partclasses.Add("hZoneValveType");
			partclasses.Add("pFloorHeatingType");
			partclasses.Add("pReturnPointType");
			partclasses.Add("pRevitComponentType");
			partclasses.Add("pRevitDeviceType");
			partclasses.Add("pTankType");
			partclasses.Add("pWaterHeaterType");
			partclasses.Add("sOtherComponentType");
			partclasses.Add("sSewerDeviceType");
			partclasses.Add("tActuatorType");
			partclasses.Add("tAudioVideoType");
			partclasses.Add("tAutomationType");
			partclasses.Add("tControllerType");
			partclasses.Add("tFireType");
			partclasses.Add("tMainUnitType");
			partclasses.Add("tOtherType");
			partclasses.Add("tProbeType");
			partclasses.Add("tSecurityType");
			partclasses.Add("tSignalType");
			partclasses.Add("tSocketType");
			partclasses.Add("tSubstationType");
			partclasses.Add("tSubUnitType");
			partclasses.Add("tTeleDataType");
			partclasses.Add("vInstCodesType");
			partclasses.Add("wRadiatorType");
			partclasses.Add("wSprinklerType");
			partclasses.Add("wWaterDeviceType");
			partclasses.Add("hGasDevice");
			partclasses.Add("hGasComponent");
			// Sort uses the default string comparer, so the two gas entries added last end up
			// among the other h entries.
			partclasses.Sort();
			// Written under the same key the partClasses getter reads; partClass itself is left
			// unset.
			SetPropertyValue("partClasses", partclasses);
		}
	}
}
