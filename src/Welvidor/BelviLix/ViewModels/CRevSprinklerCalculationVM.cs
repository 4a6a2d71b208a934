/*
 * Backs a sprinkler calculation options window: it holds collection views for design areas,
 * standards, fluids, temperatures, gases and time steps, plus numeric input fields and a report
 * diagram. Each choice in a collection view is saved and restored as the display text of its
 * current or selected items. Setters of mode properties such as calcMethod, balancingMethod,
 * drySprinklerPressureMode and ignoreBranches switch dependent fields on or off and revalidate
 * them. canOkClickedExecute reads all of this state to decide whether OK may run. The view model
 * also owns a native options pointer that is freed only through Dispose.
 */
namespace Welvidor.BelviLix.ViewModels
{
  using AdWindows;
  using System;
  using System.Collections.Generic;
  using System.Windows.Data;
  using WPFAPI.Utils;
  using WPFAPI.ViewModels;
  using WPFAPI.ViewModels.Utils;


  public unsafe partial class CRevSprinklerCalculationVM : WindowVM, IDisposable
  {


    #region Public Methods

    public override void OnWindowLoaded()
    {
      base.OnWindowLoaded();
    }

    #endregion

    #region Life Cycles
    /// <summary>
    /// Builds a new standards list with one item per standard, each carrying its numeric id as both
    /// id and Role. The items are added in a fixed order and then sorted with the list's default
    /// comparer, so their final order follows SimpleItemVM's comparison, not the order of the
    /// calls.
    /// </summary>
    public static List<SimpleItemVM> createSprinklerStandardList()
    {
      List<SimpleItemVM> list = null;

      list = new List<SimpleItemVM>();
      addItemToList(CRevString.localStr(48112, "CEA 4001"), 2, list);
      addItemToList(CRevString.localStr(48192, "UNI 10779"), 7, list);
      addItemToList(CRevString.localStr(48117, "NFPA-13"), 14, list);
      addItemToList(CRevString.localStr(48115, "NFPA-15"), 4, list);
      addItemToList(CRevString.localStr(48190, "BS 9251:2014"), 5, list);
      addItemToList(CRevString.localStr(48194, "Malaysian MS 1910:2006"), 8, list);
      addItemToList(CRevString.localStr(48196, "Singaporean CP 52:2006"), 9, list);
      addItemToList(CRevString.localStr(48198, "Australian AS 2008"), 10, list);
      addItemToList(CRevString.localStr(48200, "EN 16925"), 11, list);
      addItemToList(CRevString.localStr(48110, "EN 12845"), 1, list);
      addItemToList(CRevString.localStr(48202, "Swiss SES-Richtlinie 01.03.2018-d"), 12, list);
      addItemToList(CRevString.localStr(48204, "Chinese GB50084-2017"), 13, list);

      list.Sort();
      return list;
    }
    #endregion
    #region Method Overrides
    /// <summary>
    /// Gates the OK command. When the base window is not in use it always allows OK. Otherwise it
    /// needs at least one selected design area, then checks the fields for the current system type
    /// and the fields shared by both types, in that order. The first failing check returns false.
    /// Only the diagram branch writes errorMsg, so an earlier return leaves the message as it was.
    /// </summary>
    protected bool canOkClickedExecute(object dmy)
    {
                        if (!base.InUse)
                        {
                            return true;
                        }
      bool designAreaOk = false;

      // Scans every item rather than stopping at the first selected one; the result is the same,
      // true if any item is selected.
      foreach (SimpleItemVM item in designAreasLcv)
      {
        if (item.IsSelected == true)
        {
          designAreaOk = true;
        }
      }
      if (designAreaOk == false)
      {
        return false;
      }
      // A dry system needs temperature, gas pressure and delivery warning limit. A wet system
      // needs feed point pressure and branch length only when those fields are enabled, which the
      // balancingMethod and ignoreBranches setters control.
      if (isDrySystem == true)
      {
        if (string.IsNullOrEmpty(drySysTemperature.ValueString) || (drySysTemperature.IsValueValid == false))
        {
          return false;
        }
        if (string.IsNullOrEmpty(drySysGasPressure_kPa.ValueString) || (drySysGasPressure_kPa.IsValueValid == false))
        {
          return false;
        }
        if (string.IsNullOrEmpty(drySysDeliveryWarningLimit.ValueString) || (drySysDeliveryWarningLimit.IsValueValid == false))
        {
          return false;
        }
      }
      else
      {
        if (feedPointPressure.IsEnabled == true)
        {
          if (string.IsNullOrEmpty(feedPointPressure.ValueString) || (feedPointPressure.IsValueValid == false))
          {
            return false;
          }
        }
        if (ignoreBranchLength.IsEnabled == true)
        {
          if (string.IsNullOrEmpty(ignoreBranchLength.ValueString) || (ignoreBranchLength.IsValueValid == false))
          {
            return false;
          }
        }
      }
      if (string.IsNullOrEmpty(weldedPipeSize.ValueString) || (weldedPipeSize.IsValueValid == false))
      {
        return false;
      }

      if (string.IsNullOrEmpty(velocityWarningLimit.ValueString) || (velocityWarningLimit.IsValueValid == false))
      {
        return false;
      }

      // The diagram is checked only when it is shown in the report. For example, 2 or 21 points
      // set the message and fail, while 3 to 20 points clear it and then defer to diagram.isValid.
      if (true == showDiagramInHvacReport)
      {
        if ((diagram.diagramPoints.Count < 3) || (diagram.diagramPoints.Count > 20))
        {
          errorMsg = CRevString.localStr(71824, "Incorrect amount diagram points. Define 3-20 diagram points.");
          return false;
        }
        else
        {
          errorMsg = string.Empty;
        }

        if (diagram.isValid == false)
        {
          return false;
        }
      }
      else
      {
        errorMsg = string.Empty;
      }
      return true;
    }
    #endregion

