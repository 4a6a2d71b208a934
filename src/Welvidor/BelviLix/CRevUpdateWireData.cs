using System;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Linq;

namespace Welvidor.BelviLix
{
  using Autodesk.Revit.DB ;
  using Autodesk.Revit.DB.Electrical ;

  using RevitTransaction = Autodesk.Revit.DB.Transaction;
 
  using Welvidor.RevitCommonUtils;

  
  /// <summary>
  /// Holds the element selection and the wire-count threshold used by the wire data update.
  /// </summary>
  public partial class CRevUpdateWireData : CRevUpdateParameters, IDisposable
  {
    private List< Element> m_preselectedElementList=null;
    
        /// <summary>
        /// This variable is used to identify the range of wire elements to be checked from the total number of wire elements taken from
        /// its property - preselectedElementList (and as well as from m_considerableElementList (in 2017))
        /// wires with the total range of - >=500 will be operated in the new logic 
        /// to get the quick processing time 
        /// and wires with the total range of - &lt;500 will be operated in the old logic (to avoid the risk of impacts )
        /// currently checking with the range >= 500
        /// </summary>
    private int m_wireRangeToBeChecked =0;

    private void releaseManagedResources()
    {
    }

    public List< Element> preselectedElementList
    {
      get { return m_preselectedElementList; }
      set { m_preselectedElementList = value; }
    }
    /// <summary>
    /// Threshold compared with the number of wires. By the field's own note, 500 or more selects
    /// the faster path.
    /// </summary>
    public int range
    {
      get
      {
        return this.m_wireRangeToBeChecked;
      }
      set { this.m_wireRangeToBeChecked = value; }
    }

    #region  IDisposable implementation

    /// <summary>
    /// Dispose method. Called when the object is disposed.
    /// </summary>
    protected virtual void Dispose(bool disposing) 
    {
      if (disposing)
      {
        releaseManagedResources();
      }
    }
    /// <summary>
    /// Dispose method. May be called explicitely
    /// </summary>
    public void Dispose()
    {
      this.Dispose(true);
      System.GC.SuppressFinalize(this);
      System.GC.KeepAlive(this);
    }

    #endregion IDisposable implementation
    
  }
  
}
