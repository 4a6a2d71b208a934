/*
 * A view model for a space-tool dialog. It holds restorable settings (range, calcMethod,
 * heightLevel, absCoef, reverbTime, selectedSpaceType), a list of mapping rows and a list of space
 * types. The space-type view writes its current item's Id into selectedSpaceType, and restoring
 * state moves the view back to the stored Id. OK confirmation is refused while the
 * kMagiSpaceTypeMapping row has no parameter, and OK is allowed only when the three input fields
 * are valid.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Data;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Welvidor.RevitAPI.Element;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using Welvidor.WPFAPI.ViewModels.Utils;

namespace Welvidor.BelviLix.ViewModels
{
  [DefaultMember("Item")]
  public partial class CRevSpaceToolVM : WindowVM, IConfirmOnExitVM
  {
    #region Variables and properties

    /// <summary>
    /// Contraints relating to specific space height
    /// </summary>
    #region Contraints

    /// <summary>
    /// Maximum viable height level in millimetres.
    /// </summary>
    private const int kHeightLevelMax = 2000;

    #endregion Constraints

    [RestorableProperty]
    public virtual int range
    {
      get { return PropertyValue<int>("range"); }
      set { SetPropertyValue("range", value); }
    }
    [RestorableProperty]
    public virtual int calcMethod
    {
      get { return PropertyValue<int>("calcMethod"); }
      set { SetPropertyValue("calcMethod", value); }
    }
    [RestorableProperty]
    public virtual InputFieldVM<int> heightLevel
    {
      get { return PropertyValue<InputFieldVM<int>>("heightLevel"); }
      set { SetPropertyValue("heightLevel", value); }
    }
    [RestorableProperty]
    public virtual InputFieldVM<float> absCoef
    {
      get { return PropertyValue<InputFieldVM<float>>("absCoef"); }
      set { SetPropertyValue("absCoef", value); }
    }
    [RestorableProperty]
    public virtual InputFieldVM<float> reverbTime
    {
      get { return PropertyValue<InputFieldVM<float>>("reverbTime"); }
      set { SetPropertyValue("reverbTime", value); }
    }
    public virtual ListCollectionView mappingList
    {
      get { return PropertyValue<ListCollectionView>("mappingList"); }
      set { SetPropertyValue("mappingList", value); }
    }
    public virtual ListCollectionView spaceTypeList
    {
      get { return PropertyValue<ListCollectionView>("spaceTypeList"); }
      set { SetPropertyValue("spaceTypeList", value); }
    }
    [RestorableProperty]
    public virtual int selectedSpaceType
    {
      get { return PropertyValue<int>("selectedSpaceType"); }
      set { SetPropertyValue("selectedSpaceType", value); }
    }
    public virtual bool showMappingMessage
    {
      get { return PropertyValue<bool>("showMappingMessage"); }
      set { SetPropertyValue("showMappingMessage", value); }
    }
    public virtual RelayCommand okCommand
    {
      get { return PropertyValue<RelayCommand>("okCommand"); }
      set { SetPropertyValue("okCommand", value); }
    }
    private CRevParameterDataProvider m_pDataProvider;

    // Parameter lists for verification.
    private readonly List<CRevParameterItemVM> m_spaceParams;
    private readonly List<CRevParameterItemVM> m_terminalParams;
    #endregion

    #region Methods

    /// <summary>
    /// range is captured before the base restore, because the base restore can overwrite it.
    /// Example: if range was kRoom and the state holds another range, it is put back to kRoom. If
    /// range was anything else, the restored value stays.
    /// </summary>
    public override void ApplyRestorableState(VMState state, string restorableVersion)
    {
      var currentRange = range;
      if (state != null)
      {
        // A stored selectedSpaceType only replaces the current one when the state contains it.
        // With null state or no entry, the list is moved to whatever selectedSpaceType already
        // holds.
        if (state.TryGetPropertyValue("selectedSpaceType", out int type))
          selectedSpaceType = type;
      }
      restoreSelectedSpaceType();
      base.ApplyRestorableState(state, restorableVersion);
      if (currentRange == (int)CRevSpaceTool.eRange.kRoom)
      {
        if (range != (int)CRevSpaceTool.eRange.kRoom)
          range = currentRange;
      }
    }
    [return: MarshalAs(UnmanagedType.U1)]
    public virtual bool ConfirmOnOK()
    {
      // Only the row whose Id is kMagiSpaceTypeMapping must have a parameter selected. Every other
      // row may stay unmapped.
      foreach (CRevMappingItemVM item in mappingList)
      {
        if (item.Id == (int) CRevSpaceTool.eMappingButton.kMagiSpaceTypeMapping && !item.isParamSelected)
        {
          // The flag is raised and then lowered again straight away, so it is always false once
          // this method returns.
          showMappingMessage = true;
          showMappingMessage = false;
          GC.KeepAlive(this);
          return false;
        }
      }
      GC.KeepAlive(this);
      return true;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    public virtual bool ConfirmOnCancel()
    {
      return true;
    }

    /// <summary>
    /// Iterating SourceCollection reaches every row, including any a view filter might hide. Each
    /// non-null parameter view is then refreshed.
    /// </summary>
    public override void OnWindowLoaded()
    {
      base.OnWindowLoaded();
      //enforce update of parameter list when control returns to the form
      foreach (CRevMappingItemVM mappingItem in mappingList.SourceCollection)
      {
        if (mappingItem != null)
        {
          if (mappingItem.parameters != null)
          {
            mappingItem.parameters.Refresh();
          }
        }
      }
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Find and restore previously selected space type.
    /// </summary>
    private void restoreSelectedSpaceType()
    {
      // The loop does not stop at the first match, so if two items share an Id, the last one wins.
      // With no match, the current item is left as it was.
      SimpleItemVM selectedSpace = null;
      foreach (var i in spaceTypeList)
      {
        var spaceType = (SimpleItemVM)i;
        if (spaceType.Id == selectedSpaceType)
          selectedSpace = spaceType;
      }
      if (selectedSpace != null)
        spaceTypeList.MoveCurrentTo(selectedSpace);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Creates a list of space types for the space type combo.
    /// </summary>
    private void onSpaceTypeChanged(object sender, EventArgs e)
    {
      // If the current item is empty or is not a SimpleItemVM, selectedSpaceType is left
      // unchanged.
      SimpleItemVM spaceType = ((ListCollectionView)sender).CurrentItem as SimpleItemVM;
      if (spaceType != null)
        selectedSpaceType = (int)spaceType.Id;
    }

    /// <summary>
    /// Builds the five space types and sorts them by SimpleItemVM's own comparison. The default
    /// item is kept by reference so it can still be found after sorting.
    /// </summary>
    private ListCollectionView createSpaceTypeList()
    {
      ListCollectionView temp = null;
      var spaceTypeList1 = new List<SimpleItemVM>();
      SimpleItemVM defaultItem = null;
      spaceTypeList1.Add(new SimpleItemVM(CRevString.localStr(60540, "Radio and TV-studio"), (int)CRevSpaceTool.eSpaceType.kRadioTVStudio));
      spaceTypeList1.Add(new SimpleItemVM(CRevString.localStr(60542, "Theater, Lecture hall"), (int)CRevSpaceTool.eSpaceType.kTheaterLectureHall));
      defaultItem = new SimpleItemVM(CRevString.localStr(60544, "Office, Library, Flat"), (int)CRevSpaceTool.eSpaceType.kOfficeLibraryFlat);
      spaceTypeList1.Add(defaultItem);
      spaceTypeList1.Add(new SimpleItemVM(CRevString.localStr(60546, "Hospital, Church"), (int)CRevSpaceTool.eSpaceType.kHospitalChurch));
      spaceTypeList1.Add(new SimpleItemVM(CRevString.localStr(60548, "Large church, factory"), (int)CRevSpaceTool.eSpaceType.kLargeChurchFactory));
      spaceTypeList1.Sort();
      temp = new ListCollectionView(spaceTypeList1);
      // The handler is attached before MoveCurrentTo, so moving to the default item can update
      // selectedSpaceType through onSpaceTypeChanged.
      temp.CurrentChanged += new EventHandler(onSpaceTypeChanged);
      temp.MoveCurrentTo(defaultItem);
      GC.KeepAlive(this);
      return temp;
    }
    /// <summary>
    /// Checks that given height level is within valid bounds.
    /// </summary>
    /// <param name="val">The value in question.</param>
    /// <param name="err">String containing the error message to display if restrictions are violated.</param>
    /// <returns>A value indicating whether or not the value violates the validation restrictions.</returns>
    [return: MarshalAs(UnmanagedType.U1)]
    private bool checkHeightLevel(int val, ref string err)
    {
      // Only the upper bound is checked. Example: 2000 passes, while 2001 fails and sets err to
      // the two-meter message. Negative values are not rejected here.
      if (val > kHeightLevelMax)
      {
        err = CRevString.localStr(60558, "Maximum height level is two meters");
        GC.KeepAlive(this);
        return false;
      }
      return true;
    }

    // ok button handlers
    private void okCmdExecute(object param)
    {
    }
    [return: MarshalAs(UnmanagedType.U1)]
    private bool canOkCmdExecute(object param)
    {
      // Returns false when the view model is not in use. Otherwise absCoef, reverbTime and
      // heightLevel must each report a valid value, checked in that order. All three must be
      // non-null, because each is read without a null check.
      if (!InUse)
        return false;
      if (!absCoef.IsValueValid)
      {
        GC.KeepAlive(this);
        return false;
      }
      if (!reverbTime.IsValueValid)
      {
        GC.KeepAlive(this);
        return false;
      }
      if (!heightLevel.IsValueValid)
      {
        GC.KeepAlive(this);
        return false;
      }
      return true;
    }

    #endregion

  }
}