    #region Event Handlers
    /// <summary>
    /// Runs when the fluid selection changes. It finds the first fluid whose name equals the
    /// selected item's Text1 and rebuilds the temperature list from it. If no fluid matches, the
    /// temperature list is left unchanged.
    /// </summary>
    protected void onFluidChanged(object obj, EventArgs e)
    {
      if (fluidsLcv.CurrentItem == null)
      {
        return;
      }

      SimpleItemVM selected = (SimpleItemVM)fluidsLcv.CurrentItem;
      if (selected != null)
      {
        foreach(CRevFluid item in m_fluids)
        {
          if(selected.Text1 == item.name )
          {
            updateTemperatureList(item.temperatures);
            break;
          }
        }
      }
    }
    #endregion

    #region Private Methods        
    /// <summary>
    /// Maps the stored pressure mode to a PressureMethod. Only pumpPressure and feedPointPressure
    /// have their own mapping, and every other value, maximumPressure included, becomes
    /// minimumPressure.
    /// </summary>
    protected PressureMethod convertToBalancingMethod(CMrvSprinklerCalculationOptions.pressureModeValue method)
    {
      if (method == CMrvSprinklerCalculationOptions.pressureModeValue.pumpPressure)
      {
        return PressureMethod.pumpPressure;
      }

      if (method == CMrvSprinklerCalculationOptions.pressureModeValue.feedPointPressure)
      {
        return PressureMethod.feedPointPressure;
      }

      return PressureMethod.minimumPressure;
    }

    /// <summary>
    /// Keeps the diagram's enabled flag in step with showDiagramInHvacReport, then revalidates all
    /// its controls so that isValid matches the new state before canOkClickedExecute reads it.
    /// </summary>
    protected void showDiagramChanged()
    {
      if (true == showDiagramInHvacReport)
      {
        diagram.isEnabled = true;
      }
      else
      {
        diagram.isEnabled = false;
      }

      diagram.validateAllControls();
    }

