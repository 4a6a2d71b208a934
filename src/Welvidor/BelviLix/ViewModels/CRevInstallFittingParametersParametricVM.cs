/*
 * Holds the size and rotation inputs for placing a parametric fitting on a reference duct or pipe.
 * The main size fields copy the reference curve's diameter, or its width and height, and cannot be
 * edited. The branch fields size2 and size3, with their second-dimension partners, carry range
 * validators chosen by shape and fitting type. Four direction commands set the rotation,
 * canOkClickedExecute checks that every editable field is valid, and connectorSize turns the
 * fields into a DimensionData for a chosen connection.
 */
using Welvidor.WPFAPI;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Utils;
using System;
using System.Reflection;
using System.Runtime.InteropServices;

using Welvidor.RevitAPI;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Welvidor.BelviLix;

namespace Welvidor.BelviLix.ViewModels
{
  [DefaultMember("Item")]
  public class CRevInstallFittingParametersParametricVM : Welvidor.BelviLix.ViewModels.CRevInstallFittingParametersVM
  {
    private Predicate<object> m_canCmdExecute;
    private RelayCommand m_upClickedCmd;
    private RelayCommand m_downClickedCmd;
    private RelayCommand m_rightClickedCmd;
    private RelayCommand m_leftClickedCmd;
    /// <summary>
    /// The reference curve's dimensions, kept so checkRotation can tell round from rectangular
    /// after construction.
    /// </summary>
    private DimensionData m_dData;

    public CRevInstallFittingParametersParametricVM(DimensionData refCurveDimensions, InstallFittingParameters fittingType)
      : base(fittingType)
    {
      string local = null;
      double local_2;
      double local_3;
      InputFieldVM<double>.ValidationDelegate local_4;
      InputFieldVM<double>.ValidationDelegate local_5 = null;
      local_4 = null;
      Action<object> local_6;
      Action<object> local_7;
      Action<object> local_8;
      Action<object> local_9;
      InputFieldVM<double>.ValidationDelegate local_10 = null;
      local_9 = null;
      local_8 = null;
      local_7 = null;
      local_6 = null;
      m_dData = refCurveDimensions;
      local = CRevString.localStr(60554, "Invalid format");
      local_3 = 0d;
      // For a round curve both first values are the diameter, and for a rectangular one they are
      // width then height. The second value feeds every field whose name ends in _2.
      if (refCurveDimensions.IsRound())
      {
        local_2 = refCurveDimensions.Diameter;
        local_3 = refCurveDimensions.Diameter;
      }
      else
      {
        local_2 = refCurveDimensions.Width;
        local_3 = refCurveDimensions.Height;
      }
      size1 = new InputFieldVM<double>(local, local_2);
      size1_2 = new InputFieldVM<double>(local, local_3);
      // The main connection always matches the reference curve, so its fields are shown but
      // locked.
      size1.IsEnabled = false;
      size1_2.IsEnabled = false;
      local_5 = new InputFieldVM<double>.ValidationDelegate(checkValueHighMaxDiameterRound);
      local_4 = new InputFieldVM<double>.ValidationDelegate(checkValueMin);
      local_10 = new InputFieldVM<double>.ValidationDelegate(checkRotation);
      // For a round curve, branch diameters are capped at the main diameter unless the fitting is
      // the 45-degree vent. A rectangular branch only needs to be at least 1. The 45-degree vent
      // gets no validator on any size field.
      if (refCurveDimensions.IsRound())
      {
        if (fittingType == InstallFittingParameters.Parametric_Vent_45deg)
        {
          size2 = new InputFieldVM<double>(local, local_2);
          size3 = new InputFieldVM<double>(local, local_2);
        }
        else
        {
          size2 = new InputFieldVM<double>(local, local_5, local_2);
          size3 = new InputFieldVM<double>(local, local_5, local_2);
        }
      }
      else
      {
        if (fittingType == InstallFittingParameters.Parametric_Vent_45deg)
        {
          size2 = new InputFieldVM<double>(local, local_2);
          size3 = new InputFieldVM<double>(local, local_2);
        }
        else
        {
          size2 = new InputFieldVM<double>(local, local_4, local_2);
          size3 = new InputFieldVM<double>(local, local_4, local_2);
        }
      }
      // The second-dimension branch fields follow the same rule as the rectangular branches: at
      // least 1, unless the fitting is the 45-degree vent.
      if (fittingType == InstallFittingParameters.Parametric_Vent_45deg)
      {
        size2_2 = new InputFieldVM<double>(local, local_3);
        size3_2 = new InputFieldVM<double>(local, local_3);
      }
      else
      {
        size2_2 = new InputFieldVM<double>(local, local_4, local_3);
        size3_2 = new InputFieldVM<double>(local, local_4, local_3);
      }
      // Rotation starts at 0, which passes checkRotation for both shapes.
      rotation = new InputFieldVM<double>(local, local_10, 0d);
      // A round section has no second dimension, so those fields are locked.
      if (refCurveDimensions.IsRound())
      {
        size1_2.IsEnabled = false;
        size2_2.IsEnabled = false;
        size3_2.IsEnabled = false;
      }
      // A non-square rectangle cannot be turned in steps of 90 degrees without swapping width and
      // height, so rotation is locked. A square rectangle keeps rotation enabled.
      if ((!refCurveDimensions.IsRound()) && (refCurveDimensions.Width != refCurveDimensions.Height))
      {
        rotation.IsEnabled = false;
      }
      local_9 = new Action<object>(upClicked);
      upClickedCmd = new RelayCommand(local_9);
      local_8 = new Action<object>(downClicked);
      downClickedCmd = new RelayCommand(local_8);
      local_7 = new Action<object>(rightClicked);
      rightClickedCmd = new RelayCommand(local_7);
      local_6 = new Action<object>(leftClicked);
      leftClickedCmd = new RelayCommand(local_6);
      // Exposed as a predicate so a view can gate its OK command on canOkClickedExecute.
      canCmdExecute = new Predicate<object>(canOkClickedExecute);
    }

