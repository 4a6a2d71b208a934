/*
 * Holds the editable state of one MEP system type in a WPF list, either an existing Revit system
 * type or a duplicate made from another row. When built, it snapshots the type's values into the
 * original* fields and builds one ListCollectionView per choice (calculation mode, fluid,
 * temperature, line weight, pattern, material), each positioned on its original value. Selection
 * handlers then call the host's callback delegate and CheckEdited, which compares current against
 * original values and sets IsEdited. Init must run after SystemType, the shared item lists and,
 * for duplicates, the source row are assigned, because every list is built from them.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using System.Windows.Media;
using System.Linq;
using Autodesk.Revit.DB.Plumbing;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Welvidor.BelviLix.Utils;
using System.Windows.Controls;
using System.Globalization;

namespace Welvidor.BelviLix.ViewModels
{
	using SimpleItemList = List<WPFAPI.ViewModels.SimpleItemVM>;
	using ValidationResult = System.Windows.Controls.ValidationResult;
	using Visibility = System.Windows.Visibility;

	public class SystemTypeItemVM : WPFAPI.ViewModels.SimpleItemVM
	{
		/// <summary>
		/// Fluids available for selection; each entry supplies a name, a fluid type element and the
		/// exact temperatures in Celsius that fill TemperatureList.
		/// </summary>
		List<CRevFluid> fluids;
		SimpleItemList linePatterns;
		SimpleItemList materialItems;
		/// <summary>
		/// Backing list of TemperatureList; UpdateTemperatureList clears and refills it in place,
		/// so it must exist before a fluid is chosen.
		/// </summary>
		SimpleItemList temperatureItems;
		/// <summary>
		/// Source row for a duplicate; GetInitalSystemTypeValues copies its current selections, so
		/// that row must already be fully initialized.
		/// </summary>
		SystemTypeItemVM oldDuplicateItem;
		/// <summary>
		/// False for classifications that may not offer the "All" calculation mode.
		/// </summary>
		bool isAllAllowed = false;
		/// <summary>
		/// True for classifications whose calculation mode list omits "Flow".
		/// </summary>
		bool isFlowMisssing = false;
		/// <summary>
		/// The original* fields are the baseline that the Has*Changed methods compare against; they
		/// are set once in GetInitalSystemTypeValues.
		/// </summary>
		string originalName;
		double originalTemperature;
		int originalCalcMode;
		string originalFluid;
		string originalAbbreviation;
		SolidColorBrush originalColor;
		bool originalColorOverride;
		int originalWeight;
		long originalPatternId;
		long originalMaterialId;
		SystemClassificationCodeItemVM originalClassification;

		public SystemTypeItemVM( MEPSystemType sysType, List< CRevFluid > allFluids, SimpleItemList patterns, SimpleItemList materials, bool systemTypeIsInUse )
		{
			// Setting Name.Value below raises Name_ValueChanged and so CheckEdited before Init;
			// the lists are still null then, so the null-conditional checks report no change.
			IsNew = false;
			ContainsSystems = systemTypeIsInUse;
			linePatterns = patterns;
			materialItems = materials;
			SystemType = sysType;
			fluids = allFluids;
			IsValid = true;
			originalName = SystemType.Name;
			Name = new WPFAPI.ViewModels.InputFieldVM< string >( CRevString.localStr( 60554, "Invalid format" ), ValidateName );
			Name.ValueChanged += Name_ValueChanged;
			Name.Value = originalName;
			Init();
		}

		/// <summary>
		/// Duplicate constructor: the new row shares the source row's SystemType, and its original
		/// values come from that row's current selections rather than from the Revit element.
		/// </summary>
		public SystemTypeItemVM( string newName, SystemTypeItemVM oldSystemItem, List< CRevFluid > allFluids, SimpleItemList patterns, SimpleItemList materials)
		{
			IsNew = true;
			ContainsSystems = false;
			linePatterns = patterns;
			materialItems = materials;
			IsEdited = true;
			// Must be assigned before Init, because GetInitalSystemTypeValues reads from it when
			// IsNew is true.
			oldDuplicateItem = oldSystemItem;
			SystemType = oldSystemItem.SystemType;
			fluids = allFluids;
			IsValid = true;
			SystemClassificationStr = oldSystemItem.SystemClassificationStr;
			Name = new WPFAPI.ViewModels.InputFieldVM< string >( CRevString.localStr( 60554, "Invalid format" ), ValidateName );
			Name.ValueChanged += Name_ValueChanged;
			Name.Value = newName;
			Init();
		}

		/// <summary>
		/// Callbacks the host assigns; each is called with this row after the matching value
		/// changes in the UI.
		/// </summary>
		public Action< SystemTypeItemVM > AbbrevationChanged
		{
			get;
			set;
		}

		public Action< SystemTypeItemVM > FluidChanged
		{
			get;
			set;
		}

		public Action< SystemTypeItemVM > TempereatureChanged
		{
			get;
			set;
		}

		/// <summary>
		/// Must return false when the name clashes with another system type; ValidateName calls it
		/// only after the character and empty-name checks pass.
		/// </summary>
		public Predicate< SystemTypeItemVM > NameValidation
		{
			get;
			set;
		}
		public Action< SystemTypeItemVM > WeightChanged
		{
			get;
			set;
		}
		public Action< SystemTypeItemVM > PatternChanged
		{
			get;
			set;
		}
		public Action< SystemTypeItemVM > MaterialChanged
		{
			get;
			set;
		}
		public Action<SystemTypeItemVM> ColorOverridenChanged
		{
			get;
			set;
		}

		public Predicate<SystemTypeItemVM> AskClassification
		{
			get;
			set;
		}
		public MEPSystemType SystemType
		{
			get;
			private set;
		}

		public bool IsValid
		{
			get;
			private set;
		}

		public bool ContainsSystems
		{
			get;
			private set;
		}

		public int FilterId
		{
			get;
			set;
		}

		public WPFAPI.ViewModels.InputFieldVM< string > Name
		{
			get { return PropertyValue( () => Name ); }
			set { SetPropertyValue( () => Name, value ); }
		}

		public string Abbreviation
		{
			get { return PropertyValue< string >( "Abbreviation" ); }
			// Every assignment re-runs CheckEdited, including the one Init makes with
			// originalAbbreviation.
			set
			{
				SetPropertyValue< string >( "Abbreviation", value );
				CheckEdited();

				if( AbbrevationChanged != null )
				{
					AbbrevationChanged( this );
				}
			}
		}

		public string SystemClassificationStr
		{
			get { return PropertyValue< string >( "SystemClassificationStr" ); }
			set { SetPropertyValue< string >( "SystemClassificationStr", value ); }
		}
		public SolidColorBrush Color
		{
			get { return PropertyValue<SolidColorBrush>("Color"); }
			set { SetPropertyValue< SolidColorBrush >( "Color", value ); }
		}

		public bool IsEdited
		{
			get { return PropertyValue< bool >( "IsEdited" ); }
			set { SetPropertyValue< bool >( "IsEdited", value ); }
		}

		public bool IsDeleted
		{
			get { return PropertyValue<bool>("IsDeleted"); }
			set { SetPropertyValue<bool>("IsDeleted", value); }
		}

		public bool IsPermissionToEdit 
		{ 
			get { return PropertyValue<bool>("IsPermissionToEdit"); } 
			set { SetPropertyValue<bool>("IsPermissionToEdit", value); }
		}

		public bool IsNew
		{
			get { return PropertyValue< bool >( "IsNew" ); }
			set { SetPropertyValue< bool >( "IsNew", value ); }
		}

		public bool IsFluidAllowed
		{
			get { return PropertyValue< bool >( "IsFluidAllowed" ); }
			set { SetPropertyValue< bool >( "IsFluidAllowed", value); }
		}

		public bool IsColorOverride
		{
			get { return PropertyValue<bool>("IsColorOverride"); }
			// Raises ColorOverridenChanged but, unlike Abbreviation, does not call CheckEdited
			// itself.
			set
			{
				SetPropertyValue<bool>("IsColorOverride", value);
				if( ColorOverridenChanged != null )
				{
					ColorOverridenChanged.Invoke( this );
				}
			}
		}

		public WPFAPI.Utils.RelayCommand SelectClassificationCmd
		{
			get;
			private set;
		}
		public SystemClassificationCodeItemVM Classification
		{
			get { return PropertyValue<SystemClassificationCodeItemVM>( "Classification" ); }
			set { SetPropertyValue<SystemClassificationCodeItemVM>( "Classification", value ); }
		}

		public System.Windows.Data.ListCollectionView CalculationModeList
		{
			get;
			private set;
		}

		public System.Windows.Data.ListCollectionView FluidList
		{
			get;
			private set;
		}

		public System.Windows.Data.ListCollectionView TemperatureList
		{
			get;
			private set;
		}
		public System.Windows.Data.ListCollectionView WeightList
		{
			get;
			private set;
		}
		public System.Windows.Data.ListCollectionView PatternList
		{
			get;
			private set;
		}
		public System.Windows.Data.ListCollectionView MaterialList
		{
			get;
			private set;
		}
		public bool IsPipingSystem()
		{
			if( SystemType != null )
			{
				PipingSystemType pipeType = SystemType as PipingSystemType;

				if( pipeType != null )
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Compares the selected item's Id with the cast CalculationLevel; for example Id 4 against
		/// an original of 1 counts as a change.
		/// </summary>
		public bool HasCalculationModeChanged()
		{
			if( CalculationModeList?.CurrentItem != null )
			{
				WPFAPI.ViewModels.SimpleItemVM item = ( WPFAPI.ViewModels.SimpleItemVM )CalculationModeList.CurrentItem;

				if( item.Id != originalCalcMode )
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Compared case-insensitively, so a selection that differs from the original fluid name
		/// only in letter case is not a change.
		/// </summary>
		public bool HasFluidChanged()
		{
			if( FluidList?.CurrentItem != null )
			{
				WPFAPI.ViewModels.SimpleItemVM item = ( WPFAPI.ViewModels.SimpleItemVM )FluidList.CurrentItem;

				if( !item.Text1.Equals( originalFluid, StringComparison.OrdinalIgnoreCase ) )
				{
					return true;
				}
			}

			return false;
		}

		public bool HasTemperatureChanged()
		{
			if( TemperatureList?.CurrentItem != null )
			{
				WPFAPI.ViewModels.SimpleItemVM item = ( WPFAPI.ViewModels.SimpleItemVM )TemperatureList.CurrentItem;

				// Uses a tolerance of 0.0001 °C; an original of 20.0 against an item of 20.00005
				// is not a change.
				if( Math.Abs( item.ValueDouble - originalTemperature ) > 0.0001 )
				{
					return true;
				}
			}

			return false;
		}

		public bool HasAbbreviationChanged()
		{
			// A null Abbreviation yields null, not false, so it never counts as changed; a
			// case-only difference does not either.
			if( Abbreviation?.Equals( originalAbbreviation, StringComparison.OrdinalIgnoreCase ) == false )
			{
				return true;
			}

			return false;
		}

		public bool HasClassificationChanged()
		{
			// Both sides must be non-null; duplicates never set originalClassification, so this
			// stays false for them, and IsNew flags them as edited instead.
			if( ( Classification != null ) && ( originalClassification != null ) && ( Classification.CompareTo( originalClassification ) != 0 ) )
			{
				return true;
			}

			return false;
		}

		public bool HasNameChanged()
		{
			// Case-insensitive, so renaming "Supply" to "SUPPLY" does not mark the row edited.
			if( Name?.Value?.Equals( originalName, StringComparison.OrdinalIgnoreCase ) == false )
			{
				return true;
			}

			return false;
		}

		public bool HasWeightChanged()
		{    
			if( WeightList?.CurrentItem != null )
			{
				WPFAPI.ViewModels.SimpleItemVM item = ( WPFAPI.ViewModels.SimpleItemVM )WeightList.CurrentItem;

				if( originalWeight != item.Id )
				{
					return true;
				}
			}

			return false;
		}

		public bool HasPatternChanged()
		{
			if( PatternList?.CurrentItem != null )
			{
				WPFAPI.ViewModels.SimpleItemVM item = ( WPFAPI.ViewModels.SimpleItemVM )PatternList.CurrentItem;

				if( originalPatternId != item.Id )
				{
					return true;
				}
			}

			return false;
		}

		public bool HasMaterialChanged()
		{
			if( MaterialList?.CurrentItem != null )
			{
				WPFAPI.ViewModels.SimpleItemVM item = ( WPFAPI.ViewModels.SimpleItemVM )MaterialList.CurrentItem;

				if( originalMaterialId != item.Id )
				{
					return true;
				}
			}

			return false;
		}
		/// <summary>
		/// Turning the override off counts as a change, as does a color appearing or disappearing;
		/// two colors are compared by red, green and blue only, so alpha is ignored.
		/// </summary>
		public bool HasColorChanged()
		{
			if( originalColorOverride && !IsColorOverride )
			{
				return true;
			}

			if( Color == null && originalColor != null || Color != null && originalColor == null )
			{
				return true;
			}

			if( Color != null && originalColor != null )
			{
				if( Color.Color.R != originalColor.Color.R ||
					 Color.Color.G != originalColor.Color.G ||
					 Color.Color.B != originalColor.Color.B )
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// New rows are always edited; otherwise IsEdited is reset and set again at the first
		/// difference found, so later checks are skipped.
		/// </summary>
		public void CheckEdited()
		{
			if( IsNew )
			{
				IsEdited = true;
				return;
			}

			IsEdited = false;

			if( HasCalculationModeChanged() )
			{
				IsEdited = true;
				return;
			}

			if( HasTemperatureChanged() )
			{
				IsEdited = true;
				return;
			}

			if( HasFluidChanged() )
			{
				IsEdited = true;
				return;
			}

			if( HasAbbreviationChanged() )
			{
				IsEdited = true;
				return;
			}

			if( HasClassificationChanged() )
			{
				IsEdited = true;
				return;
			}

			if( HasNameChanged() )
			{
				IsEdited = true;
				return;
			}

			if( HasColorChanged() )
			{
				IsEdited = true;
				return;
			}

			if( HasWeightChanged() )
			{
				IsEdited = true;
				return;
			}

			if( HasPatternChanged() )
			{
				IsEdited = true;
				return;
			}

			if( HasMaterialChanged() )
			{
				IsEdited = true;
				return;
			}
		}

		void Init()
		{
			// Order matters: the original values must be read before any list is built, since each
			// list selects its current item from them.
			SelectClassificationCmd = new WPFAPI.Utils.RelayCommand( param => SelectClassification( param ) );

			GetInitalSystemTypeValues();

			Abbreviation = originalAbbreviation;
			IsEnabled = true;
			InitCalculationModeList();

			// temperatureItems and TemperatureList are created before InitFluidList, which refills
			// them for the original fluid; SetDefaultTemperature runs last because it needs the
			// filled list.
			if( IsFluidAllowed )
			{
				temperatureItems = new SimpleItemList();
				TemperatureList = new System.Windows.Data.ListCollectionView( temperatureItems );
				InitFluidList();
				SetDefaultTemperature();
			}
			else
			{
				// Classifications without fluid get empty views with no handlers attached, so
				// fluid and temperature never report a change.
				FluidList = new System.Windows.Data.ListCollectionView( new SimpleItemList() );
				TemperatureList = new System.Windows.Data.ListCollectionView( new SimpleItemList() );
			}

			if( IsNew )
			{
				IsPermissionToEdit = true;
			}
			else
			{
				// Existing types the user may not edit stay visible but are disabled.
				IsPermissionToEdit = Common.Element.ElementBase.PermissionToEditElement(SystemType.Document, SystemType.Id);
				if( !IsPermissionToEdit)
				{
					IsEnabled = false;
				}
			}

			InitWeightist();
			InitPatternList();
			InitMaterialList();
		}

		/// <summary>
		/// Sets the classification-dependent flags, then reads each original value either from the
		/// Revit parameters or, for a duplicate, from the source row's current list selections.
		/// </summary>
		void GetInitalSystemTypeValues()
		{
			IsFluidAllowed = true;
			MEPSystemClassification sysClass = SystemType.SystemClassification;

			if( sysClass == MEPSystemClassification.FireProtectWet ||
				 sysClass == MEPSystemClassification.FireProtectDry ||
				 sysClass == MEPSystemClassification.Data ||
				 sysClass == MEPSystemClassification.Telephone ||
				 sysClass == MEPSystemClassification.Security ||
				 sysClass == MEPSystemClassification.FireAlarm ||
				 sysClass == MEPSystemClassification.NurseCall ||
				 sysClass == MEPSystemClassification.CommunicationDevice ||
				 sysClass == MEPSystemClassification.ElectricalCircuit )
			{
				// IsFluidAllowed is false for fire protection, data, telephone, security, fire
				// alarm, nurse call, communication device and electrical circuit.
				IsFluidAllowed = false;
			}

			// Get AllowAll-flag
			isAllAllowed = true;
			// Same set as above minus communication device and electrical circuit.
			if( sysClass == MEPSystemClassification.FireProtectWet ||
				 sysClass == MEPSystemClassification.FireProtectDry ||
				 sysClass == MEPSystemClassification.Data ||
				 sysClass == MEPSystemClassification.Telephone ||
				 sysClass == MEPSystemClassification.Security ||
				 sysClass == MEPSystemClassification.FireAlarm ||
				 sysClass == MEPSystemClassification.NurseCall )
			{
				isAllAllowed = false;
			}

			isFlowMisssing = false;
			if( sysClass == MEPSystemClassification.FireProtectWet ||
				 sysClass == MEPSystemClassification.FireProtectDry ||
				 sysClass == MEPSystemClassification.Data ||
				 sysClass == MEPSystemClassification.Security ||
				 sysClass == MEPSystemClassification.NurseCall )
			{
				isFlowMisssing = true;
			}

			if( IsFluidAllowed )
			{
				if( IsNew )
				{
					if( oldDuplicateItem.TemperatureList.CurrentItem != null )
					{
						var val = ( WPFAPI.ViewModels.SimpleItemVM )oldDuplicateItem.TemperatureList.CurrentItem;

						if( val != null )
						{
							originalTemperature = val.ValueDouble;
						}
					}
				}
				else
				{
					double temperature = 0;
					CElementParameters.tryGetValue(SystemType, BuiltInParameter.RBS_PIPING_TEMPERATURE_PARAM, ref temperature);
					// The parameter is stored in internal units and converted to Celsius, matching
					// the fluid temperature lists.
					temperature = UnitUtils.ConvertFromInternalUnits(temperature, UnitTypeId.Celsius);
					originalTemperature = temperature;
				}

				if( IsNew )
				{
					if( oldDuplicateItem.FluidList.CurrentItem != null )
					{
						var val = ( WPFAPI.ViewModels.SimpleItemVM )oldDuplicateItem.FluidList.CurrentItem;

						if( val != null )
						{
							originalFluid = val.Text1;
						}
					}
				}
				else
				{
					ElementId fluidId = null;
					CElementParameters.tryGetValue(SystemType, BuiltInParameter.RBS_PIPING_FLUID_PARAM, ref fluidId);
					// The fluid is identified by the name of the element its parameter points to;
					// with no id, originalFluid stays null.
					Element fluid = fluidId != null ? SystemType.Document.GetElement( fluidId ) : null;
					originalFluid = fluid?.Name;
				}
			}

			if( IsNew )
			{
				if( oldDuplicateItem.CalculationModeList.CurrentItem != null )
				{
					var val = ( WPFAPI.ViewModels.SimpleItemVM )oldDuplicateItem.CalculationModeList.CurrentItem;

					if( val != null )
					{
						originalCalcMode = (int)val.Id;
					}
				}
			}
			else
			{
				originalCalcMode = (int)SystemType.CalculationLevel;
			}

			// Reset first because tryGetValue fills the value by ref and may leave it unchanged.
			originalAbbreviation = "";
			if( IsNew )
			{
				originalAbbreviation = oldDuplicateItem.Abbreviation;
				Classification = new SystemClassificationCodeItemVM( oldDuplicateItem.Classification );
			}
			else
			{
				CElementParameters.tryGetValue(SystemType, BuiltInParameter.RBS_DUCT_PIPE_SYSTEM_ABBREVIATION_PARAM, ref originalAbbreviation);
				string mcSystemCode = "";
				CElementParameters.tryGetValue(SystemType, eMCSParam.P_Code, ref mcSystemCode);
				string mcSystemText1 = "";
				CElementParameters.tryGetValue(SystemType, eMCSParam.P_Text1, ref mcSystemText1);
				string mcSystemCode3 = "";
				CElementParameters.tryGetValue(SystemType, eMCSParam.P_Code3, ref mcSystemCode3);
				string mcSystemText2 = "";
				CElementParameters.tryGetValue(SystemType, eMCSParam.P_Text2, ref mcSystemText2);
				string mcSystemCode5 = "";
				CElementParameters.tryGetValue(SystemType, eMCSParam.P_Code5, ref mcSystemCode5);
				// Two separate instances, so edits to Classification cannot alter the baseline it
				// is compared against.
				originalClassification = new SystemClassificationCodeItemVM( mcSystemCode, mcSystemText1, mcSystemText2, mcSystemCode3, mcSystemCode5 );
				Classification = new SystemClassificationCodeItemVM( mcSystemCode, mcSystemText1, mcSystemText2, mcSystemCode3, mcSystemCode5 );
			}

			if( IsNew )
			{
				if( oldDuplicateItem.WeightList.CurrentItem != null )
				{
					var val = ( WPFAPI.ViewModels.SimpleItemVM )oldDuplicateItem.WeightList.CurrentItem;

					if( val != null )
					{
						originalWeight = (int)val.Id;
					}
				}
			}
			else
			{
				originalWeight = SystemType.LineWeight;
			}

			if( IsNew )
			{
				if( oldDuplicateItem.PatternList.CurrentItem != null )
				{
					var val = ( WPFAPI.ViewModels.SimpleItemVM )oldDuplicateItem.PatternList.CurrentItem;

					if( val != null )
					{
						originalPatternId = val.Id;
					}
				}
			}
			else
			{
				originalPatternId = ElemId.GetValue( SystemType.LinePatternId );
			}

			if( IsNew )
			{
				if( oldDuplicateItem.MaterialList.CurrentItem != null )
				{
					var val = ( WPFAPI.ViewModels.SimpleItemVM )oldDuplicateItem.MaterialList.CurrentItem;

					if( val != null )
					{
						originalMaterialId = val.Id;
					}
				}
			}
			else
			{
				originalMaterialId = ElemId.GetValue( SystemType.MaterialId );
			}

			if( IsNew )
			{
				Color = oldDuplicateItem.Color;
				originalColor = oldDuplicateItem.originalColor;
				IsColorOverride = oldDuplicateItem.IsColorOverride;
				originalColorOverride = oldDuplicateItem.originalColorOverride;
			}
			else
			{
				// An invalid LineColor means no override: Color becomes null, the override flag is
				// false and originalColor is left null.
				if( SystemType.LineColor.IsValid )
				{
					Color = new SolidColorBrush( System.Windows.Media.Color.FromRgb( SystemType.LineColor.Red, SystemType.LineColor.Green, SystemType.LineColor.Blue ) );
					originalColor = Color;
					IsColorOverride = true;
					originalColorOverride = true;
				}
				else
				{
					Color = null;
					originalColorOverride = false;
					IsColorOverride = false;
				}
			}
		}

		/// <summary>
		/// Fluids are matched to originalFluid by exact, case-sensitive name; when one matches, it
		/// becomes current and its temperatures fill the temperature list.
		/// </summary>
		private void InitFluidList()
		{
			if( fluids == null )
			{
				return;
			}

			WPFAPI.ViewModels.SimpleItemVM currentFluidItem = null;
			List< double > temperatures = null;

			List< WPFAPI.ViewModels.SimpleItemVM > fluidItems = new List< WPFAPI.ViewModels.SimpleItemVM >();

			foreach( CRevFluid fluid in fluids )
			{
				var fluidItem = new WPFAPI.ViewModels.SimpleItemVM( fluid.name, ElemId.GetValue( fluid.fluidType.Id ) );

				if( fluid.name == originalFluid )
				{
					currentFluidItem = fluidItem;
					temperatures = fluid.exactTemperatures_C;
				}

				fluidItems.Add( fluidItem );
			}

			FluidList = new System.Windows.Data.ListCollectionView( fluidItems );

			if( currentFluidItem != null )
			{
				FluidList.MoveCurrentTo( currentFluidItem );

				if( temperatures != null )
				{
					UpdateTemperatureList( temperatures );
				}
			}

			FluidList.Refresh();
			// Attached after the initial MoveCurrentTo so the startup selection does not raise
			// FluidChanged.
			FluidList.CurrentChanged += FluidList_CurrentChanged;
		}

		private void InitWeightist()
		{
			var items = new List< WPFAPI.ViewModels.SimpleItemVM >();
			// Id -1 means no override; ids 1 to 16 are the line weights, so an original weight of
			// 5 selects "5", and any value outside that range selects this item.
			WPFAPI.ViewModels.SimpleItemVM weightItemNone = new WPFAPI.ViewModels.SimpleItemVM( CRevString.localStr( 72630, "<No override>" ), -1 );
			items.Add( weightItemNone );
			WPFAPI.ViewModels.SimpleItemVM foundWeight = null;

			for( int i = 1; i <= 16; ++i )
			{
				var weightItem = new WPFAPI.ViewModels.SimpleItemVM( i.ToString(), i );

				if( originalWeight == i )
				{
					foundWeight = weightItem;
				}

				items.Add( weightItem );
			}

			if( foundWeight == null )
			{
				foundWeight = weightItemNone;
			}

			WeightList = new System.Windows.Data.ListCollectionView( items );
			WeightList.Refresh();
			WeightList.MoveCurrentTo( foundWeight );

			WeightList.CurrentChanged += WeightList_CurrentChanged;
		}

		private void InitPatternList()
		{
			SimpleItemList items = new SimpleItemList();
			WPFAPI.ViewModels.SimpleItemVM foundPattern = null;
			WPFAPI.ViewModels.SimpleItemVM noneItem = null;

			// Items from the shared pattern list are reused as they are; the -1 item is the
			// fallback when no pattern matches originalPatternId.
			foreach( WPFAPI.ViewModels.SimpleItemVM pattern in linePatterns )
			{
				if( pattern.Id == originalPatternId )
				{
					foundPattern = pattern;
				}
				else if( pattern.Id == -1 )
				{
					noneItem = pattern;
				}

				items.Add( pattern );
			}

			if( foundPattern == null )
			{
				foundPattern = noneItem;
			}

			PatternList = new System.Windows.Data.ListCollectionView(items);
			PatternList.Refresh();
			PatternList.MoveCurrentTo(foundPattern);

			PatternList.CurrentChanged += PatternList_CurrentChanged;
		}

		private void InitMaterialList()
		{
			SimpleItemList items = new SimpleItemList();
			WPFAPI.ViewModels.SimpleItemVM foundMaterial = null;
			WPFAPI.ViewModels.SimpleItemVM noneItem = null;

			// Same matching as InitPatternList: the item with the original id is selected,
			// otherwise the item with id -1.
			foreach( WPFAPI.ViewModels.SimpleItemVM material in materialItems )
			{
				if( material.Id == originalMaterialId )
				{
					foundMaterial = material;
				}
				else if( material.Id == -1 )
				{
					noneItem = material;
				}

				items.Add( material );
			}

			if( foundMaterial == null )
			{
				foundMaterial = noneItem;
			}

			MaterialList = new System.Windows.Data.ListCollectionView( items );
			MaterialList.Refresh();
			MaterialList.MoveCurrentTo( foundMaterial );

			MaterialList.CurrentChanged += MaterialList_CurrentChanged;
		}

		private void Name_ValueChanged( object sender, EventArgs e )
		{
			CheckEdited();
		}

		private void FluidList_CurrentChanged( object sender, EventArgs e )
		{
			// InUse comes from the base class; while it is false, selection changes fire no
			// callback and skip CheckEdited.
			if( !InUse )
			{
				return;
			}

			if( FluidList.CurrentItem == null )
			{
				return;
			}

			WPFAPI.ViewModels.SimpleItemVM fluidItem = ( WPFAPI.ViewModels.SimpleItemVM )FluidList.CurrentItem;

			// A new fluid rebuilds the temperature list from that fluid's temperatures and selects
			// the first entry.
			foreach( CRevFluid fluid in fluids )
			{
				if( fluidItem.Text1 == fluid.name )
				{
					UpdateTemperatureList( fluid.exactTemperatures_C );
					TemperatureList.MoveCurrentToFirst();
					break;
				}
			}

			if( FluidChanged != null )
			{
				FluidChanged( this );
			}

			CheckEdited();
		}

		private void WeightList_CurrentChanged( object sender, EventArgs e )
		{
			if( !InUse )
			{
				return;
			}

			if( WeightList.CurrentItem == null )
			{
				return;
			}

			if( WeightChanged != null )
			{
				WeightChanged( this );
			}

			CheckEdited();
		}

		private void PatternList_CurrentChanged( object sender, EventArgs e )
		{
			if( !InUse )
			{
				return;
			}

			if( PatternList.CurrentItem == null )
			{
				return;
			}

			if( PatternChanged != null )
			{
				PatternChanged( this );
			}

			CheckEdited();
		}

		private void MaterialList_CurrentChanged( object sender, EventArgs e )
		{
			if( !InUse )
			{
				return;
			}

			if( MaterialList.CurrentItem == null )
			{
				return;
			}

			if( MaterialChanged != null )
			{
				MaterialChanged( this );
			}

			CheckEdited();
		}

		/// <summary>
		/// Rebuilds the items in place and refreshes the view; each label uses "F1" in the current
		/// culture, so 82.5 shows as "82.5" and 20 as "20.0".
		/// </summary>
		private void UpdateTemperatureList( List< double > temperatures )
		{
			temperatureItems.Clear();

			foreach( double temperature in temperatures )
			{
				string strTemp = temperature.ToString( "F1" );
				WPFAPI.ViewModels.SimpleItemVM temperatureItem = new WPFAPI.ViewModels.SimpleItemVM( strTemp, "°C" );
				temperatureItem.ValueDouble = temperature;
				temperatureItems.Add( temperatureItem );
			}

			TemperatureList.Refresh();
			TemperatureList.CurrentChanged += TemperatureList_CurrentChanged;
		}

		private void TemperatureList_CurrentChanged( object sender, EventArgs e )
		{
			CheckEdited();

			if( TempereatureChanged != null )
			{
				TempereatureChanged( this );
			}
		}

		/// <summary>
		/// Selects the entry within 0.001 °C of originalTemperature; if none matches, the current
		/// item is left as it is.
		/// </summary>
		private void SetDefaultTemperature()
		{
			foreach( WPFAPI.ViewModels.SimpleItemVM item in TemperatureList )
			{
				if( Math.Abs( item.ValueDouble - originalTemperature ) < 0.001 )
				{
					TemperatureList.MoveCurrentTo( item );
					return;
				}
			}
		}

		private void InitCalculationModeList()
		{
			var items = new SimpleItemList();

			// Ids: -1 All, 0 None, 1 Flow, 4 Performance; they match originalCalcMode, which is
			// cast from CalculationLevel.
			if( isAllAllowed )
			{
				items.Add( new WPFAPI.ViewModels.SimpleItemVM( CRevString.localStr( 72622, "All" ), -1 ) );
			}

			items.Add( new WPFAPI.ViewModels.SimpleItemVM( CRevString.localStr( 72624, "None" ), 0 ) );

			if( !isFlowMisssing )
			{
				items.Add( new WPFAPI.ViewModels.SimpleItemVM( CRevString.localStr( 72626, "Flow" ), 1 ) );
			}

			items.Add( new WPFAPI.ViewModels.SimpleItemVM( CRevString.localStr( 72628, "Performance" ), 4 ) );
			// Items are sorted by SimpleItemVM's own comparison, so display order may differ from
			// insertion order.
			items.Sort();

			CalculationModeList = new System.Windows.Data.ListCollectionView( items );

			var foundItem = items.Where( item => item.Id == originalCalcMode ).FirstOrDefault();

			// If the original mode is not offered for this classification, the view keeps its
			// default current item.
			if( foundItem != null )
			{
				CalculationModeList.MoveCurrentTo( foundItem );
			}

			CalculationModeList.Refresh();
		}

		/// <summary>
		/// Returns the validity and passes the message out through str; it also stores the result
		/// in IsValid as a side effect.
		/// </summary>
		private bool ValidateName( string val, ref string str )
		{
			str = string.Empty;

			// Check characters
			CRevRevitAllowedCharactersRule chRule = new CRevRevitAllowedCharactersRule();
			ValidationResult chResult = chRule.Validate( val, CultureInfo.CurrentCulture );
			str = ( string )chResult.ErrorContent;
			bool valid = false;
			valid = chResult.IsValid;

			// Only spaces are trimmed, so a name of blanks is rejected as empty.
			val = val.Trim( ' ' );
			if( string.IsNullOrEmpty( val ) )
			{
				str = CRevString.localStr( 72614, "The empty name is not allowed." );
				valid = false;
			}

			if( valid && ( this != null ) && !NameValidation( this ) )
			{
				str = CRevString.localStr( 72616, "The system type name is already in use." );
				valid = false;
			}

			IsValid = valid;
			return valid;
		}

		void SelectClassification( object obj )
		{
			// Marks this row selected before the host's classification picker opens; the
			// predicate's result is ignored.
			IsSelected = true;

			if( AskClassification != null )
			{
				AskClassification( this );
			}
		}
	}
}