    /// <summary>
    /// Enables the branch length field only while ignoreBranches is true. ForceValidation refreshes
    /// IsValueValid straight away, because the OK check skips disabled fields but tests enabled
    /// ones.
    /// </summary>
    protected void ignoreBranchesChanged()
    {
      if (true == ignoreBranches)
      {
        ignoreBranchLength.IsEnabled = true;
      }
      else
      {
        ignoreBranchLength.IsEnabled = false;
      }
      ignoreBranchLength.ForceValidation();
    }

    protected static void addItemToList(string name, int id, List<SimpleItemVM> sprinklerStandards)
    {
      SimpleItemVM item = null;

      item = new SimpleItemVM(name, id);
      item.Role = id;
      sprinklerStandards.Add(item);
    }

    /// <summary>
    /// Returns the Text1 of the view's current item. It returns an empty string when the view is
    /// null or has no current item.
    /// </summary>
    protected string getListCurrentItemText1(ListCollectionView listCollectionView)
    {
      if (listCollectionView == null)
      {
        return string.Empty;
      }

      SimpleItemVM currentItem = (SimpleItemVM)listCollectionView.CurrentItem;
      if (currentItem != null)
      {
        return currentItem.Text1;
      }

      return string.Empty;
    }

    /// <summary>
    /// Moves the view's current item to the first item whose Text1 equals selected. If the view is
    /// null or nothing matches, the current item stays as it was.
    /// </summary>
    protected void setListCurrentItem(ListCollectionView listCollectionView, string selected)
    {
      if (listCollectionView == null)
      {
        return;
      }

      foreach (SimpleItemVM item in listCollectionView)
      {
        if (item.Text1 == selected)
        {
          listCollectionView.MoveCurrentTo(item);
          break;
        }
      }
    }

    /// <summary>
    /// Frees the native options through Module1 and then nulls the pointer, so a second call, for
    /// example a repeated Dispose, does nothing.
    /// </summary>
    private void releaseCalcOptions()
    {
      if (m_selectedCalcOptions != null)
      {
        CMrvSprinklerCalculationOptions* options = m_selectedCalcOptions;
        if (options != null)
        {
          Module1.deleteCalcOptions(options, 1u);
        }
        m_selectedCalcOptions = null;
      }
    }

    /// <summary>
    /// Native options owned by this view model. They are released in releaseCalcOptions.
    /// </summary>
    private CMrvSprinklerCalculationOptions* m_selectedCalcOptions;
    #endregion

