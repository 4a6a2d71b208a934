/*
 * Exposes a long series of extension classes to Revit under separate _Loader names, each an empty
 * public class that derives from one extension class and adds only two Revit attributes. All
 * behaviour comes from the base class; the loader contributes the type name Revit can load and the
 * metadata Revit reads before running a command. Every loader declares TransactionMode.Manual, so
 * the inherited code must open and commit its own transactions, and JournalingMode.NoCommandData,
 * so Revit keeps command data out of its journal. The classes share no state and need no call
 * order among themselves.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;


namespace Welvidor
{
	namespace BelviLix
	{
		using BelviLix;

		#region Extension loaders

		#region Loaders without IsEnabled method

		/// <summary>
		/// The body is empty, so the compiler gives this class an implicit parameterless
		/// constructor that calls the base one; the base therefore needs an accessible
		/// parameterless constructor, which Revit also needs to create the command object.
		/// </summary>
		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExt3DSectionBox_Loader : CExt3DSectionBox { }

		/// <summary>
		/// Manual transaction mode means Revit opens no transaction around the command, so any
		/// document change the inherited code makes outside a Transaction it started itself makes
		/// Revit throw.
		/// </summary>
		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtAboutBelviLix_Loader : CExtAboutBelviLix { }

		/// <summary>
		/// NoCommandData keeps the command's data out of the journal, so a replayed journal does
		/// not hand earlier values back to this command.
		/// </summary>
		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtAddBendSymbols_Loader : CExtAddBendSymbols { }

		/// <summary>
		/// A new loader must copy both attributes, because Revit refuses to run an external command
		/// class that has no TransactionAttribute.
		/// </summary>
		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtAddCirculationPoint_Loader : CExtAddCirculationPoint { }

		/// <summary>
		/// The attributes sit on the loader itself, so the concrete type Revit loads carries them
		/// directly, whatever the base class declares.
		/// </summary>
		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtAddConnectionNode_Loader : CExtAddConnectionNode { }

		/// <summary>
		/// Revit finds a command by its full class name, here including the namespace
		/// Welvidor.BelviLix, so renaming or moving a loader breaks any button or manifest entry
		/// that points at it.
		/// </summary>
		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtAddDetailSymbol_Loader : CExtAddDetailSymbol { }

		/// <summary>
		/// The loader hides and overrides nothing, so any change to the base class's behaviour
		/// shows up through this loader unchanged.
		/// </summary>
		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtAddFireHydrantToDesignAreas_Loader : CExtAddFireHydrantToDesignAreas { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtAddPipingConnectionNode_Loader : CExtAddPipingConnectionNode { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtAddPlug_Loader : CExtAddPlug { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtAddPressureSensor_Loader : CExtAddPressureSensor { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtAddSchematicSymbol_Loader : CExtAddSchematicSymbol { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtAddSoundSource_Loader : CExtAddSoundSource { }

		/// <summary>
		/// Each loader must stay public so that Revit can create it by reflection from outside this
		/// assembly.
		/// </summary>
		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtAddSprinklerDesignArea_Loader : CExtAddSprinklerDesignArea { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtAddValveToRadiator_Loader : CExtAddValveToRadiator { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtAddVentilationConnectionNode_Loader : CExtAddVentilationConnectionNode { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtAngleToHorizontal_Loader : CExtAngleToHorizontal { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtAutoPOV_Loader : CExtAutoPOV { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtBatchManager_Loader : CExtBatchManager { }

		/// <summary>
		/// A loader object still passes casts and type checks against its base class, since the
		/// loader is a subclass with no members of its own.
		/// </summary>
		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtBcfManager_Loader : CExtBcfManager { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtBendChanger_Loader : CExtBendChanger { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtBillOfMaterial_Loader : CExtBillOfMaterial { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtBillOfMaterialBatchExport_Loader : CExtBillOfMaterialBatchExport { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtCablePacketRoute_Loader : CExtCablePacketRoute { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtCableTrayDrawing_Loader : CExtCableTrayDrawing { }

		/// <summary>
		/// Options commands get loaders of their own in the same form as the drawing commands next
		/// to them, and each must keep both attributes.
		/// </summary>
		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtCableTrayDrawingOptions_Loader : CExtCableTrayDrawingOptions { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtCableTrayFilling_Loader : CExtCableTrayFilling { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtCableTrayRoutingTool_Loader : CExtCableTrayRoutingTool { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtCableTrays_Loader : CExtCableTrays { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtChangeProperty_Loader : CExtChangeProperty { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtChangeSegmentOffset_Loader : CExtChangeSegmentOffset { }

		/// <summary>
		/// Under Manual mode, the command's changes persist only if the inherited code commits its
		/// transaction; a rolled-back or uncommitted transaction leaves the model as it was.
		/// </summary>
		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtCheckForUpdates_Loader : CExtCheckForUpdates { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtClashReport_Loader : CExtClashReport { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtClashTool_Loader : CExtClashTool { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtClearanceAnalysisForGrids_Loader : CExtClearanceAnalysisForGrids { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtClearanceAnalysisForRegions_Loader : CExtClearanceAnalysisForRegions { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtClearanceAnalysisSettings_Loader : CExtClearanceAnalysisSettings { }

		/// <summary>
		/// The three sizing loaders here differ only in their base class, and their attribute pair
		/// is identical, so Revit treats their transactions and journaling alike.
		/// </summary>
		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtComponentSizing_Loader : CExtComponentSizing { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtComponentSizingPiping_Loader : CExtComponentSizingPiping { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtComponentSizingVen_Loader : CExtComponentSizingVen { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtConduitDrawing_Loader : CExtConduitDrawing { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtConduitDrawingOptions_Loader : CExtConduitDrawingOptions { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtConduitRoutingTool_Loader : CExtConduitRoutingTool { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtConduits_Loader : CExtConduits { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtConnectionNodeLink_Loader : CExtConnectionNodeLink { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtConnectionNodePipeLink_Loader : CExtConnectionNodePipeLink { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtCopyBranch_Loader : CExtCopyBranch { }

		/// <summary>
		/// GetType() on an object created from this loader returns the loader type, not the base
		/// type, which affects any base-class code that looks up names or resources by runtime
		/// type.
		/// </summary>
		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtCreateAndUpdateDeviceGroups_Loader : CExtCreateAndUpdateDeviceGroups { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtCreateCablePacketConnection_Loader : CExtCreateCablePacketConnection { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtCreateDuctSeries_Loader : CExtCreateDuctSeries { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtCreateGenericDistributionBox_Loader : CExtCreateGenericDistributionBox { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtCreateGenericDrainageManhole_Loader : CExtCreateGenericDrainageManhole { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtCreatePipeSeries_Loader : CExtCreatePipeSeries { }

		/// <summary>
		/// With no command data journaled, a recorded session captures that the command was started
		/// but none of the values it would otherwise write into the journal data map.
		/// </summary>
		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtCreateSchematicLink_Loader : CExtCreateSchematicLink { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtCreateSewerSeries_Loader : CExtCreateSewerSeries { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtCreateSwbPrintout_Loader : CExtCreateSwbPrintout { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtCreateSwbSchematic_Loader : CExtCreateSwbSchematic { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtCreateUserSymbol_Loader : CExtCreateUserSymbol { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtCrossing_Loader : CExtCrossing { }

		/// <summary>
		/// The empty body compiles only if the base class leaves no abstract member unimplemented,
		/// so despite its name this base can be run directly as a command.
		/// </summary>
		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtCurveDrawingBase_Loader : CExtCurveDrawingBase { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtDescriptionManager_Loader : CExtDescriptionManager { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtDescriptionTool_Loader : CExtDescriptionTool { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtDesignData_Loader : CExtDesignData { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtDialuxExport_Loader : CExtDialuxExport { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtDialuxImport_Loader : CExtDialuxImport { }

		/// <summary>
		/// Transaction and journaling settings apply per command class, so changing them here
		/// affects this command only and not the loaders of related tools.
		/// </summary>
		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtDiversityFactors_Loader : CExtDiversityFactors { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtDrawWire_Loader : CExtDrawWire { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtDrySprinklerCalculation_Loader : CExtDrySprinklerCalculation { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtDuctConnection_Loader : CExtDuctConnection { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtDuctDrawing_Loader : CExtDuctDrawing { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtDuctDrawingOptions_Loader : CExtDuctDrawingOptions { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtDuctLineDrawing_Loader : CExtDuctLineDrawing { }

		/// <summary>
		/// Names ending in New are taken as they stand; the loader simply exposes whichever class
		/// carries that name.
		/// </summary>
		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtDuctProductionModelUpdaterNew_Loader : CExtDuctProductionModelUpdaterNew { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtDuctRoutingTool_Loader : CExtDuctRoutingTool { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtDuctSeriesDataInjection_Loader : CExtDuctSeriesDataInjection { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtDuctToUnion_Loader : CExtDuctToUnion { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtDuctWorkBalancingNew_Loader : CExtDuctWorkBalancingNew { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtDuctWorkFlowAnalysisNew_Loader : CExtDuctWorkFlowAnalysisNew { }

		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtDuctWorkPressureDropCalculationNew_Loader : CExtDuctWorkPressureDropCalculationNew { }

		/// <summary>
		/// A loader added after the sizing and sound loaders must stay inside this region and carry
		/// the same attribute pair as the rest.
		/// </summary>
		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtDuctWorkSizingNew_Loader : CExtDuctWorkSizingNew { }
		/// <summary>
		/// As the last loader of the region, it shares the same rule as all the others:
		/// availability of the command is decided by the base class or by Revit, since this file
		/// supplies no check of its own.
		/// </summary>
		[Transaction(TransactionMode.Manual)]
		[Journaling(JournalingMode.NoCommandData)]
		public class CExtDuctWorkSoundCalcNew_Loader : CExtDuctWorkSoundCalcNew { }
		#endregion

		#endregion
	}
}