    public Predicate<object> canCmdExecute
    {
      get
      {
        Predicate<object> local = m_canCmdExecute;
        return local;
      }
      set
      {
        m_canCmdExecute = value;
      }
    }

    public RelayCommand upClickedCmd
    {
      get
      {
        RelayCommand local = m_upClickedCmd;
        return local;
      }
      set
      {
        m_upClickedCmd = value;
      }
    }

    public RelayCommand downClickedCmd
    {
      get
      {
        RelayCommand local = m_downClickedCmd;
        return local;
      }
      set
      {
        m_downClickedCmd = value;
      }
    }

    public RelayCommand rightClickedCmd
    {
      get
      {
        RelayCommand local = m_rightClickedCmd;
        return local;
      }
      set
      {
        m_rightClickedCmd = value;
      }
    }

    public RelayCommand leftClickedCmd
    {
      get
      {
        RelayCommand local = m_leftClickedCmd;
        return local;
      }
      set
      {
        m_leftClickedCmd = value;
      }
    }

    public virtual InputFieldVM<double> size1
    {
      get
      {
        InputFieldVM<double> local = base.PropertyValue<InputFieldVM<double>>("size1");
        return local;
      }
      set
      {
        base.SetPropertyValue<InputFieldVM<double>>("size1", value);
      }
    }

    public virtual InputFieldVM<double> size1_2
    {
      get
      {
        InputFieldVM<double> local = base.PropertyValue<InputFieldVM<double>>("size1_2");
        return local;
      }
      set
      {
        base.SetPropertyValue<InputFieldVM<double>>("size1_2", value);
      }
    }

    public virtual InputFieldVM<double> size2
    {
      get
      {
        InputFieldVM<double> local = base.PropertyValue<InputFieldVM<double>>("size2");
        return local;
      }
      set
      {
        base.SetPropertyValue<InputFieldVM<double>>("size2", value);
      }
    }

    public virtual InputFieldVM<double> size2_2
    {
      get
      {
        InputFieldVM<double> local = base.PropertyValue<InputFieldVM<double>>("size2_2");
        return local;
      }
      set
      {
        base.SetPropertyValue<InputFieldVM<double>>("size2_2", value);
      }
    }

    public virtual InputFieldVM<double> size3
    {
      get
      {
        InputFieldVM<double> local = base.PropertyValue<InputFieldVM<double>>("size3");
        return local;
      }
      set
      {
        base.SetPropertyValue<InputFieldVM<double>>("size3", value);
      }
    }

    public virtual InputFieldVM<double> size3_2
    {
      get
      {
        InputFieldVM<double> local = base.PropertyValue<InputFieldVM<double>>("size3_2");
        return local;
      }
      set
      {
        base.SetPropertyValue<InputFieldVM<double>>("size3_2", value);
      }
    }

    public virtual InputFieldVM<double> rotation
    {
      get
      {
        InputFieldVM<double> local = base.PropertyValue<InputFieldVM<double>>("rotation");
        return local;
      }
      set
      {
        base.SetPropertyValue<InputFieldVM<double>>("rotation", value);
      }
    }