    #region IDisposable Members
    public override sealed void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Only the disposing path frees the native options; Dispose(false) does nothing.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        releaseCalcOptions();
      }
    }

    #endregion

    #region Public Properties

    public virtual ListCollectionView designAreasLcv
    {
      get { return this.PropertyValue<ListCollectionView>("designAreasLcv"); }
      set { this.SetPropertyValue("designAreasLcv", value); }
    }

    /// <summary>
    /// Persists the selected design areas as names joined with a trailing separator, for example
    /// "A;B;".
    /// </summary>
    [RestorableProperty]
    public string restorabledDesignAreaNames
    {
      get
      {
        if (designAreasLcv != null)
        {
          string selectedAreas = string.Empty;
          foreach (SimpleItemVM item in designAreasLcv)
          {
            if (item.IsSelected == true)
            {
              selectedAreas = selectedAreas + item.Text1 + ";";
            }
          }
          return selectedAreas;
        }
        return null;
      }
      // On restore the text is split on ';', so "A;B;" gives {"A", "B", ""}, and the empty entry
      // can match only an item whose Text1 is empty. The current selection is replaced only if at
      // least one name matches; if none match, it is kept.
      set
      {
        if (designAreasLcv == null)
        {
          return;
        }

        HashSet<string> areaNames = new HashSet<string>(value.Split(';'));

        List<SimpleItemVM> areasToBeSelected = new List<SimpleItemVM>();

        if (areaNames.Count > 0)
        {
          foreach (SimpleItemVM item in designAreasLcv)
          {
            if (areaNames.Contains(item.Text1))
            {
              areasToBeSelected.Add(item);
            }
          }

          if (areasToBeSelected.Count > 0)
          {
            foreach (SimpleItemVM item in designAreasLcv)
            {
              item.IsSelected = false;
            }

            foreach(SimpleItemVM item in areasToBeSelected)
            {
              item.IsSelected = true;
            }
          }
        }
      }
    }

    public virtual ListCollectionView standardsLcv
    {
      get { return this.PropertyValue<ListCollectionView>("standardsLcv"); }
      set { this.SetPropertyValue("standardsLcv", value); }
    }

    /// <summary>
    /// This property and the restorable ones that follow save a list choice as the current item's
    /// display text and restore it by matching that text. A saved text with no match leaves the
    /// current item as it is.
    /// </summary>
    [RestorableProperty]
    public string restorabledStandard
    {
      get
      {
        return this.getListCurrentItemText1(this.standardsLcv);
      }
      set
      {
        this.setListCurrentItem(this.standardsLcv, value);
      }
    }

    public virtual ListCollectionView fluidsLcv
    {
      get { return this.PropertyValue<ListCollectionView>("fluidsLcv"); }
      set { this.SetPropertyValue("fluidsLcv", value); }
    }

    [RestorableProperty]
    public string restorabledFluid
    {
      get
      {
        return this.getListCurrentItemText1(this.fluidsLcv);
      }
      set
      {
        this.setListCurrentItem(this.fluidsLcv, value);
      }
    }

    public virtual ListCollectionView temperaturesLcv
    {
      get { return this.PropertyValue<ListCollectionView>("temperaturesLcv"); }
      set { this.SetPropertyValue("temperaturesLcv", value); }
    }

    [RestorableProperty]
    public string restorabledTemperature
    {
      get
      {
        return this.getListCurrentItemText1(this.temperaturesLcv);
      }
      set
      {
        this.setListCurrentItem(this.temperaturesLcv, value);
      } 
    }

    public virtual ListCollectionView drySysGasLcv
    {
      get { return this.PropertyValue<ListCollectionView>("drySysGasLcv"); }
      set { this.SetPropertyValue("drySysGasLcv", value); }
    }

    [RestorableProperty]
    public string restorabledGas
    {
      get
      {
        return this.getListCurrentItemText1(this.drySysGasLcv);
      }
      set
      {
        this.setListCurrentItem(this.drySysGasLcv, value);
      }
    }

    public virtual ListCollectionView drySysTimeStepLcv
    {
      get { return this.PropertyValue<ListCollectionView>("drySysTimeStepLcv"); }
      set { this.SetPropertyValue("drySysTimeStepLcv", value); }
    }

    [RestorableProperty]
    public string restorabledTimeStep
    {
      get
      {
        return this.getListCurrentItemText1(this.drySysTimeStepLcv);
      }
      set
      {
        this.setListCurrentItem(this.drySysTimeStepLcv, value);
      }
    }

    public virtual bool isFluidEnabled
    {
      get { return this.PropertyValue<bool>("isFluidEnabled"); }
      set { this.SetPropertyValue("isFluidEnabled", value); }
    }

    public virtual bool isDrySystem
    {
      get { return this.PropertyValue<bool>("isDrySystem"); }
      set { this.SetPropertyValue("isDrySystem", value); }
    }

    /// <summary>
    /// Besides storing the method, it enables fluid selection only for sprayFlow.
    /// </summary>
    [RestorableProperty]
    public int calcMethod
    {
      get { return this.PropertyValue<int>("calcMethod"); }
      set
      {
        this.SetPropertyValue("calcMethod", value);
        if (value == (int)CMrvSprinklerCalculationOptions.calculationModeValue.sprayFlow)
        {
          this.isFluidEnabled = true;
        }
        else
        {
          this.isFluidEnabled = false;
        }
      }
    }

    /// <summary>
    /// The effects apply only to wet systems. There, the feed point pressure field is enabled only
    /// for maximumPressure, and the diagram option is offered only for feedPointPressure. Any other
    /// value also turns the diagram off, which disables it through showDiagramChanged.
    /// </summary>
    [RestorableProperty]
    public int balancingMethod
    {
      get { return this.PropertyValue<int>("balancingMethod"); }
      set
      {
        this.SetPropertyValue("balancingMethod", value);

        // For a dry system only the stored value changes; the dependent fields keep their current
        // state.
        if (isDrySystem == false)
        {
          if (value == (int)CMrvSprinklerCalculationOptions.pressureModeValue.maximumPressure)
          {
            this.feedPointPressure.IsEnabled = true;
            this.feedPointPressure.ForceValidation();
          }
          else
          {
            this.feedPointPressure.IsEnabled = false;
            this.feedPointPressure.ForceValidation();
          }

          if (value == (int)CMrvSprinklerCalculationOptions.pressureModeValue.feedPointPressure)
          {
            showDiagramInHvacReportEnabled = true;
          }
          else
          {
            this.showDiagramInHvacReportEnabled = false;
            this.showDiagramInHvacReport = false;
          }
        }
      }
    }

    /// <summary>
    /// Applies only to dry systems. expansionPressureType hides and turns off the diagram, while
    /// any other mode offers it and turns it on, which enables the diagram through
    /// showDiagramChanged.
    /// </summary>
    [RestorableProperty]
    public int drySprinklerPressureMode
    {
      get { return this.PropertyValue<int>("drySprinklerPressureMode"); }
      set
      {
        this.SetPropertyValue("drySprinklerPressureMode", value);

        if (isDrySystem == true)
        {
          if (value == (int)CMrvSprinklerCalculationOptions.drySystemOptions.expansionPressureType)
          {
            showDiagramInHvacReportEnabled = false;
            showDiagramInHvacReport = false;
          }
          else
          {
            showDiagramInHvacReportEnabled = true;
            showDiagramInHvacReport = true;
          }
        }
      }
    }
    [RestorableProperty]
    public virtual InputFieldVM<double> feedPointPressure
    {
      get { return this.PropertyValue<InputFieldVM<double>>("feedPointPressure"); }
      set { this.SetPropertyValue("feedPointPressure", value); }
    } 

    [RestorableProperty]
    public virtual bool ignoreBranches
    {
      get { return this.PropertyValue<bool>("ignoreBranches"); }
      set
      {
        this.SetPropertyValue("ignoreBranches", value);
        ignoreBranchesChanged();
      }
    }

    [RestorableProperty]
    public virtual InputFieldVM<double> ignoreBranchLength
    {
      get { return this.PropertyValue<InputFieldVM<double>>("ignoreBranchLength"); }
      set { this.SetPropertyValue("ignoreBranchLength", value); }
    }

    [RestorableProperty]
    public virtual InputFieldVM<double> weldedPipeSize
    {
      get { return this.PropertyValue<InputFieldVM<double>>("weldedPipeSize"); }
      set { this.SetPropertyValue("weldedPipeSize", value); }
    } 

    [RestorableProperty]
    public virtual InputFieldVM<double> velocityWarningLimit
    {
      get { return this.PropertyValue<InputFieldVM<double>>("velocityWarningLimit"); }
      set { this.SetPropertyValue("velocityWarningLimit", value); }
    } 

    [RestorableProperty]
    public virtual InputFieldVM<double> drySysTemperature
    {
      get { return this.PropertyValue<InputFieldVM<double>>("drySysTemperature"); }
      set { this.SetPropertyValue("drySysTemperature", value); }
    } 

    [RestorableProperty]
    public virtual CRevInputFieldWithUnitVM drySysGasPressure_kPa
    {
      get { return this.PropertyValue<CRevInputFieldWithUnitVM>("drySysGasPressure_kPa"); }
      set { this.SetPropertyValue("drySysGasPressure_kPa", value); }
    } 

    [RestorableProperty]
    public virtual InputFieldVM<double> drySysDeliveryWarningLimit
    {
      get { return this.PropertyValue<InputFieldVM<double>>("drySysDeliveryWarningLimit"); }
      set { this.SetPropertyValue("drySysDeliveryWarningLimit", value); }
    } 

    [RestorableProperty]
    public virtual bool isExpanded
    {
      get { return this.PropertyValue<bool>("isExpanded"); }
      set { this.SetPropertyValue("isExpanded", value); }
    }

    /// <summary>
    /// Exposes the raw native pointer without transferring ownership. It becomes null after
    /// Dispose, so callers must not keep it past that point.
    /// </summary>
    public CMrvSprinklerCalculationOptions* selectedCalcOptions
    {
      get
      {
        return m_selectedCalcOptions;
      }
    }


    [RestorableProperty(IsNested = true)]
    public virtual CRevDiagramVM diagram
    {
      get { return this.PropertyValue<CRevDiagramVM>("diagram"); }
      set { this.SetPropertyValue("diagram", value); }
    }

    /// <summary>
    /// Every set, even to the same value, reruns showDiagramChanged and so revalidates the diagram.
    /// </summary>
    [RestorableProperty]
    public virtual bool showDiagramInHvacReport
    {
      get { return this.PropertyValue<bool>("showDiagramInHvacReport"); }
      set
      {
        this.SetPropertyValue("showDiagramInHvacReport", value);

        this.showDiagramChanged();
      }
    }

    /// <summary>
    /// Governs whether the diagram option is offered. It is set only by the balancingMethod and
    /// drySprinklerPressureMode setters.
    /// </summary>
    public virtual bool showDiagramInHvacReportEnabled
    {
      get { return this.PropertyValue<bool>("showDiagramInHvacReportEnabled"); }
      set { this.SetPropertyValue("showDiagramInHvacReportEnabled", value); }
    }

    /// <summary>
    /// Set only by canOkClickedExecute: it receives the localized diagram point count message, or
    /// is cleared.
    /// </summary>
    public virtual string errorMsg
    {
      get { return this.PropertyValue<string>("errorMsg"); }
      set { this.SetPropertyValue("errorMsg", value); }
    }
    #endregion

    #region Commands
    public RelayCommand okButtonClickedCmd
    {
      get { return _okButtonClickedCmd; }
      set { _okButtonClickedCmd = value; }
    }
    #endregion

    #region Data Members
    /// <summary>
    /// Fluids searched by name in onFluidChanged to find the temperatures of the selected fluid.
    /// </summary>
    private List<CRevFluid> m_fluids;
    /// <summary>
    /// Backing list of the current temperaturesLcv, replaced on each fluid change.
    /// </summary>
    private List<SimpleItemVM> m_temperatureItems;

    /// <summary>
    /// One entry per temperature of the chosen fluid; the first is selected.
    /// </summary>
    private void updateTemperatureList(List<double> temperatures)
    {
      m_temperatureItems = new List<SimpleItemVM>();
      foreach (double temperature in temperatures)
      {
        SimpleItemVM item = new SimpleItemVM(temperature.ToString());
        item.ValueDouble = temperature;
        m_temperatureItems.Add(item);
      }
      // A new view is assigned through the property rather than editing the old one. With an empty
      // temperature list there is no first item, so no temperature is current and
      // restorabledTemperature reads an empty string.
      temperaturesLcv = new ListCollectionView(m_temperatureItems);
      temperaturesLcv.MoveCurrentToFirst();
    }
    private RelayCommand _okButtonClickedCmd;
    #endregion

  }
}
