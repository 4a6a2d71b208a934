/*
 * Holds six integer bounds for a smart connection: the minimum and maximum branch height, the
 * minimum and maximum shifted X, and the minimum and maximum shifted height. Each property reads
 * or writes its backing field directly with no validation. A new instance starts with every bound
 * at 0.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using Autodesk.Revit.DB;
using Welvidor;
using Welvidor.BelviLix;
using Welvidor.BelviLix.GUI.Interfaces;
using Welvidor.BelviLix.GUI.ViewModels;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Common;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix
{
  public class CRevSmartConnectionSettings
  {
    public CRevSmartConnectionSettings()
    {
    }
    int m_branchHeight_Min;
    /// <summary>
    /// No check keeps a minimum at or below its maximum; values are stored exactly as given,
    /// negatives included.
    /// </summary>
    public int branchHeight_Min
    {
      get
      {
        int _result = m_branchHeight_Min;
        return _result;
      }
      set
      {
        m_branchHeight_Min = value;
      }
    }
    int m_branchHeight_Max;
    public int branchHeight_Max
    {
      get
      {
        int _result = m_branchHeight_Max;
        return _result;
      }
      set
      {
        m_branchHeight_Max = value;
      }
    }
    /// <summary>
    /// The shifted X and shifted height pairs behave the same way: plain storage, with no unit
    /// conversion or clamping.
    /// </summary>
    int m_shiftedX_Min;
    public int shiftedX_Min
    {
      get
      {
        int _result = m_shiftedX_Min;
        return _result;
      }
      set
      {
        m_shiftedX_Min = value;
      }
    }
    int m_shiftedX_Max;
    public int shiftedX_Max
    {
      get
      {
        int _result = m_shiftedX_Max;
        return _result;
      }
      set
      {
        m_shiftedX_Max = value;
      }
    }
    int m_shiftedHeightMin;
    public int shiftedHeightMin
    {
      get
      {
        int _result = m_shiftedHeightMin;
        return _result;
      }
      set
      {
        m_shiftedHeightMin = value;
      }
    }
    int m_shiftedHeightMax;
    public int shiftedHeightMax
    {
      get
      {
        int _result = m_shiftedHeightMax;
        return _result;
      }
      set
      {
        m_shiftedHeightMax = value;
      }
    }



  }
}
