/*
 * View model for a dialog that edits properties of one or more selected circuits at once. Option
 * lists and current choices are kept through the base class's PropertyValue/SetPropertyValue
 * store. checkSelectedValues fills the current choices from the first selected circuit, then sets
 * each one to null wherever the selected circuits disagree, so null reads as "mixed values".
 * Changing the wire type or the installation code rebuilds the tray and touching-circuit lists,
 * but only while the dialog is in use and a project circuit is among the selection. The symbol and
 * OK commands call into the handlers further down.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using Welvidor.BelviLix.GUI.Interfaces.Markers;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Image = System.Drawing.Image;

namespace Welvidor.BelviLix.ViewModels
{
  public partial class CRevSetCircuitPropertiesVM : ModalDlgVM, IRevSetCircuitPropertiesDlgVM
  {
    #region Properties

    #region Buttons
    /// <summary>
    /// The commands start as null, so a button bound to one of them does nothing until a command is
    /// assigned.
    /// </summary>
    public RelayCommand selectSymbolButtonCommand { get; set; } = null;
    public RelayCommand resetSymbolButtonCommand { get; set; } = null;
    public RelayCommand okButtonClickedCmd { get; set; } = null;
    #endregion

    #region List collections
    /// <summary>
    /// Chooses how selectSymbolButtonCmdExecute opens the symbol picker: through
    /// ExecuteShowExternalUI when true, through showSelectSymbol when false.
    /// </summary>
    public virtual bool isModal
    {
      get { return PropertyValue<bool>(); }
      set { SetPropertyValue(value); }
    }

    public virtual ListCollectionView wireTypes
    {
      get { return PropertyValue<ListCollectionView>(); }
      set { SetPropertyValue(value); }
    }

    public virtual ListCollectionView systems
    {
      get { return PropertyValue<ListCollectionView>(); }
      set { SetPropertyValue(value); }
    }

    /// <summary>
    /// refreshInstallationCode casts every item in this view to SimpleItemVM, so it must hold only
    /// SimpleItemVM items.
    /// </summary>
    public virtual ListCollectionView installationCodes
    {
      get { return PropertyValue<ListCollectionView>(); }
      set { SetPropertyValue(value); }
    }

    /// <summary>
    /// Rebuilt through updateNumberOfTraysList whenever the wire type or installation code setter
    /// fires under the conditions checked there.
    /// </summary>
    public virtual ListCollectionView numberOfTraysList
    {
      get { return PropertyValue<ListCollectionView>(); }
      set { SetPropertyValue(value); }
    }

    public virtual ListCollectionView numberOfTouchingCircuitsList
    {
      get { return PropertyValue<ListCollectionView>(); }
      set { SetPropertyValue(value); }
    }

    public virtual ListCollectionView circuitTypes
    {
      get { return PropertyValue<ListCollectionView>(); }
      set { SetPropertyValue(value); }
    }

    public virtual ListCollectionView descriptions1
    {
      get { return PropertyValue<ListCollectionView>(); }
      set { SetPropertyValue(value); }
    }

    public virtual ListCollectionView descriptions2
    {
      get { return PropertyValue<ListCollectionView>(); }
      set { SetPropertyValue(value); }
    }

    public virtual ListCollectionView descriptions3
    {
      get { return PropertyValue<ListCollectionView>(); }
      set { SetPropertyValue(value); }
    }

    public virtual ListCollectionView overloads
    {
      get { return PropertyValue<ListCollectionView>(); }
      set { SetPropertyValue(value); }
    }

    public virtual ListCollectionView faultCurrents
    {
      get { return PropertyValue<ListCollectionView>(); }
      set { SetPropertyValue(value); }
    }

    public virtual ListCollectionView manufacturers
    {
      get { return PropertyValue<ListCollectionView>(); }
      set { SetPropertyValue(value); }
    }

    public virtual ListCollectionView tripUnits
    {
      get { return PropertyValue<ListCollectionView>(); }
      set { SetPropertyValue(value); }
    }

    public virtual ListCollectionView deviceDescs
    {
      get { return PropertyValue<ListCollectionView>(); }
      set { SetPropertyValue(value); }
    }

    public virtual ListCollectionView ratings
    {
      get { return PropertyValue<ListCollectionView>(); }
      set { SetPropertyValue(value); }
    }

    public virtual ListCollectionView loadNames
    {
      get { return PropertyValue<ListCollectionView>(); }
      set { SetPropertyValue(value); }
    }

    public virtual ListCollectionView comments
    {
      get { return PropertyValue<ListCollectionView>(); }
      set { SetPropertyValue(value); }
    }

    public virtual ListCollectionView notes
    {
      get { return PropertyValue<ListCollectionView>(); }
      set { SetPropertyValue(value); }
    }

    public virtual ListCollectionView ov1Values
    {
      get { return PropertyValue<ListCollectionView>(); }
      set { SetPropertyValue(value); }
    }

    public virtual ListCollectionView ov2Values
    {
      get { return PropertyValue<ListCollectionView>(); }
      set { SetPropertyValue(value); }
    }

    public virtual ListCollectionView ov3Values
    {
      get { return PropertyValue<ListCollectionView>(); }
      set { SetPropertyValue(value); }
    }

    public virtual ListCollectionView ov4Values
    {
      get { return PropertyValue<ListCollectionView>(); }
      set { SetPropertyValue(value); }
    }
    #endregion

    #region Simple string properties
    /// <summary>
    /// A plain auto-property: unlike the others it bypasses the base property store.
    /// </summary>
    public CRevCircuitNumber selectedCircuitNumber { get; set; } = null;

    /// <summary>
    /// The value is stored before the lists are rebuilt, so the rebuild sees the new wire type.
    /// checkSelectedValues assigns this before it sets selectionContainsProjectCircuit, so on a
    /// first pass the rebuild only runs if that flag was already true.
    /// </summary>
    public string selectedWireType
    {
      get { return PropertyValue<string>(); }
      set
      {
        SetPropertyValue(value);

        if (InUse && selectionContainsProjectCircuit)
        {
          updateNumberOfTraysList();
          updateNumberOfTouchingCircuitsList();
        }
      }
    }

    /// <summary>
    /// checkSelectedValues writes Text1 and Text2 on the existing object instead of assigning a new
    /// one, so this setter and its list rebuild do not run there. Only refreshInstallationCode
    /// replaces the object.
    /// </summary>
    public SimpleItemVM selectedInstallationCode
    {
      get { return PropertyValue<SimpleItemVM>(); }
      set
      {
        SetPropertyValue(value);

        if (InUse && selectionContainsProjectCircuit)
        {
          updateNumberOfTraysList();
          updateNumberOfTouchingCircuitsList();
        }
      }
    }

    /// <summary>
    /// Holds the system code and name joined by one space, or null when the selected circuits
    /// differ.
    /// </summary>
    public virtual string selectedSystem
    {
      get { return PropertyValue<string>(); }
      set { SetPropertyValue(value); }
    }

    /// <summary>
    /// Holds the first circuit's count as text. checkSelectedValuesOfInstallationMtdRtdParams sets
    /// it to null when comparable circuits disagree.
    /// </summary>
    public virtual string selectedNumberOfTrays
    {
      get { return PropertyValue<string>(); }
      set { SetPropertyValue(value); }
    }

    public virtual string selectedNumberOfTouchingCircuits
    {
      get { return PropertyValue<string>(); }
      set { SetPropertyValue(value); }
    }

    public string selectedCircuitType
    {
      get { return PropertyValue<string>(); }
      set { SetPropertyValue(value); }
    }

    /// <summary>
    /// Like each selectedX/addedX pair below, this holds a chosen SimpleItemVM beside a separate
    /// string. The methods here neither read nor set any of these pairs.
    /// </summary>
    public virtual SimpleItemVM selectedDescription1
    {
      get { return PropertyValue<SimpleItemVM>(); }
      set { SetPropertyValue(value); }
    }

    public virtual string addedDescription1
    {
      get { return PropertyValue<string>(); }
      set { SetPropertyValue(value); }
    }

    public virtual SimpleItemVM selectedDescription2
    {
      get { return PropertyValue<SimpleItemVM>(); }
      set { SetPropertyValue(value); }
    }

    public virtual string addedDescription2
    {
      get { return PropertyValue<string>(); }
      set { SetPropertyValue(value); }
    }

    public virtual SimpleItemVM selectedDescription3
    {
      get { return PropertyValue<SimpleItemVM>(); }
      set { SetPropertyValue(value); }
    }

    public virtual string addedDescription3
    {
      get { return PropertyValue<string>(); }
      set { SetPropertyValue(value); }
    }

    public virtual SimpleItemVM selectedOverload
    {
      get { return PropertyValue<SimpleItemVM>(); }
      set { SetPropertyValue(value); }
    }

    public virtual string addedOverload
    {
      get { return PropertyValue<string>(); }
      set { SetPropertyValue(value); }
    }

    public virtual SimpleItemVM selectedFaultCurrent
    {
      get { return PropertyValue<SimpleItemVM>(); }
      set { SetPropertyValue(value); }
    }

    public virtual string addedFaultCurrent
    {
      get { return PropertyValue<string>(); }
      set { SetPropertyValue(value); }
    }

    public virtual SimpleItemVM selectedManufacturer
    {
      get { return PropertyValue<SimpleItemVM>(); }
      set { SetPropertyValue(value); }
    }

    public virtual string addedManufacturer
    {
      get { return PropertyValue<string>(); }
      set { SetPropertyValue(value); }
    }

    public virtual SimpleItemVM selectedTripUnit
    {
      get { return PropertyValue<SimpleItemVM>(); }
      set { SetPropertyValue(value); }
    }

    public virtual string addedTripUnit
    {
      get { return PropertyValue<string>(); }
      set { SetPropertyValue(value); }
    }

    public virtual SimpleItemVM selectedDeviceDesc
    {
      get { return PropertyValue<SimpleItemVM>(); }
      set { SetPropertyValue(value); }
    }

    public virtual string addedDeviceDesc
    {
      get { return PropertyValue<string>(); }
      set { SetPropertyValue(value); }
    }

    public virtual SimpleItemVM selectedRating
    {
      get { return PropertyValue<SimpleItemVM>(); }
      set { SetPropertyValue(value); }
    }

    /// <summary>
    /// An empty string means reset by the user (resetSymbolButtonCmdExecute). Null means the
    /// selected circuits carry different symbols (checkSelectedValues).
    /// </summary>
    public string selectedSymbolId
    {
      get { return PropertyValue<string>(); }
      set { SetPropertyValue(value); }
    }

    public virtual Image selectedSymbolImage
    {
      get { return PropertyValue<Image>(); }
      set { SetPropertyValue(value); }
    }

    /// <summary>
    /// Set true only together with a null selectedSymbolId for mixed symbols. It is cleared at the
    /// start of checkSelectedValues and on reset.
    /// </summary>
    public virtual bool keepExistingSymbol
    {
      get { return PropertyValue<bool>(); }
      set { SetPropertyValue(value); }
    }

    public virtual SimpleItemVM selectedLoadName
    {
      get { return PropertyValue<SimpleItemVM>(); }
      set { SetPropertyValue(value); }
    }

    public virtual string addedLoadName
    {
      get { return PropertyValue<string>(); }
      set { SetPropertyValue(value); }
    }

    public virtual SimpleItemVM selectedComments
    {
      get { return PropertyValue<SimpleItemVM>(); }
      set { SetPropertyValue(value); }
    }

    public virtual string addedComments
    {
      get { return PropertyValue<string>(); }
      set { SetPropertyValue(value); }
    }

    public virtual SimpleItemVM selectedNotes
    {
      get { return PropertyValue<SimpleItemVM>(); }
      set { SetPropertyValue(value); }
    }

    public virtual string addedNotes
    {
      get { return PropertyValue<string>(); }
      set { SetPropertyValue(value); }
    }

    public virtual SimpleItemVM selectedOV1
    {
      get { return PropertyValue<SimpleItemVM>(); }
      set { SetPropertyValue(value); }
    }

    public virtual string addedOV1
    {
      get { return PropertyValue<string>(); }
      set { SetPropertyValue(value); }
    }

    public virtual SimpleItemVM selectedOV2
    {
      get { return PropertyValue<SimpleItemVM>(); }
      set { SetPropertyValue(value); }
    }

    public virtual string addedOV2
    {
      get { return PropertyValue<string>(); }
      set { SetPropertyValue(value); }
    }

    public virtual SimpleItemVM selectedOV3
    {
      get { return PropertyValue<SimpleItemVM>(); }
      set { SetPropertyValue(value); }
    }

    public virtual string addedOV3
    {
      get { return PropertyValue<string>(); }
      set { SetPropertyValue(value); }
    }

    public virtual SimpleItemVM selectedOV4
    {
      get { return PropertyValue<SimpleItemVM>(); }
      set { SetPropertyValue(value); }
    }

    public virtual string addedOV4
    {
      get { return PropertyValue<string>(); }
      set { SetPropertyValue(value); }
    }
    #endregion

    #region Visility
    public virtual bool showErrorPermissionToEdit
    {
      get { return PropertyValue<bool>(); }
      set { SetPropertyValue(value); }
    }

    public virtual bool showSetProperties
    {
      get { return PropertyValue<bool>(); }
      set { SetPropertyValue(value); }
    }

    public virtual bool showSelectSymbol
    {
      get { return PropertyValue<bool>(); }
      set { SetPropertyValue(value); }
    }
    #endregion

    public virtual int selectSymbolResult
    {
      get { return PropertyValue<int>(); }
      set { SetPropertyValue(value); }
    }

    /// <summary>
    /// Only ever set to true by checkSelectedValues. Nothing here sets it back to false.
    /// </summary>
    public virtual bool selectionContainsProjectCircuit
    {
      get { return PropertyValue<bool>(); }
      set { SetPropertyValue(value); }
    }
    /// <summary>
    /// Cleared each time checkSelectedValues assigns the circuit type itself, so a programmatic
    /// assignment is not taken as a user change.
    /// </summary>
    protected bool circuitTypeChangedByUser { get; set; } = false;

    #endregion

    /// <summary>
    /// In modal mode the flag goes to true and straight back to false, so it reads false again
    /// after each click. Whatever reacts to it must do so while it is true. In non-modal mode
    /// showSelectSymbol is raised, and nothing here lowers it.
    /// </summary>
    protected void selectSymbolButtonCmdExecute(object dmy)
    {
      if (isModal)
      {
        ExecuteShowExternalUI = true;
        ExecuteShowExternalUI = false;
      }
      else
      {
        showSelectSymbol = true;
      }
    }

    /// <summary>
    /// Uses an empty string rather than null, so a reset stays distinct from the mixed-symbol
    /// state.
    /// </summary>
    protected void resetSymbolButtonCmdExecute(object dmy)
    {
      selectedSymbolId = "";
      keepExistingSymbol = false;
    }

    /// <summary>
    /// The OK button only delegates to savePropertiesOnClose.
    /// </summary>
    protected void okButtonCmdExecute(object obj)
    {
      savePropertiesOnClose();
    }

    #region Check selected circuit values

    /// <summary>
    /// Appends to the caller's list. It does not clear it first. min and max may be replaced by
    /// readMinMaxOfInstallationMtdRtdParams. If max comes back as -1, selectedValue is set to null
    /// and only the keep item is added, and the result is false. Otherwise it adds every number
    /// from min to max inclusive and sorts them. The keep item is added after the sort, so it stays
    /// last. For example, with min 1, max 3 and selectedValue "2", the items are "1", "2", "3" and
    /// "Keep existing value", and the method returns true. A null or empty selectedValue always
    /// gives false.
    /// </summary>
    protected bool getSelectionRangeOfInstallationMtdRtdParams(string targetParam, int min, int max, ref string selectedValue, List<SimpleItemVM> items)
    {
      SimpleItemVM tempItem = null, keepValueItem = null;
      bool valueFound = false;

      readMinMaxOfInstallationMtdRtdParams(targetParam, ref min, ref max);

      if (max == -1)
      {
        selectedValue = null;
      }
      else
      {
        for (int number = min; number < max + 1; ++number)
        {
          tempItem = new SimpleItemVM(number.ToString());
          items.Add(tempItem);

          if (!String.IsNullOrEmpty(selectedValue))
          {
            if (selectedValue == number.ToString())
              valueFound = true;
          }
        }

        items.Sort();
      }

      keepValueItem = new SimpleItemVM(CRevString.localStr(60016, "Keep existing value"));
      keepValueItem.Role = (int)SimpleItemVM.eRoles.KEEP_VALUE;
      items.Add(keepValueItem);

      return valueFound;
    }

    /// <summary>
    /// Replaces the current installation code object with the first list item whose Text1 equals
    /// it, using culture-sensitive CompareTo. Assigning through the setter can then rebuild the
    /// tray and touching lists. With no current selection, the search value is an empty string.
    /// With a null Text1, as left by checkSelectedValues for mixed codes, nothing matches and the
    /// selection stays as it is.
    /// </summary>
    protected void refreshInstallationCode()
    {
      string tempValue = null;
      SimpleItemVM tempItem = null;

      tempValue = string.Empty;
      if (selectedInstallationCode != null)
        tempValue = selectedInstallationCode.Text1;

      foreach (var item in installationCodes)
      {
        tempItem = (SimpleItemVM)item;
        if (tempValue != null && tempItem.Text1.CompareTo(tempValue) == 0)
        {
          selectedInstallationCode = tempItem;
          break;
        }
      }
    }

    /// <summary>
    /// Needs m_dialogData with at least one selected circuit and a non-null
    /// selectedInstallationCode. Every field is first set from circuit 0. Then every circuit,
    /// including circuit 0, is compared, and any mismatch sets the field to null. For example, wire
    /// types "A" then "B" leave selectedWireType null. A circuit whose own value is null never
    /// clears a field. UI values pass through convertUIValueToInternal first, so a selection
    /// showing "Keep existing value" compares against null, and string CompareTo(null) is nonzero.
    /// ELV circuits are compared on ELVWireType and other circuits on wireType, both against the
    /// same selectedWireType. Symbol ids are compared ordinally and without conversion. Trays and
    /// touching circuits are only seeded here; checkSelectedValuesOfInstallationMtdRtdParams does
    /// the mismatch check for them at the end.
    /// </summary>
    protected void checkSelectedValues()
    {
      CRevCircuit tempCircuit = null;

      keepExistingSymbol = false;

      tempCircuit = m_dialogData.selectedCircuits[0];

      //wire type
      if (tempCircuit.isELVCircuit())
        selectedWireType = tempCircuit.ELVWireType;
      else
        selectedWireType = tempCircuit.wireType;

      //installation system
      if (tempCircuit.SystemCode != null && tempCircuit.SystemName != null)
        selectedSystem = tempCircuit.SystemCode + " " + tempCircuit.SystemName;

      //installation code
      selectedInstallationCode.Text1 = tempCircuit.installationCode;
      selectedInstallationCode.Text2 = tempCircuit.installationCodeDescription != null ? tempCircuit.installationCodeDescription : "";

      //number of trays
      selectedNumberOfTrays = Convert.ToString(tempCircuit.numberOfTrays);

      //number of touching circuits
      selectedNumberOfTouchingCircuits = Convert.ToString(tempCircuit.numberOfTouchingCircuits);

      //circuit type
      circuitTypeChangedByUser = false;
      selectedCircuitType = tempCircuit.circuitType;

      selectedSymbolId = tempCircuit.symbolId;

      foreach (CRevCircuit circuit in m_dialogData.selectedCircuits)
      {
        //wire type
        if (circuit.isELVCircuit())
        {
          if (selectedWireType != null && circuit.ELVWireType != null && circuit.ELVWireType.CompareTo(convertUIValueToInternal(selectedWireType)) != 0)
            selectedWireType = null;
        }
        else
        {
          if (selectedWireType != null && circuit.wireType != null && circuit.wireType.CompareTo(convertUIValueToInternal(selectedWireType)) != 0)
            selectedWireType = null;
        }

        //installation system
        if (circuit.SystemCode != null && circuit.SystemName != null)
        {
          if (selectedSystem != null && selectedSystem.CompareTo(circuit.SystemCode + " " + circuit.SystemName) != 0)
            selectedSystem = null;
        }

        //installation code
        if (selectedInstallationCode.Text1 != null && circuit.installationCode != null && circuit.installationCode.CompareTo(convertUIValueToInternal(selectedInstallationCode.Text1)) != 0)
        {
          selectedInstallationCode.Text1 = null;
          selectedInstallationCode.Text2 = null;
        }

        //circuit type				
        if (selectedCircuitType != null && circuit.circuitType != null && circuit.circuitType.CompareTo(convertUIValueToInternal(selectedCircuitType)) != 0)
        {
          circuitTypeChangedByUser = false;
          selectedCircuitType = null;
        }

        //symbol id
        if (selectedSymbolId != null && circuit.symbolId != null && string.CompareOrdinal(circuit.symbolId, selectedSymbolId) != 0)
        {
          selectedSymbolId = null;
          keepExistingSymbol = true;
        }
        if (circuit.isProjectCircuit == true)
          selectionContainsProjectCircuit = true;
      }

      checkSelectedValuesOfInstallationMtdRtdParams();
    }

    /// <summary>
    /// Compares each pair of distinct circuits that share the same isProjectCircuit value, and
    /// clears trays or touching circuits when their counts differ. Circuits of different kinds are
    /// never compared. So if project circuit P has 2 trays and non-project circuit N has 5, the
    /// value seeded from the first circuit stays. With two project circuits at 2 and 3, trays
    /// becomes null. The pairwise loop stops early once both values are null.
    /// </summary>
    protected void checkSelectedValuesOfInstallationMtdRtdParams()
    {
      CRevCircuit selectedCircuit = null, tempCircuit = null;

      foreach (var item in m_dialogData.selectedCircuits)
      {
        selectedCircuit = item;

        foreach (CRevCircuit circuit in m_dialogData.selectedCircuits)
        {
          tempCircuit = circuit;
          if (!selectedCircuit.Equals(tempCircuit) && selectedCircuit.isProjectCircuit == tempCircuit.isProjectCircuit && selectedCircuit.numberOfTrays != tempCircuit.numberOfTrays)
          {
            selectedNumberOfTrays = null;
          }
          if (!selectedCircuit.Equals(tempCircuit) && selectedCircuit.isProjectCircuit == tempCircuit.isProjectCircuit && selectedCircuit.numberOfTouchingCircuits != tempCircuit.numberOfTouchingCircuits)
          {
            selectedNumberOfTouchingCircuits = null;
          }

          if (selectedNumberOfTrays == null && selectedNumberOfTouchingCircuits == null)
            return;
        }
      }
    }

    /// <summary>
    /// value must not be null, since Equals is called on it. The localized "Keep existing value"
    /// maps to null, "Not defined" maps to "", and any other text is returned unchanged. For
    /// example, "Not defined" gives "" and "3" gives "3".
    /// </summary>
    protected string convertUIValueToInternal(string value)
    {
      string retVal = null;

      if (value.Equals(CRevString.localStr(60016, "Keep existing value")))
      {
        retVal = null;
      }
      else if (value.Equals(CRevString.localStr(60018, "Not defined")))
      {
        retVal = "";
      }
      else
      {
        retVal = value;
      }
      return retVal;
    }
    #endregion

    #region Protected members
    /// <summary>
    /// A static initializer, so the id is created once when the type is loaded and is shared by
    /// every instance.
    /// </summary>
    protected static string m_selectCircuitVmId = Guid.NewGuid().ToString();
    /// <summary>
    /// Supplies selectedCircuits to checkSelectedValues and the pairwise check. It must be set
    /// before either runs.
    /// </summary>
    protected CRevSetCircuitPropertiesDialogData m_dialogData = null;
    protected CRevInstallationCodeDataProvider m_installationMtdDataProvider = null;
    #endregion
  }
}
