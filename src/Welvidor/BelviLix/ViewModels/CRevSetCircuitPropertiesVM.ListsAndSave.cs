/*
 * Turns the circuit dialog's selections into lists and saved values. The tray and touching-circuit
 * lists are rebuilt from the range that the installation code map gives for the chosen wire type
 * and installation code, and readMinMaxOfInstallationMtdRtdParams reads that range. On close,
 * savePropertiesOnClose converts each UI value into the dialog data. Null or -1 there means the
 * circuit keeps its own value. findWireType, countValue and itemValue do the lookups and
 * conversions that step needs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Welvidor.BelviLix.Electrical.Element;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
  public partial class CRevSetCircuitPropertiesVM
  {
    /// <summary>
    /// Tray counts the chosen wire type and installation code allow; a count outside them is
    /// cleared.
    /// </summary>
    protected void updateNumberOfTraysList()
    {
      var items = new List<SimpleItemVM>();
      string value = selectedNumberOfTrays;
      // When the range check fails, the current pick is not carried over, and the selection ends
      // up empty.
      if (!getSelectionRangeOfInstallationMtdRtdParams("NumberOfTrays", 0, -1, ref value, items))
        value = null;
      // The list is replaced before the selection is set again, so the kept value is applied to
      // the new list.
      numberOfTraysList = new ListCollectionView(items);
      selectedNumberOfTrays = value;
    }

    /// <summary>
    /// Same as updateNumberOfTraysList, for the number of additional touching circuits.
    /// </summary>
    protected void updateNumberOfTouchingCircuitsList()
    {
      var items = new List<SimpleItemVM>();
      string value = selectedNumberOfTouchingCircuits;
      if (!getSelectionRangeOfInstallationMtdRtdParams("AdditionalTouchingCircuitsNumberOf", 0, -1, ref value, items))
        value = null;
      numberOfTouchingCircuitsList = new ListCollectionView(items);
      selectedNumberOfTouchingCircuits = value;
    }

    /// <summary>
    /// The range of targetParam from the installation code map, for the installation code and the
    /// live conductor arrangement of the chosen wire type. Without either, max becomes -1 (no
    /// range here).
    /// </summary>
    protected void readMinMaxOfInstallationMtdRtdParams(string targetParam, ref int min, ref int max)
    {
      WireType wireType = findWireType(selectedWireType);
      string code = selectedInstallationCode?.Text1;
      if (m_installationMtdDataProvider == null || wireType == null || string.IsNullOrEmpty(code))
      {
        // -1 as max is the marker for no range. min is left as the caller passed it.
        max = -1;
        return;
      }
      // The enum value of the wire type's live conductor type is the key the map is read by,
      // together with the code.
      int conductorArrangement = (int)new WireTypeData(wireType).ConductorProperties.LiveConductorType;
      if (!m_installationMtdDataProvider.ReadMinMax(conductorArrangement, code, targetParam, ref min, ref max))
        max = -1;
    }

    /// <summary>
    /// Hands the dialog's values to the dialog data, which applies them to the selected circuits.
    /// A value left at "Keep existing value" (null, or -1 for counts and rating) keeps each
    /// circuit's own.
    /// </summary>
    protected void savePropertiesOnClose()
    {
      string wireTypeName = selectedWireType == null ? null : convertUIValueToInternal(selectedWireType);
      // A null name means keep each circuit's wire type, and an empty name means InvalidElementId.
      // Any other name is looked up in the document; a name with no matching wire type also gives
      // null.
      if (wireTypeName == null)
        m_dialogData.selectedWireTypeId = null;
      else if (wireTypeName.Length == 0)
        m_dialogData.selectedWireTypeId = ElementId.InvalidElementId;
      else
        m_dialogData.selectedWireTypeId = findWireType(wireTypeName)?.Id;

      m_dialogData.selectedSystemData = selectedSystem;
      // Without a code the dialog data's installation code and description are not written and
      // keep whatever they held.
      if (selectedInstallationCode != null && selectedInstallationCode.Text1 != null)
      {
        m_dialogData.selectedInstallationCode = convertUIValueToInternal(selectedInstallationCode.Text1);
        m_dialogData.selectedInstallationCodeDescription = selectedInstallationCode.Text2;
      }
      // Counts go through countValue, so "3" gives 3, while a keep-value null or non-numeric text
      // gives -1.
      m_dialogData.selectedNumberOfTrays = countValue(selectedNumberOfTrays);
      m_dialogData.selectedNumberOfTouchingCircuits = countValue(selectedNumberOfTouchingCircuits);
      m_dialogData.selectedCircuitType = selectedCircuitType == null ? null : convertUIValueToInternal(selectedCircuitType);

      m_dialogData.selectedDescription1 = itemValue(selectedDescription1, addedDescription1);
      m_dialogData.selectedDescription2 = itemValue(selectedDescription2, addedDescription2);
      m_dialogData.selectedDescription3 = itemValue(selectedDescription3, addedDescription3);
      m_dialogData.selectedOverload = itemValue(selectedOverload, addedOverload);
      m_dialogData.selectedFaultCurrent = itemValue(selectedFaultCurrent, addedFaultCurrent);
      m_dialogData.selectedManufacturer = itemValue(selectedManufacturer, addedManufacturer);
      m_dialogData.selectedTripUnit = itemValue(selectedTripUnit, addedTripUnit);
      m_dialogData.selectedDeviceDesc = itemValue(selectedDeviceDesc, addedDeviceDesc);
      m_dialogData.selectedLoadName = itemValue(selectedLoadName, addedLoadName);
      m_dialogData.selectedComments = itemValue(selectedComments, addedComments);
      m_dialogData.selectedNotes = itemValue(selectedNotes, addedNotes);
      m_dialogData.selectedOV1 = itemValue(selectedOV1, addedOV1);
      m_dialogData.selectedOV2 = itemValue(selectedOV2, addedOV2);
      m_dialogData.selectedOV3 = itemValue(selectedOV3, addedOV3);
      m_dialogData.selectedOV4 = itemValue(selectedOV4, addedOV4);

      double rating;
      string ratingText = itemValue(selectedRating, null);
      // A keep-value pick gives null, TryParse fails, and the rating becomes -1. Parsing uses the
      // current culture, so "2,5" and "2.5" can read differently.
      m_dialogData.selectedRating = double.TryParse(ratingText, out rating) ? rating : -1;
      // A null symbol id asks to keep each circuit's symbol.
      m_dialogData.selectedSymbolId = keepExistingSymbol ? null : selectedSymbolId;
      m_dialogData.selectedCircuitNumber = selectedCircuitNumber;
    }

    private WireType findWireType(string name)
    {
      if (string.IsNullOrEmpty(name) || m_dialogData?.document == null)
        return null;
      // Linear scan of all wire types in the document; the first one whose name matches exactly is
      // returned.
      foreach (Element e in new FilteredElementCollector(m_dialogData.document).OfClass(typeof(WireType)))
      {
        if (e.Name == name)
          return (WireType)e;
      }
      return null;
    }

    private int countValue(string text)
    {
      int count;
      // Both null and unparsable text map to -1, the keep-value marker for counts.
      return text != null && int.TryParse(text, out count) ? count : -1;
    }

    /// <summary>A typed new value wins; the keep-value entry gives null.</summary>
    private string itemValue(SimpleItemVM selected, string added)
    {
      // Text typed into the add field wins over the list pick. For example, a typed "Pump 2" is
      // saved even while a list item is selected.
      if (!string.IsNullOrEmpty(added))
        return added;
      // A missing pick, a pick without text, or the keep-value entry all give null, so the
      // circuit's value stays.
      if (selected == null || selected.Text1 == null || selected.Role == (int)SimpleItemVM.eRoles.KEEP_VALUE)
        return null;
      return convertUIValueToInternal(selected.Text1);
    }
  }
}
