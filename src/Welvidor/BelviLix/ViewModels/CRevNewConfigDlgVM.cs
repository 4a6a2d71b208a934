/*
 * Backs a dialog where a new parameter configuration gets a name, a selected parameter and a tree
 * of object categories such as ducts, pipes and cable trays. The constructor sets the message of
 * the inherited parameter selection dialog and stores a tree from createValidityTree under the
 * property key "validity". configName and validity read and write the base class property store by
 * string key rather than through fields of their own. CanExecuteOKCloseCOmmand lets the OK/close
 * command run only when the dialog is in use, a name has been entered and a parameter is selected.
 * Tree entries that carry ids hold a pair of numbers, an object type and a function, and the
 * ParameterConfigContext given at construction decides whether one extra top-level group is built.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Welvidor;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.BelviLix;
using Welvidor.BelviLix.GUI.Interfaces.Markers;

namespace Welvidor.BelviLix.ViewModels
{ 
  /// <summary>
  /// New configuration dialog view model.
  /// </summary>
    [System.Reflection.DefaultMember("Item")]
    public class CRevNewConfigDlgVM : CRevParameterSelectionDlgVM, IRevMergeParamConfigPropertiesDlgVM
    {
    /// <summary>
    /// constructor
    /// </summary>
        /// <param name="confContext">Parameter configure context</param>
    public CRevNewConfigDlgVM(ParameterConfigContext confContext)
        {
      // Replaces the message of the inherited parameter selection dialog object with a localized
      // text. CRevString.localStr receives a text id and a default string, the same call pattern
      // every tree label below uses.
      this.paramSelectDlg.Message = CRevString.localStr((int)CPrBase.ETexts.eTxt_ParameterReportConfiguratorRevitFormulaBr, "Parameters (text)");
      // The tree is built once, here, and stored under the key "validity", the key the validity
      // property reads. A later change of context is not seen unless the validity setter is given
      // a new tree. confContext only decides whether the Other group is added.
      SetPropertyValue<TreeVM>("validity", this.createValidityTree(confContext));
        }

    /// <summary>
    /// Name entered for the new configuration. The value lives in the base class property store
    /// under the key "configName". Being virtual, an override also changes what the OK check sees,
    /// because that check reads this property rather than the store.
    /// </summary>
    public virtual string configName
    {
      get
      {
        // Reads the stored value for the key. Before any set, the result is whatever the store
        // yields for an unset key; the OK check treats both null and empty as missing.
        string name = PropertyValue<string>("configName");

        return name;
      }
      set
      {
        // Writes through SetPropertyValue with the same key string as the getter; the two strings
        // must stay identical or reads and writes would go to different entries.
        SetPropertyValue<string>("configName", value);
      }
    }

    /// <summary>
    /// Tree of object categories shown in the dialog, stored under "validity". The constructor
    /// fills the slot through SetPropertyValue directly, not through this setter, so an override of
    /// the setter is not called during construction.
    /// </summary>
    public virtual TreeVM validity
    {
      get
      {
        // Returns the tree stored under "validity". After construction this is the tree from
        // createValidityTree unless the setter has replaced it.
        TreeVM tree = PropertyValue<TreeVM>("validity");

        return tree;
      }
      set
      {
        // Replaces the stored tree with the given value; this code makes no check on it, null
        // included.
        SetPropertyValue<TreeVM>("validity", value);
      }
    }

    /// <summary>
    /// The return attribute marshals the bool as a single byte when the method is called across an
    /// interop boundary; managed callers see an ordinary bool. The override decides whether the
    /// OK/close command may run, returning true only when all three conditions below hold.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    protected override bool CanExecuteOKCloseCOmmand()
    {
          // Result flag. Each branch sets it exactly once, and the checks run in a fixed order, so
          // the later ones are skipped once one fails.
          bool canExecuteOKCloseCOmmand;
          // InUse from the base class is checked first; when it is false, neither the name nor the
          // selection is read. Example: InUse true, configName "Heating" and a selected parameter
          // give true; InUse false with the same name and selection gives false.
          if (!InUse)
          {
              canExecuteOKCloseCOmmand = false;
          }
          else if (string.IsNullOrEmpty(this.configName))
          {
              // Keeps this instance reachable for the collector up to this call; it does not
              // affect the flag.
              GC.KeepAlive(this);
              // A null or empty name blocks the command. A name made only of spaces, such as "  ",
              // is not empty and passes this check.
              canExecuteOKCloseCOmmand = false;
          }
          else
          {
              // The selection is read once into a local from the selectedParam member, so the null
              // test and the result rest on the same value.
              CRevParameterItemVM selectedParameter = this.selectedParam;

              // The cast to object makes this a reference comparison, so any overloaded equality
              // operator on CRevParameterItemVM is not used.
              if ((object) selectedParameter == null)
              {
                  canExecuteOKCloseCOmmand = false;
              }
              else
                  canExecuteOKCloseCOmmand = true;
          }

          // True only for InUse, a non-empty name and a selected parameter together; false in
          // every other case.
          return canExecuteOKCloseCOmmand;
      }

    /// <summary>
    /// Builds the category tree. Top-level groups get a null parent and are collected in list.
    /// Every other node is given its parent and is also added to that parent's Nodes, so the order
    /// of the Add calls is the order in Nodes. Entries with ids get a Tuple of a long type id from
    /// EBmBase.ETypeName and an int function id from EFpBase.EFunctionName, both through
    /// F_GetNumeric. Headers without a tuple only hold children. The result has five top-level
    /// groups when confContext is ObjectIdFormat and six otherwise.
    /// </summary>
    protected TreeVM createValidityTree(ParameterConfigContext confContext)
        {
          // tvm is the tree every node is created against, list collects the top-level nodes,
          // treeItemVM holds the current top-level group and childNode holds the current
          // second-level node. The two text locals are read only in the Other group.
          TreeVM tvm = null;
          TreeItemVM treeItemVM;
          List<TreeItemVM> list = null;
          treeItemVM = null;
          TreeItemVM childNode = null;
          string objectKindText;
          string provisionText = null;
          objectKindText = null;
          // The tree object must exist before any node, because every TreeItemVM constructor below
          // takes tvm as its first argument.
          tvm = new TreeVM();
          // Top-level nodes are collected here and assigned to tvm.Items only after all groups are
          // complete.
          list = new List<TreeItemVM>();
          treeItemVM = null;
          childNode = null;
          // First top-level group, Ventilation. It goes into list right away, before its children;
          // list holds the reference, so nodes added to treeItemVM.Nodes afterwards still appear
          // under it.
          treeItemVM = new TreeItemVM(tvm, null, CRevString.localStr((int)CPrBase.ETexts.eTxt_Ventilation, "Ventilation"));
          list.Add(treeItemVM);
          // Ducts sits directly under Ventilation and carries ids itself: the type id of eDucts,
          // with 0 in the function slot, as in every entry here that has no function id.
          childNode = new TreeItemVM(tvm, treeItemVM, CRevString.localStr((int)CPrBase.ETexts.eTxt_CrossSectionDimension_Ducts, "Ducts"), new Tuple<long, int>(EBmBase.ETypeName.eDucts.F_GetNumeric(), 0));
          treeItemVM.Nodes.Add(childNode);
          // Flex ducts is a leaf under Ventilation like Ducts, with its own type id eFlexDucts and
          // function 0.
          childNode = new TreeItemVM(tvm, treeItemVM, CRevString.localStr((int)CPrBase.ETexts.eTxt_FlexDucts, "Flex ducts"), new Tuple<long, int>(EBmBase.ETypeName.eFlexDucts.F_GetNumeric(), 0));
          treeItemVM.Nodes.Add(childNode);
          // Air terminals is a header without ids. childNode now points at it, and the next five
          // entries go into its Nodes, not into Ventilation's.
          childNode = new TreeItemVM(tvm, treeItemVM, CRevString.localStr((int)CPrBase.ETexts.eTxt_AirTerminals_, "Air terminals"));
          treeItemVM.Nodes.Add(childNode);
          // Each air terminal entry pairs the same type id, eAirTerminals, with a different
          // function id, so entries under one header differ only in Item2 of the tuple.
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_SupplyAirTerminal, "Supply air terminals"), new Tuple<long, int>(EBmBase.ETypeName.eAirTerminals.F_GetNumeric(), EFpBase.EFunctionName.eSupplyAirTerminal.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_OutdoorSupplyAirTerminal, "Outdoor supply air terminals"), new Tuple<long, int>(EBmBase.ETypeName.eAirTerminals.F_GetNumeric(), EFpBase.EFunctionName.eOutdoorSupplyAirTerminal.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_ExtractAirTerminal, "Extract air terminals"), new Tuple<long, int>(EBmBase.ETypeName.eAirTerminals.F_GetNumeric(), EFpBase.EFunctionName.eExtractAirTerminal.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_OutdoorExhaustAirTerminals, "Outdoor exhaust air terminals"), new Tuple<long, int>(EBmBase.ETypeName.eAirTerminals.F_GetNumeric(), EFpBase.EFunctionName.eOutdoorExhaustAirTerminal.F_GetNumeric())));
          // Undefined closes the air terminal list with function 0. Every header below that is
          // split by function ends the same way, with an Undefined entry whose type id matches its
          // siblings; the insulation and lining headers hold a single entry and no Undefined.
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_Undefined, "Undefined"), new Tuple<long, int>(EBmBase.ETypeName.eAirTerminals.F_GetNumeric(), 0)));
          // childNode is reassigned to the next header. The previous header stays reachable
          // through Ventilation's Nodes, so reusing the local loses nothing.
          childNode = new TreeItemVM(tvm, treeItemVM, CRevString.localStr((int)CPrBase.ETexts.eTxt_DuctAccessories, "Duct accessories"));
          treeItemVM.Nodes.Add(childNode);
          // Every Duct accessories entry uses type id eDuctAirDampers, whatever its label. The
          // function id tells flow dampers, fire dampers, silencers, fans, access panels and other
          // components apart.
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_FlowDampers, "Flow dampers"), new Tuple<long, int>(EBmBase.ETypeName.eDuctAirDampers.F_GetNumeric(), EFpBase.EFunctionName.eFlowDamper.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_FireDampers, "Fire dampers"), new Tuple<long, int>(EBmBase.ETypeName.eDuctAirDampers.F_GetNumeric(), EFpBase.EFunctionName.eFireDamper.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_Silencers, "Silencers"), new Tuple<long, int>(EBmBase.ETypeName.eDuctAirDampers.F_GetNumeric(), EFpBase.EFunctionName.eSilencer.F_GetNumeric())));
          // Fans here is (eDuctAirDampers, eFan), while Fan under Ventilation's Mechanical
          // equipment is (eEquipments_, eFan). The same function id sits under two type ids, so
          // only the pair identifies an entry.
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_Fans, "Fans"), new Tuple<long, int>(EBmBase.ETypeName.eDuctAirDampers.F_GetNumeric(), EFpBase.EFunctionName.eFan.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_AccessPanel, "Access panels"), new Tuple<long, int>(EBmBase.ETypeName.eDuctAirDampers.F_GetNumeric(), EFpBase.EFunctionName.eAccessPanel.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_OtherDuctComponents, "Other duct components"), new Tuple<long, int>(EBmBase.ETypeName.eDuctAirDampers.F_GetNumeric(), EFpBase.EFunctionName.eOtherDuctComponent.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_Undefined, "Undefined"), new Tuple<long, int>(EBmBase.ETypeName.eDuctAirDampers.F_GetNumeric(), 0)));
          // Duct fittings has twelve entries, all with type id eDuctBranches. The bend, joint,
          // plug, reducer, tap and branch function ids recur below under the pipe, cable tray and
          // conduit fitting headers, each time with another type id.
          childNode = new TreeItemVM(tvm, treeItemVM, CRevString.localStr((int)CPrBase.ETexts.eTxt_DuctFittings, "Duct fittings"));
          treeItemVM.Nodes.Add(childNode);
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_Bend, "Bend"), new Tuple<long, int>(EBmBase.ETypeName.eDuctBranches.F_GetNumeric(), EFpBase.EFunctionName.eBend.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_Joint, "Joint"), new Tuple<long, int>(EBmBase.ETypeName.eDuctBranches.F_GetNumeric(), EFpBase.EFunctionName.eJoint.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_Plug, "Plug"), new Tuple<long, int>(EBmBase.ETypeName.eDuctBranches.F_GetNumeric(), EFpBase.EFunctionName.ePlug.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_Reducer, "Reducer"), new Tuple<long, int>(EBmBase.ETypeName.eDuctBranches.F_GetNumeric(), EFpBase.EFunctionName.eReducer.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_SPart, "S-part"), new Tuple<long, int>(EBmBase.ETypeName.eDuctBranches.F_GetNumeric(), EFpBase.EFunctionName.eSPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_Tap, "Tap"), new Tuple<long, int>(EBmBase.ETypeName.eDuctBranches.F_GetNumeric(), EFpBase.EFunctionName.eTap.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_TBranch, "T-branch"), new Tuple<long, int>(EBmBase.ETypeName.eDuctBranches.F_GetNumeric(), EFpBase.EFunctionName.eTBranch.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_XBranch, "X-branch"), new Tuple<long, int>(EBmBase.ETypeName.eDuctBranches.F_GetNumeric(), EFpBase.EFunctionName.eXBranch.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_YBranch, "Y-branch"), new Tuple<long, int>(EBmBase.ETypeName.eDuctBranches.F_GetNumeric(), EFpBase.EFunctionName.eYBranch.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_NBranch, "N-branch"), new Tuple<long, int>(EBmBase.ETypeName.eDuctBranches.F_GetNumeric(), EFpBase.EFunctionName.eNBranch.F_GetNumeric())));
          // Distribution box appears only under duct fittings; no other fittings header uses
          // eDistributionBox.
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_DistributionBox, "Distribution box"), new Tuple<long, int>(EBmBase.ETypeName.eDuctBranches.F_GetNumeric(), EFpBase.EFunctionName.eDistributionBox.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_Undefined, "Undefined"), new Tuple<long, int>(EBmBase.ETypeName.eDuctBranches.F_GetNumeric(), 0)));
          // Ventilation's Mechanical equipment uses type id eEquipments_, as do Piping's
          // Mechanical equipment header and the Fire seal and provision entries further down; the
          // function id is what separates them.
          childNode = new TreeItemVM(tvm, treeItemVM, CRevString.localStr((int)CPrBase.ETexts.eTxt_MechEquipment, "Mechanical equipment"));
          treeItemVM.Nodes.Add(childNode);
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_Fan, "Fan"), new Tuple<long, int>(EBmBase.ETypeName.eEquipments_.F_GetNumeric(), EFpBase.EFunctionName.eFan.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_CoolingBeam, "Cooling beam"), new Tuple<long, int>(EBmBase.ETypeName.eEquipments_.F_GetNumeric(), EFpBase.EFunctionName.eCoolingBeam.F_GetNumeric())));
          // Connection node here is (eEquipments_, eConnectionNode), the same pair as Connection
          // node under Piping's Mechanical equipment. The two entries carry equal tuples and
          // differ only by their place in the tree.
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_ConnectionNode, "Connection node"), new Tuple<long, int>(EBmBase.ETypeName.eEquipments_.F_GetNumeric(), EFpBase.EFunctionName.eConnectionNode.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_Undefined, "Undefined"), new Tuple<long, int>(EBmBase.ETypeName.eEquipments_.F_GetNumeric(), 0)));
          // Duct insulation and Duct lining each hold one entry with function 0 and no Undefined
          // sibling.
          childNode = new TreeItemVM(tvm, treeItemVM, CRevString.localStr((int)CPrBase.ETexts.eTxt_DuctThermalInsulation, "Duct insulation"));
          treeItemVM.Nodes.Add(childNode);
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_Insulation, "Insulation"), new Tuple<long, int>(EBmBase.ETypeName.eDuctInsulation_.F_GetNumeric(), 0)));
          childNode = new TreeItemVM(tvm, treeItemVM, CRevString.localStr((int)CPrBase.ETexts.eTxt_DuctLining, "Duct lining"));
          treeItemVM.Nodes.Add(childNode);
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_Lining, "Lining"), new Tuple<long, int>(EBmBase.ETypeName.eDuctLining_.F_GetNumeric(), 0)));
          // The fabrication ductwork entry carries ids and sits directly under Ventilation, like
          // Ducts and Flex ducts. It is the last child of that group.
          childNode = new TreeItemVM(tvm, treeItemVM, CRevString.localStr((int)CPrBase.ETexts.eTxt_Fabrication_Ductwork, "MEP fabrication ductwork"), new Tuple<long, int>(EBmBase.ETypeName.eDuctFabricationPart.F_GetNumeric(), 0));
          treeItemVM.Nodes.Add(childNode);
          // treeItemVM is reassigned to the second top-level group, Piping, which is added to list
          // straight after Ventilation. From here every childNode is attached under Piping.
          treeItemVM = new TreeItemVM(tvm, null, CRevString.localStr((int)CPrBase.ETexts.eTxt_Piping, "Piping"));
          list.Add(treeItemVM);
          // Pipes and Flex pipes, like Ducts, are leaves with ids directly under the group.
          childNode = new TreeItemVM(tvm, treeItemVM, CRevString.localStr((int)CPrBase.ETexts.eTxt_Pipes, "Pipes"), new Tuple<long, int>(EBmBase.ETypeName.ePipes.F_GetNumeric(), 0));
          treeItemVM.Nodes.Add(childNode);
          childNode = new TreeItemVM(tvm, treeItemVM, CRevString.localStr((int)CPrBase.ETexts.eTxt_FlexPipes, "Flex pipes"), new Tuple<long, int>(EBmBase.ETypeName.eFlexPipes.F_GetNumeric(), 0));
          treeItemVM.Nodes.Add(childNode);
          // Pipe accessories holds thirteen entries, all with type id ePipeValve_.
          childNode = new TreeItemVM(tvm, treeItemVM, CRevString.localStr((int)CPrBase.ETexts.eTxt_PipeAccessories, "Pipe accessories"));
          treeItemVM.Nodes.Add(childNode);
          // Function ids do not always echo the labels. Radiator valve is paired with
          // eApparatusConnectionPart and Zone valve with eRegulatorPart, so code reading the tuple
          // sees those ids, not the label.
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_RadiatorValve, "Radiator valve"), new Tuple<long, int>(EBmBase.ETypeName.ePipeValve_.F_GetNumeric(), EFpBase.EFunctionName.eApparatusConnectionPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_RadiatorConnectionSet, "Radiator connection set"), new Tuple<long, int>(EBmBase.ETypeName.ePipeValve_.F_GetNumeric(), EFpBase.EFunctionName.eRadiatorConnectionSet.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_ZoneValve, "Zone valve"), new Tuple<long, int>(EBmBase.ETypeName.ePipeValve_.F_GetNumeric(), EFpBase.EFunctionName.eRegulatorPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_StopValve, "Stop valve"), new Tuple<long, int>(EBmBase.ETypeName.ePipeValve_.F_GetNumeric(), EFpBase.EFunctionName.eStopValvePart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_OtherValve, "Other valve"), new Tuple<long, int>(EBmBase.ETypeName.ePipeValve_.F_GetNumeric(), EFpBase.EFunctionName.eOtherValvePart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_ThreePortValvePart, "3-port valve"), new Tuple<long, int>(EBmBase.ETypeName.ePipeValve_.F_GetNumeric(), EFpBase.EFunctionName.eThreePortValvePart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_VenturiValvePart, "Venturi Valve"), new Tuple<long, int>(EBmBase.ETypeName.ePipeValve_.F_GetNumeric(), EFpBase.EFunctionName.eVenturiValvePart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_OtherPipeComponent, "Other pipe component"), new Tuple<long, int>(EBmBase.ETypeName.ePipeValve_.F_GetNumeric(), EFpBase.EFunctionName.eOtherPipeComponentPart_.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_ManifoldPart, "Manifold"), new Tuple<long, int>(EBmBase.ETypeName.ePipeValve_.F_GetNumeric(), EFpBase.EFunctionName.eManifoldPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_SewerComponentPart, "Sewer component"), new Tuple<long, int>(EBmBase.ETypeName.ePipeValve_.F_GetNumeric(), EFpBase.EFunctionName.eSewerComponentPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_GasComponent, "Gas component"), new Tuple<long, int>(EBmBase.ETypeName.ePipeValve_.F_GetNumeric(), EFpBase.EFunctionName.eGasComponent.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_GasValvePart, "Gas valve"), new Tuple<long, int>(EBmBase.ETypeName.ePipeValve_.F_GetNumeric(), EFpBase.EFunctionName.eGasValvePart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_Undefined, "Undefined"), new Tuple<long, int>(EBmBase.ETypeName.ePipeValve_.F_GetNumeric(), 0)));
          // Pipe fittings reuses the fitting function ids with type id ePipesBranch_. It has no
          // S-part, Y-branch or Distribution box, and it adds Flange through eFlangesPart.
          childNode = new TreeItemVM(tvm, treeItemVM, CRevString.localStr((int)CPrBase.ETexts.eTxt_PipeFittings, "Pipe fittings"));
          treeItemVM.Nodes.Add(childNode);
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_Bend, "Bend"), new Tuple<long, int>(EBmBase.ETypeName.ePipesBranch_.F_GetNumeric(), EFpBase.EFunctionName.eBend.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_Joint, "Joint"), new Tuple<long, int>(EBmBase.ETypeName.ePipesBranch_.F_GetNumeric(), EFpBase.EFunctionName.eJoint.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_Plug, "Plug"), new Tuple<long, int>(EBmBase.ETypeName.ePipesBranch_.F_GetNumeric(), EFpBase.EFunctionName.ePlug.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_Reducer, "Reducer"), new Tuple<long, int>(EBmBase.ETypeName.ePipesBranch_.F_GetNumeric(), EFpBase.EFunctionName.eReducer.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_Tap, "Tap"), new Tuple<long, int>(EBmBase.ETypeName.ePipesBranch_.F_GetNumeric(), EFpBase.EFunctionName.eTap.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_TBranch, "T-branch"), new Tuple<long, int>(EBmBase.ETypeName.ePipesBranch_.F_GetNumeric(), EFpBase.EFunctionName.eTBranch.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_XBranch, "X-branch"), new Tuple<long, int>(EBmBase.ETypeName.ePipesBranch_.F_GetNumeric(), EFpBase.EFunctionName.eXBranch.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_NBranch, "N-branch"), new Tuple<long, int>(EBmBase.ETypeName.ePipesBranch_.F_GetNumeric(), EFpBase.EFunctionName.eNBranch.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_FlangesPart, "Flange"), new Tuple<long, int>(EBmBase.ETypeName.ePipesBranch_.F_GetNumeric(), EFpBase.EFunctionName.eFlangesPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_Undefined, "Undefined"), new Tuple<long, int>(EBmBase.ETypeName.ePipesBranch_.F_GetNumeric(), 0)));
          // Plumbing fixtures uses type id eFixtures_, a different ETypeName member from
          // eFixtures__, which the electrical fixtures use further down.
          childNode = new TreeItemVM(tvm, treeItemVM, CRevString.localStr((int)CPrBase.ETexts.eTxt_PlumbingFixtures, "Plumbing fixtures"));
          treeItemVM.Nodes.Add(childNode);
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_WaterTap, "Water tap"), new Tuple<long, int>(EBmBase.ETypeName.eFixtures_.F_GetNumeric(), EFpBase.EFunctionName.eWaterTapPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_SewerDevice, "Sewer device"), new Tuple<long, int>(EBmBase.ETypeName.eFixtures_.F_GetNumeric(), EFpBase.EFunctionName.eSewerDevicePart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_WaterMixingValve, "Water mixing valve"), new Tuple<long, int>(EBmBase.ETypeName.eFixtures_.F_GetNumeric(), EFpBase.EFunctionName.eWaterMixingValvePart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_ChambersAndRoofDrainsPart, "Chambers & Roof drains"), new Tuple<long, int>(EBmBase.ETypeName.eFixtures_.F_GetNumeric(), EFpBase.EFunctionName.eChambersAndRoofDrainsPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_Undefined, "Undefined"), new Tuple<long, int>(EBmBase.ETypeName.eFixtures_.F_GetNumeric(), 0)));
          // A second header labelled Mechanical equipment, built from the same text id as the one
          // under Ventilation, with twelve entries under type id eEquipments_.
          childNode = new TreeItemVM(tvm, treeItemVM, CRevString.localStr((int)CPrBase.ETexts.eTxt_MechEquipment, "Mechanical equipment"));
          treeItemVM.Nodes.Add(childNode);
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_RadiatorHeating, "Heating radiator"), new Tuple<long, int>(EBmBase.ETypeName.eEquipments_.F_GetNumeric(), EFpBase.EFunctionName.eRadiatorHeatingPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_OtherPipeDevice, "Other pipe device"), new Tuple<long, int>(EBmBase.ETypeName.eEquipments_.F_GetNumeric(), EFpBase.EFunctionName.eOtherPipeDevicePart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_PipeEquipments_FancoilUnit, "Fan coil unit"), new Tuple<long, int>(EBmBase.ETypeName.eEquipments_.F_GetNumeric(), EFpBase.EFunctionName.eFancoilUnit.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_RadiatorHotWater, "Hot water radiator"), new Tuple<long, int>(EBmBase.ETypeName.eEquipments_.F_GetNumeric(), EFpBase.EFunctionName.eRadiatorHotWaterPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_WaterHeaterPart, "Water heater"), new Tuple<long, int>(EBmBase.ETypeName.eEquipments_.F_GetNumeric(), EFpBase.EFunctionName.eWaterHeaterPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_PipePumps, "Pump"), new Tuple<long, int>(EBmBase.ETypeName.eEquipments_.F_GetNumeric(), EFpBase.EFunctionName.ePumpPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_Substation, "Substation"), new Tuple<long, int>(EBmBase.ETypeName.eEquipments_.F_GetNumeric(), EFpBase.EFunctionName.eSubstationPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_MixingUnitPart, "Mixing unit"), new Tuple<long, int>(EBmBase.ETypeName.eEquipments_.F_GetNumeric(), EFpBase.EFunctionName.eMixingUnitPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_GasDevices, "Gas device"), new Tuple<long, int>(EBmBase.ETypeName.eEquipments_.F_GetNumeric(), EFpBase.EFunctionName.eGasDevices.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_FloorHeatingPoint, "Floor heating point"), new Tuple<long, int>(EBmBase.ETypeName.eEquipments_.F_GetNumeric(), EFpBase.EFunctionName.eFloorHeatingPoint.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_ConnectionNode, "Connection node"), new Tuple<long, int>(EBmBase.ETypeName.eEquipments_.F_GetNumeric(), EFpBase.EFunctionName.eConnectionNode.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_Undefined, "Undefined"), new Tuple<long, int>(EBmBase.ETypeName.eEquipments_.F_GetNumeric(), 0)));
          // The Sprinklers header and its first entry share one label; only the entry carries ids,
          // (eSprinklers_, eSprinklersPart).
          childNode = new TreeItemVM(tvm, treeItemVM, CRevString.localStr((int)CPrBase.ETexts.eTxt_Sprinklers, "Sprinklers"));
          treeItemVM.Nodes.Add(childNode);
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_Sprinklers, "Sprinklers"), new Tuple<long, int>(EBmBase.ETypeName.eSprinklers_.F_GetNumeric(), EFpBase.EFunctionName.eSprinklersPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_Undefined, "Undefined"), new Tuple<long, int>(EBmBase.ETypeName.eSprinklers_.F_GetNumeric(), 0)));
          // Pipe insulation holds a single entry with function 0, the same shape and text id
          // eTxt_Insulation as Duct insulation.
          childNode = new TreeItemVM(tvm, treeItemVM, CRevString.localStr((int)CPrBase.ETexts.eTxt_PipeInsulations, "Pipe insulation"));
          treeItemVM.Nodes.Add(childNode);
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_Insulation, "Insulation"), new Tuple<long, int>(EBmBase.ETypeName.ePipeInsulations_.F_GetNumeric(), 0)));
          // The fabrication pipework leaf closes Piping, in the same place that the fabrication
          // ductwork entry holds in Ventilation.
          childNode = new TreeItemVM(tvm, treeItemVM, CRevString.localStr((int)CPrBase.ETexts.eTxt_Fabrication_Pipework, "MEP fabrication pipework"), new Tuple<long, int>(EBmBase.ETypeName.ePipeFabricationPart_.F_GetNumeric(), 0));
          treeItemVM.Nodes.Add(childNode);
          // Third top-level group, Electrical, with sixteen second-level nodes, the largest group
          // in the tree.
          treeItemVM = new TreeItemVM(tvm, null, CRevString.localStr((int)CPrBase.ETexts.eTxt_Electrical, "Electrical"));
          list.Add(treeItemVM);
          // Cable trays, Conduits, Electrical circuits, Wires and the fabrication containment
          // entry are leaves with ids and function 0 directly under Electrical. The other eleven
          // second-level nodes are headers.
          childNode = new TreeItemVM(tvm, treeItemVM, CRevString.localStr((int)CPrBase.ETexts.eTxt_CableTray, "Cable trays"), new Tuple<long, int>(EBmBase.ETypeName.eCableTrays.F_GetNumeric(), 0));
          treeItemVM.Nodes.Add(childNode);
          childNode = new TreeItemVM(tvm, treeItemVM, CRevString.localStr((int)CPrBase.ETexts.eTxt_CableTrayFittings, "Cable tray fittings"));
          treeItemVM.Nodes.Add(childNode);
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_Bend, "Bend"), new Tuple<long, int>(EBmBase.ETypeName.eCableTrayBranches.F_GetNumeric(), EFpBase.EFunctionName.eBend.F_GetNumeric())));
          // Vertical bend appears only under cable tray fittings.
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_VerticalBend, "Vertical bend"), new Tuple<long, int>(EBmBase.ETypeName.eCableTrayBranches.F_GetNumeric(), EFpBase.EFunctionName.eVerticalBend.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_Reducer, "Reducer"), new Tuple<long, int>(EBmBase.ETypeName.eCableTrayBranches.F_GetNumeric(), EFpBase.EFunctionName.eReducer.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_TBranch, "T-branch"), new Tuple<long, int>(EBmBase.ETypeName.eCableTrayBranches.F_GetNumeric(), EFpBase.EFunctionName.eTBranch.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_XBranch, "X-branch"), new Tuple<long, int>(EBmBase.ETypeName.eCableTrayBranches.F_GetNumeric(), EFpBase.EFunctionName.eXBranch.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_Joint, "Joint"), new Tuple<long, int>(EBmBase.ETypeName.eCableTrayBranches.F_GetNumeric(), EFpBase.EFunctionName.eJoint.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_Undefined, "Undefined"), new Tuple<long, int>(EBmBase.ETypeName.eCableTrayBranches.F_GetNumeric(), 0)));
          childNode = new TreeItemVM(tvm, treeItemVM, CRevString.localStr((int)CPrBase.ETexts.eTxt_Conduit, "Conduits"), new Tuple<long, int>(EBmBase.ETypeName.eConduitRuns.F_GetNumeric(), 0));
          treeItemVM.Nodes.Add(childNode);
          // Conduit fittings repeats the cable tray fittings list, apart from Vertical bend, under
          // type id eConduitRunsBranch_.
          childNode = new TreeItemVM(tvm, treeItemVM, CRevString.localStr((int)CPrBase.ETexts.eTxt_ConduitFittings, "Conduit fittings"));
          treeItemVM.Nodes.Add(childNode);
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_Bend, "Bend"), new Tuple<long, int>(EBmBase.ETypeName.eConduitRunsBranch_.F_GetNumeric(), EFpBase.EFunctionName.eBend.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_Reducer, "Reducer"), new Tuple<long, int>(EBmBase.ETypeName.eConduitRunsBranch_.F_GetNumeric(), EFpBase.EFunctionName.eReducer.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_TBranch, "T-branch"), new Tuple<long, int>(EBmBase.ETypeName.eConduitRunsBranch_.F_GetNumeric(), EFpBase.EFunctionName.eTBranch.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_XBranch, "X-branch"), new Tuple<long, int>(EBmBase.ETypeName.eConduitRunsBranch_.F_GetNumeric(), EFpBase.EFunctionName.eXBranch.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_Joint, "Joint"), new Tuple<long, int>(EBmBase.ETypeName.eConduitRunsBranch_.F_GetNumeric(), EFpBase.EFunctionName.eJoint.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_Undefined, "Undefined"), new Tuple<long, int>(EBmBase.ETypeName.eConduitRunsBranch_.F_GetNumeric(), 0)));
          childNode = new TreeItemVM(tvm, treeItemVM, CRevString.localStr((int)CPrBase.ETexts.eTxt_CircuitElemGroup, "Electrical circuits"), new Tuple<long, int>(EBmBase.ETypeName.eElectricalCircuit_.F_GetNumeric(), 0));
          treeItemVM.Nodes.Add(childNode);
          // Electrical equipment entries use type id eEquipments__, a separate ETypeName member
          // from eEquipments_, which the mechanical equipment headers use.
          childNode = new TreeItemVM(tvm, treeItemVM, CRevString.localStr((int)CPrBase.ETexts.eTxt_ElectEquipments, "Electrical equipment"));
          treeItemVM.Nodes.Add(childNode);
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_DistributionBoardPriV, "Switchboard / E"), new Tuple<long, int>(EBmBase.ETypeName.eEquipments__.F_GetNumeric(), EFpBase.EFunctionName.eSwitchboardPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_ElectSwitches, "Switches / E"), new Tuple<long, int>(EBmBase.ETypeName.eEquipments__.F_GetNumeric(), EFpBase.EFunctionName.eSwitchesPart.F_GetNumeric())));
          // Equipment / E and Others / E further down use the same text id, eTxt_ElectOthEquip,
          // and the same pair (eEquipments__, eOthersPart). They differ only in their default
          // strings and position.
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_ElectOthEquip, "Equipment / E"), new Tuple<long, int>(EBmBase.ETypeName.eEquipments__.F_GetNumeric(), EFpBase.EFunctionName.eOthersPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_DataMainUnit, "Main units / T, D"), new Tuple<long, int>(EBmBase.ETypeName.eEquipments__.F_GetNumeric(), EFpBase.EFunctionName.eDataMainUnitPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_ElectControllersBA, "Controllers BA"), new Tuple<long, int>(EBmBase.ETypeName.eEquipments__.F_GetNumeric(), EFpBase.EFunctionName.eControllersBAPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_ElectOthEquip, "Others / E"), new Tuple<long, int>(EBmBase.ETypeName.eEquipments__.F_GetNumeric(), EFpBase.EFunctionName.eOthersPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_ElectRouterBA, "Substations and routers (BA)"), new Tuple<long, int>(EBmBase.ETypeName.eEquipments__.F_GetNumeric(), EFpBase.EFunctionName.eSubstationAndRoutersBAPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_ElectOthPointsBA, "Other BA points"), new Tuple<long, int>(EBmBase.ETypeName.eEquipments__.F_GetNumeric(), EFpBase.EFunctionName.eOtherBAPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_Undefined, "Undefined"), new Tuple<long, int>(EBmBase.ETypeName.eEquipments__.F_GetNumeric(), 0)));
          // Electrical fixtures has eleven entries under type id eFixtures__. As under Electrical
          // equipment, Equipment / E and Others / E share a text id and a pair.
          childNode = new TreeItemVM(tvm, treeItemVM, CRevString.localStr((int)CPrBase.ETexts.eTxt_ElectFixtures, "Electrical fixtures"));
          treeItemVM.Nodes.Add(childNode);
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_ConnBoxPriV, "Connection boxes / E"), new Tuple<long, int>(EBmBase.ETypeName.eFixtures__.F_GetNumeric(), EFpBase.EFunctionName.eConnectionBoxesPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_MemBackbox, "Back boxes"), new Tuple<long, int>(EBmBase.ETypeName.eFixtures__.F_GetNumeric(), EFpBase.EFunctionName.eBackboxPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_ConnSockPriV, "Sockets / E"), new Tuple<long, int>(EBmBase.ETypeName.eFixtures__.F_GetNumeric(), EFpBase.EFunctionName.eSocketsPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_ElectSwitches, "Switches / E"), new Tuple<long, int>(EBmBase.ETypeName.eFixtures__.F_GetNumeric(), EFpBase.EFunctionName.eSwitchesPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_ConnHeatPriV, "Heaters / E"), new Tuple<long, int>(EBmBase.ETypeName.eFixtures__.F_GetNumeric(), EFpBase.EFunctionName.eHeatersPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_ElectOthEquip, "Equipment / E"), new Tuple<long, int>(EBmBase.ETypeName.eFixtures__.F_GetNumeric(), EFpBase.EFunctionName.eOthersPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_DataSubUnit, "Sub units / T, D"), new Tuple<long, int>(EBmBase.ETypeName.eFixtures__.F_GetNumeric(), EFpBase.EFunctionName.eDataSubUnitPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_ElectOthEquip, "Others / E"), new Tuple<long, int>(EBmBase.ETypeName.eFixtures__.F_GetNumeric(), EFpBase.EFunctionName.eOthersPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_ComboBox, "Combination box / E"), new Tuple<long, int>(EBmBase.ETypeName.eFixtures__.F_GetNumeric(), EFpBase.EFunctionName.eComboBoxPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_ElectConnectNodes, "Connection nodes / E"), new Tuple<long, int>(EBmBase.ETypeName.eFixtures__.F_GetNumeric(), EFpBase.EFunctionName.eConnectionNodesPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_Undefined, "Undefined"), new Tuple<long, int>(EBmBase.ETypeName.eFixtures__.F_GetNumeric(), 0)));
          // Lighting fixtures holds one function entry, Luminaires, plus the Undefined entry.
          childNode = new TreeItemVM(tvm, treeItemVM, CRevString.localStr((int)CPrBase.ETexts.eTxt_ElectLightingFixture, "Lighting fixtures"));
          treeItemVM.Nodes.Add(childNode);
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_ElectLight, "Luminaires"), new Tuple<long, int>(EBmBase.ETypeName.eLightingFixtures_.F_GetNumeric(), EFpBase.EFunctionName.eLightsPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_Undefined, "Undefined"), new Tuple<long, int>(EBmBase.ETypeName.eLightingFixtures_.F_GetNumeric(), 0)));
          // Lighting devices reuses function ids from the building automation and electrical
          // entries above, under type id eLightingDevices__.
          childNode = new TreeItemVM(tvm, treeItemVM, CRevString.localStr((int)CPrBase.ETexts.eTxt_ElectLightingDevice, "Lighting devices"));
          treeItemVM.Nodes.Add(childNode);
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_ElectControllersBA, "Controllers BA"), new Tuple<long, int>(EBmBase.ETypeName.eLightingDevices__.F_GetNumeric(), EFpBase.EFunctionName.eControllersBAPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_ElectProbsBA, "Probes and buttons BA"), new Tuple<long, int>(EBmBase.ETypeName.eLightingDevices__.F_GetNumeric(), EFpBase.EFunctionName.eProbesAndButtonsBAPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_ElectActsBA, "Actuators BA"), new Tuple<long, int>(EBmBase.ETypeName.eLightingDevices__.F_GetNumeric(), EFpBase.EFunctionName.eActuatorsBAPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_ElectOthPointsBA, "Other BA points"), new Tuple<long, int>(EBmBase.ETypeName.eLightingDevices__.F_GetNumeric(), EFpBase.EFunctionName.eOtherBAPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_ElectSwitches, "Switches / E"), new Tuple<long, int>(EBmBase.ETypeName.eLightingDevices__.F_GetNumeric(), EFpBase.EFunctionName.eSwitchesPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_ElectOthEquip, "Others / E"), new Tuple<long, int>(EBmBase.ETypeName.eLightingDevices__.F_GetNumeric(), EFpBase.EFunctionName.eOthersPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_Undefined, "Undefined"), new Tuple<long, int>(EBmBase.ETypeName.eLightingDevices__.F_GetNumeric(), 0)));
          // The communication, data, fire alarm, security and telephone device headers repeat
          // several function ids, among them eDataSubUnitPart, eDataDevicePart and eOthersPart,
          // each under its own type id. An equal function id alone therefore does not pick out one
          // header.
          childNode = new TreeItemVM(tvm, treeItemVM, CRevString.localStr((int)CPrBase.ETexts.eTxt_CommunicationDevices, "Communication devices"));
          treeItemVM.Nodes.Add(childNode);
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_DataSubUnit, "Sub units / T, D"), new Tuple<long, int>(EBmBase.ETypeName.eCommunicationDevices.F_GetNumeric(), EFpBase.EFunctionName.eDataSubUnitPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_DataDevice, "Devices / T, D"), new Tuple<long, int>(EBmBase.ETypeName.eCommunicationDevices.F_GetNumeric(), EFpBase.EFunctionName.eDataDevicePart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_DataAudio, "Audio video etc. T, D"), new Tuple<long, int>(EBmBase.ETypeName.eCommunicationDevices.F_GetNumeric(), EFpBase.EFunctionName.eDataAudioPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_DataSignal, "Signal T, D"), new Tuple<long, int>(EBmBase.ETypeName.eCommunicationDevices.F_GetNumeric(), EFpBase.EFunctionName.eDataSignalPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_ElectSockets, "Data sockets / T, D"), new Tuple<long, int>(EBmBase.ETypeName.eCommunicationDevices.F_GetNumeric(), EFpBase.EFunctionName.eSocketsPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_MngPointsOthers, "Other / T, D"), new Tuple<long, int>(EBmBase.ETypeName.eCommunicationDevices.F_GetNumeric(), EFpBase.EFunctionName.eOthersPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_ElectConnectNodes, "Connection nodes / T, D"), new Tuple<long, int>(EBmBase.ETypeName.eCommunicationDevices.F_GetNumeric(), EFpBase.EFunctionName.eConnectionNodesPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_Undefined, "Undefined"), new Tuple<long, int>(EBmBase.ETypeName.eCommunicationDevices.F_GetNumeric(), 0)));
          // Data devices has ten entries under type id eDataGroups, more than any other header
          // whose label ends in devices.
          childNode = new TreeItemVM(tvm, treeItemVM, CRevString.localStr((int)CPrBase.ETexts.eTxt_DataDevices, "Data devices"));
          treeItemVM.Nodes.Add(childNode);
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_ElectSockets, "Data sockets / T, D"), new Tuple<long, int>(EBmBase.ETypeName.eDataGroups.F_GetNumeric(), EFpBase.EFunctionName.eSocketsPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_DataDevice, "Devices / T, D"), new Tuple<long, int>(EBmBase.ETypeName.eDataGroups.F_GetNumeric(), EFpBase.EFunctionName.eDataDevicePart.F_GetNumeric())));
          // This default string is spelled differently from the one under Electrical equipment,
          // but both entries use text id eTxt_ElectRouterBA and function id
          // eSubstationAndRoutersBAPart.
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_ElectRouterBA, "Sub-stations and routers (BA)"), new Tuple<long, int>(EBmBase.ETypeName.eDataGroups.F_GetNumeric(), EFpBase.EFunctionName.eSubstationAndRoutersBAPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_ElectControllersBA, "Controllers BA"), new Tuple<long, int>(EBmBase.ETypeName.eDataGroups.F_GetNumeric(), EFpBase.EFunctionName.eControllersBAPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_ElectProbsBA, "Probes and buttons BA"), new Tuple<long, int>(EBmBase.ETypeName.eDataGroups.F_GetNumeric(), EFpBase.EFunctionName.eProbesAndButtonsBAPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_ElectActsBA, "Actuators BA"), new Tuple<long, int>(EBmBase.ETypeName.eDataGroups.F_GetNumeric(), EFpBase.EFunctionName.eActuatorsBAPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_DataSubUnit, "Sub unit / T, D"), new Tuple<long, int>(EBmBase.ETypeName.eDataGroups.F_GetNumeric(), EFpBase.EFunctionName.eDataSubUnitPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_ElectOthPointsBA, "Other BA points"), new Tuple<long, int>(EBmBase.ETypeName.eDataGroups.F_GetNumeric(), EFpBase.EFunctionName.eOtherBAPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_MngPointsOthers, "Other / T, D"), new Tuple<long, int>(EBmBase.ETypeName.eDataGroups.F_GetNumeric(), EFpBase.EFunctionName.eOthersPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_Undefined, "Undefined"), new Tuple<long, int>(EBmBase.ETypeName.eDataGroups.F_GetNumeric(), 0)));
          // The fire alarm and security headers each add one function id of their own,
          // eFireAfePart and eSecurityAfePart, before the shared data ids.
          childNode = new TreeItemVM(tvm, treeItemVM, CRevString.localStr((int)CPrBase.ETexts.eTxt_ElectFIAMDevices, "Fire alarm devices"));
          treeItemVM.Nodes.Add(childNode);
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_FireAfe, "Fire T, D"), new Tuple<long, int>(EBmBase.ETypeName.eFIAMDevices.F_GetNumeric(), EFpBase.EFunctionName.eFireAfePart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_DataSubUnit, "Sub units / T, D"), new Tuple<long, int>(EBmBase.ETypeName.eFIAMDevices.F_GetNumeric(), EFpBase.EFunctionName.eDataSubUnitPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_DataDevice, "Devices / T, D"), new Tuple<long, int>(EBmBase.ETypeName.eFIAMDevices.F_GetNumeric(), EFpBase.EFunctionName.eDataDevicePart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_MngPointsOthers, "Other / T, D"), new Tuple<long, int>(EBmBase.ETypeName.eFIAMDevices.F_GetNumeric(), EFpBase.EFunctionName.eOthersPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_Undefined, "Undefined"), new Tuple<long, int>(EBmBase.ETypeName.eFIAMDevices.F_GetNumeric(), 0)));
          childNode = new TreeItemVM(tvm, treeItemVM, CRevString.localStr((int)CPrBase.ETexts.eTxt_SecurityDevices, "Security devices"));
          treeItemVM.Nodes.Add(childNode);
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_SecurityAfe, "Security T, D"), new Tuple<long, int>(EBmBase.ETypeName.eSecurityDevices.F_GetNumeric(), EFpBase.EFunctionName.eSecurityAfePart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_DataSubUnit, "Sub units / T, D"), new Tuple<long, int>(EBmBase.ETypeName.eSecurityDevices.F_GetNumeric(), EFpBase.EFunctionName.eDataSubUnitPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_DataDevice, "Devices / T, D"), new Tuple<long, int>(EBmBase.ETypeName.eSecurityDevices.F_GetNumeric(), EFpBase.EFunctionName.eDataDevicePart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_MngPointsOthers, "Other / T, D"), new Tuple<long, int>(EBmBase.ETypeName.eSecurityDevices.F_GetNumeric(), EFpBase.EFunctionName.eOthersPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_Undefined, "Undefined"), new Tuple<long, int>(EBmBase.ETypeName.eSecurityDevices.F_GetNumeric(), 0)));
          // Telephone devices repeats the sub unit, socket, device and other ids under type id
          // eTelephoneDevices.
          childNode = new TreeItemVM(tvm, treeItemVM, CRevString.localStr((int)CPrBase.ETexts.eTxt_TelephoneDevices, "Telephone devices"));
          treeItemVM.Nodes.Add(childNode);
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_DataSubUnit, "Sub units / T, D"), new Tuple<long, int>(EBmBase.ETypeName.eTelephoneDevices.F_GetNumeric(), EFpBase.EFunctionName.eDataSubUnitPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_ElectSockets, "Data sockets / T, D"), new Tuple<long, int>(EBmBase.ETypeName.eTelephoneDevices.F_GetNumeric(), EFpBase.EFunctionName.eSocketsPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_DataDevice, "Devices / T, D"), new Tuple<long, int>(EBmBase.ETypeName.eTelephoneDevices.F_GetNumeric(), EFpBase.EFunctionName.eDataDevicePart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_MngPointsOthers, "Other / T, D"), new Tuple<long, int>(EBmBase.ETypeName.eTelephoneDevices.F_GetNumeric(), EFpBase.EFunctionName.eOthersPart.F_GetNumeric())));
          childNode.Nodes.Add(new TreeItemVM(tvm, childNode, CRevString.localStr((int)CPrBase.ETexts.eTxt_Undefined, "Undefined"), new Tuple<long, int>(EBmBase.ETypeName.eTelephoneDevices.F_GetNumeric(), 0)));
          // Wires and fabrication containment close the Electrical group as leaves with ids.
          childNode = new TreeItemVM(tvm, treeItemVM, CRevString.localStr((int)CPrBase.ETexts.eTxt_ConductorTypeGroup, "Wires"), new Tuple<long, int>(EBmBase.ETypeName.eWireGroupName.F_GetNumeric(), 0));
          treeItemVM.Nodes.Add(childNode);
          childNode = new TreeItemVM(tvm, treeItemVM, CRevString.localStr((int)CPrBase.ETexts.eTxt_Fabrication_Containment, "MEP fabrication containment"), new Tuple<long, int>(EBmBase.ETypeName.eCableFabricationPart.F_GetNumeric(), 0));
          treeItemVM.Nodes.Add(childNode);
          // Fourth top-level group, Schematics, holding a single entry with ids.
          treeItemVM = new TreeItemVM(tvm, null, CRevString.localStr((int)CPrBase.ETexts.eTxt_Schematics, "Schematics"));
          list.Add(treeItemVM);
          childNode = new TreeItemVM(tvm, treeItemVM, CRevString.localStr((int)CPrBase.ETexts.eTxt_SchParam_DetailItems, "Detail Items"), new Tuple<long, int>(EBmBase.ETypeName.eSchematics_.F_GetNumeric(), 0));
          treeItemVM.Nodes.Add(childNode);
          // Fifth group, Accessories, holds only Fire seal, paired as (eEquipments_, eFireout). It
          // is added in every context.
          treeItemVM = new TreeItemVM(tvm, null, CRevString.localStr((int)CPrBase.ETexts.eTxt_HvacAccessories, "Accessories"));
          list.Add(treeItemVM);
          childNode = new TreeItemVM(tvm, treeItemVM, CRevString.localStr((int)CPrBase.ETexts.eTxt_Fireout, "Fire seal"), new Tuple<long, int>(EBmBase.ETypeName.eEquipments_.F_GetNumeric(), EFpBase.EFunctionName.eFireout.F_GetNumeric()));
          treeItemVM.Nodes.Add(childNode);
          // The Other group is built only when confContext is not ObjectIdFormat. Example:
          // ObjectIdFormat leaves five nodes in list, from Ventilation to Accessories; any other
          // context gives six, with Other last.
          if (confContext != ParameterConfigContext.ObjectIdFormat)
          {
              // Other goes into list before its three children, as the other groups do.
              treeItemVM = new TreeItemVM(tvm, null, CRevString.localStr((int)CPrBase.ETexts.eTxt_Others, "Other"));
              list.Add(treeItemVM);
              // provisionText is read once and used for both provision labels.
              provisionText = CRevString.localStr((int)CPrBase.ETexts.eTxt_Provision, "Provision for builders work opening");
              objectKindText = CRevString.localStr((int)CPrBase.ETexts.eTxt_GenericModel, "Generic model");
              // The label is "<provision text> (<object kind>)", for example "Provision for
              // builders work opening (Generic model)" with the fallback strings. provisionText is kept
              // and reused for the next entry, and only objectKindText changes.
              childNode = new TreeItemVM(tvm, treeItemVM, string.Format("{0} ({1})", provisionText, objectKindText), new Tuple<long, int>(EBmBase.ETypeName.EGenericModels_.F_GetNumeric(), EFpBase.EFunctionName.eProvisionOpening.F_GetNumeric()));
              treeItemVM.Nodes.Add(childNode);
              // objectKindText now takes the same text id as the Mechanical equipment headers,
              // eTxt_MechEquipment.
              objectKindText = CRevString.localStr((int)CPrBase.ETexts.eTxt_MechEquipment, "Mechanical equipment");
              // The second provision entry keeps function id eProvisionOpening but switches the
              // type id from EGenericModels_ to eEquipments_, so the two entries differ only in
              // Item1.
              childNode = new TreeItemVM(tvm, treeItemVM, string.Format("{0} ({1})", provisionText, objectKindText), new Tuple<long, int>(EBmBase.ETypeName.eEquipments_.F_GetNumeric(), EFpBase.EFunctionName.eProvisionOpening.F_GetNumeric()));
              treeItemVM.Nodes.Add(childNode);
              // The hangers entry carries ids with function 0 and is the last node added to Other.
              childNode = new TreeItemVM(tvm, treeItemVM, CRevString.localStr((int)CPrBase.ETexts.eTxt_Fabrication_Hangers, "MEP fabrication hangers"), new Tuple<long, int>(EBmBase.ETypeName.eHangerFabricationPart.F_GetNumeric(), 0));
              treeItemVM.Nodes.Add(childNode);
          }

      // Items is assigned only after every group and child exists, so the tree receives the
      // complete top-level list in one step.
      tvm.Items = list;
      // Keeps this instance reachable for the collector up to this call; it has no effect on the
      // tree.
      GC.KeepAlive(this);

          // A new tree is built on every call. The constructor stores the one it gets under
          // "validity".
          TreeVM returnVar = tvm;

          return returnVar;
        }
    }
    }