    /// <summary>
    /// CONNECTION_SECONDARY_1 takes its size from the size2 fields, the same as CONNECTION_MAIN_2. An enum value
    /// outside the four cases returns null.
    /// </summary>
    public DimensionData connectorSize([MarshalAs(UnmanagedType.U1)] bool isRound, connectionTypeEnum connectionEnum)
    {
      DimensionData local = null;
      local = null;
      if (connectionEnum == connectionTypeEnum.CONNECTION_MAIN)
      {
        // isRound comes from the caller and not from m_dData. A round result uses only the first
        // field of the pair.
        if (isRound)
        {
          local = new DimensionData(size1.Value);
        }
        else
        {
          local = new DimensionData(size1.Value, size1_2.Value);
        }
      }
      else if (connectionEnum == connectionTypeEnum.CONNECTION_MAIN_2)
      {
        if (isRound)
        {
          local = new DimensionData(size2.Value);
        }
        else
        {
          local = new DimensionData(size2.Value, size2_2.Value);
        }
      }
      else if (connectionEnum == connectionTypeEnum.CONNECTION_SECONDARY_1)
      {
        if (isRound)
        {
          local = new DimensionData(size2.Value);
        }
        else
        {
          local = new DimensionData(size2.Value, size2_2.Value);
        }
      }
      else if (connectionEnum == connectionTypeEnum.CONNECTION_SECONDARY_2)
      {
        if (isRound)
        {
          local = new DimensionData(size3.Value);
        }
        else
        {
          local = new DimensionData(size3.Value, size3_2.Value);
        }
      }
      GC.KeepAlive(this);
      DimensionData localStr = local;
      return localStr;
    }

    /// <summary>
    /// The four direction commands put fixed angles into rotation: up is 90, down 270, right 180
    /// and left 360.
    /// </summary>
    protected void upClicked(object obj)
    {
      rotation.Value = 90d;
      GC.KeepAlive(this);
    }

    protected void downClicked(object obj)
    {
      rotation.Value = 270d;
      GC.KeepAlive(this);
    }

    protected void rightClicked(object obj)
    {
      rotation.Value = 180d;
      GC.KeepAlive(this);
    }

    protected void leftClicked(object obj)
    {
      rotation.Value = 360d;
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Only the editable fields are checked, because the size1 pair is locked to the reference
    /// curve.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    protected virtual bool canOkClickedExecute(object dmy)
    {
      bool local;
      if (!size2.IsValueValid)
      {
        GC.KeepAlive(this);
        return false;
      }
      if (!size2_2.IsValueValid)
      {
        GC.KeepAlive(this);
        return false;
      }
      if (!size3.IsValueValid)
      {
        GC.KeepAlive(this);
        return false;
      }
      if (!size3_2.IsValueValid)
      {
        GC.KeepAlive(this);
        return false;
      }
      if (!rotation.IsValueValid)
      {
        GC.KeepAlive(this);
        return false;
      }
      local = true;
      return local;
    }

    /// <summary>
    /// Both the value and the main diameter are rounded to whole units before comparing. With size1
    /// at 160.4 the limit is 160, so 160.4 passes and 0.4 fails because it rounds to 0. Math.Round
    /// rounds halves to even, so 0.5 also becomes 0 and fails.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    private bool checkValueHighMaxDiameterRound(double val, ref string err)
    {
      bool local;
      double local_2 = Math.Round(size1.Value, 0);
      val = Math.Round(val, 0);
      if ((val >= 1d) && (val <= local_2))
      {
        err = "";
        GC.KeepAlive(this);
        return true;
      }
      double local_4 = local_2;
      err = CRevString.localStr(Module1.mmu, "1 ... " + local_4.ToString() + ".");
      GC.KeepAlive(this);
      local = false;
      return local;
    }

    /// <summary>
    /// Any value of at least 1 passes, with no upper limit.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    private bool checkValueMin(double val, ref string err)
    {
      bool local;
      if (val >= 1d)
      {
        err = "";
        return true;
      }
      err = CRevString.localStr(Module1.mmu, "1 ... N");
      GC.KeepAlive(this);
      local = false;
      return local;
    }

    /// <summary>
    /// The choice follows the reference curve's shape: a round curve accepts any angle from 0 to
    /// 360 inclusive.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    private bool checkRotation(double val, ref string err)
    {
      bool local = true;
      bool local_3;
      if (m_dData.IsRound() == local)
      {
        if ((val >= 0d) && (val <= 360d))
        {
          err = "";
          GC.KeepAlive(this);
          return true;
        }
        err = CRevString.localStr(Module1.mmu, "0 ... 360");
        GC.KeepAlive(this);
        local_3 = false;
      }
      else
      {
        // A rectangular curve accepts only exact quarter turns, so 90.0001 fails. Both 0 and 360
        // are listed, although they give the same direction.
        if ((val == 0d || val == 90d || val == 180d || val == 270d) || val == 360d)
        {
          err = "";
          return true;
        }
        err = CRevString.localStr(Module1.mmu, "0, 90, 180, 270, 360");
        GC.KeepAlive(this);
        local_3 = false;
      }
      return local_3;
    }
  }
}
