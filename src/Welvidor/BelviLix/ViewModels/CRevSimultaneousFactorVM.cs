/*
 * A dialog view model with a restorable selection method, a restorable integer simultaneous factor
 * field, and an OK command. Whether OK is allowed depends on the view model being in use and on
 * the factor field holding a valid value.
 */
using System;
using System.Reflection;
using Autodesk.Revit.DB.Electrical;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Geometry;
using Welvidor.WPFAPI.Message;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;

namespace Welvidor.BelviLix.ViewModels
{
  [DefaultMember("Item")]
  public class CRevSimultaneousFactorVM : WindowVM
  {
    #region Variables and properties
    /// <summary>
    /// A plain backing field. selectionMethod, by contrast, lives in the base class's property
    /// store through PropertyValue/SetPropertyValue.
    /// </summary>
    private InputFieldVM<int> m_simultaneousFactor = null;
    private RelayCommand m_okCommand = null;
    /// <summary>
    /// Get/Set the selectionMethod 
    /// </summary>
    [RestorableProperty]
    public virtual int selectionMethod
    {
      get { return PropertyValue<int>("selectionMethod"); }
      set { SetPropertyValue("selectionMethod", value); }
    }
    /// <summary>
    /// Get/Set the simultaneousFactor 
    /// </summary>
    [RestorableProperty]
    public InputFieldVM<int> simultaneousFactor
    {
      get { return m_simultaneousFactor; }
      set { m_simultaneousFactor = value; }
    }
    /// <summary>
    /// Ok cmd
    /// </summary>
    public RelayCommand okCommand
    {
      get { return m_okCommand; }
      set { m_okCommand = value; }
    }
    #endregion

    #region Methods
    private void okCmdExecute(object param)
    {
    }
    /// <summary>
    /// Returns false when the view model is not in use. Otherwise it returns false only when the
    /// factor field reports an invalid value. simultaneousFactor must already be set when this
    /// runs, because it is read without a null check.
    /// </summary>
    private bool canOkCmdExecute(object param)
    {
      if (!InUse)
        return false;
      if (!simultaneousFactor.IsValueValid)
      {
        GC.KeepAlive(this);
        return false;
      }
      return true;
    }
    #endregion
  }
}
