namespace Welvidor.BelviLix
{
  using System;
  using Autodesk.Revit.DB;
  using Autodesk.Revit.DB.Structure;
  using Welvidor.BelviLix.GUI.Views;
  using Welvidor.BelviLix.ViewModels;
  using Welvidor.RevitAPI.Element;
  using Welvidor.WPFAPI.Views.Utils;
  /// <summary>
  /// Class to install fittings
  /// </summary>
  public abstract class CRevInstallFitting : IDisposable
  {
    #region Members
    /// <summary>
    /// Unique id to create viewmodel
    /// </summary>
    protected static string m_VmId;

    /// <summary>
    /// Member variable holding data for install fitting dialog
    /// </summary>
    protected CRevInstallFittingVM m_installFittingVM;

    /// <summary>
    /// Document pointer
    /// </summary>
    protected Document m_doc;

    /// <summary>
    /// Part type pointer
    /// </summary>
    protected PartType m_ptype;

    /// <summary>
    /// Created fitting
    /// </summary>
    protected CRevElement m_createdFitting;

    /// <summary>
    /// Product license type
    /// </summary>
    protected int m_licenseType;

    /// <summary>
    /// Curve updater
    /// </summary>
    protected CRevUpdater m_curveUpdater;

    #endregion

    /// <summary>
    /// Static constructor
    /// </summary>
    static CRevInstallFitting()
    {
      // Get unique id for VM in order to get correct settings
      Guid id = Guid.NewGuid();
      // A unique id per load keeps this dialog's view-model settings separate.
      m_VmId = id.ToString();
    }
    
    /// <summary>
    /// Align and connect created fitting to created reference fittin or curve
    /// </summary>
    /// <param name="elem">Created fitting</param>
    /// <param name="referenceCurve">Reference fitting or curve</param>
    /// <returns>Succeeded or not</returns>
    protected abstract bool alignAndConnect(CRevElement elem, CRevCurveElement referenceCurve);

	  /// <summary>
	  /// Constructor
	  /// </summary>
	  /// <param name="doc">Document pointer</param>
	  /// <param name="ptype">Part type pointer</param>
    public CRevInstallFitting(Document doc, PartType ptype, CRevUpdater updater)
    {
      m_curveUpdater = updater;
      m_doc = doc;
      m_ptype = ptype;
      m_createdFitting = null;
      m_licenseType = (int)CRevPermissions.LicenceType.NORMAL;
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="doc">Document pointer</param>
    /// <param name="ptype">Part type pointer</param>
    public CRevInstallFitting(Document doc, PartType ptype)
    {
      // This constructor leaves the curve updater null, so install skips setting product locking.
      m_doc = doc;
      m_ptype = ptype;
      m_createdFitting = null;
      m_licenseType = (int)CRevPermissions.LicenceType.NORMAL;
    }

	#region Methods
	/// <summary>
	/// Property for create fitting
	/// </summary>
	public CRevElement createdFitting
    {
       get
       {
          return m_createdFitting;
       }
    }

    
    /// <summary>
    /// Gets link for curve updater
    /// </summary>
    public CRevUpdater curveUpdater
    {
       get
       {
          return m_curveUpdater;
       }
    }
    #endregion

    #region Functions

    /// <summary>
    /// Init view model and prepare it for dialog
    /// </summary>
    /// <param name="referenceCurve">Reference curve</param>
   /// <returns>Succeeded or not</returns>
    protected virtual bool initDialog(CRevCurveElement referenceCurve)
    {
      m_installFittingVM.init();
      GC.KeepAlive(this);
      return true;
    }
    
    /// <summary>
    /// Create install fitting dialog
    /// </summary>
    /// <returns>Window base</returns>
    protected WindowBase createDialogWindow()
    {
      return new InstallFittingWindow();
    }

    /// <summary>
    /// Does the actual install
    /// </summary>
    /// <param name="startingPoint">Point where fitting is installed</param>
    /// <param name="referenceCurve">Reference curve or fitting</param>
    /// <param name="lockProduct">Lock identical elements</param>
	  protected void install(XYZ startingPoint, CRevCurveElement referenceCurve, bool lockProduct)
	  {
      Transaction t = null;
      FamilyInstance inst = null;
      CRevElement instElem = null;
      CRevCurveUpdater curveUpdater = null;

     
      // The selected type must be a FamilySymbol id in this document, otherwise the cast throws.
      FamilySymbol symbol = (FamilySymbol)m_doc.GetElement(this.m_installFittingVM.selectedType);
      
      using (Transaction t1 = new Transaction(m_doc, "Create instance"))
      {
         t = t1;

         // Create instance
         t.Start();
         // Creation is committed on its own before insulation and alignment; if alignment fails
         // the second stage is rolled back and the created instance is deleted again.
         inst = m_doc.NewFamilyInstance(startingPoint, symbol, referenceCurve.level, StructuralType.NonStructural);
         t.Commit();

         // Insulation if needed
         t.Start();
         // Insulation is added only when the reference curve has an insulation series set.
         if (!string.IsNullOrEmpty(referenceCurve.iSerie))
         {
           double thickness = 0.0;
            thickness = referenceCurve.findInsulationThicknessFor(referenceCurve.iSerie);
            CRevUtil.insulate((Element)inst, thickness, referenceCurve.iSerie, referenceCurve.objectStatus, referenceCurve.objectStatusDescription);
         }
      
         instElem = new CRevElement(m_doc, inst.Id);
         if (this.curveUpdater != null)
         {
           curveUpdater = (CRevCurveUpdater)this.curveUpdater;
           // The lock flag is set on the updater before alignment, so changes triggered by the
           // connection already see it.
           curveUpdater.lockProduct = lockProduct;
         }

         // The created fitting is recorded before alignment and cleared again when
         // alignment fails and the second stage is rolled back.
         m_createdFitting = instElem;

         // Align and connect
         if (!this.alignAndConnect(instElem, referenceCurve))
         {
            // Something is wrong, roll back
            t.RollBack();
            t.Start();
            m_doc.Delete(inst.Id);
            t.Commit();
            m_createdFitting = null;
            GC.KeepAlive(this);
            return;
         }

         // Both insert and align is done
         t.Commit();
      }
    
      GC.KeepAlive(this);
	  }

    /// <summary>
    /// Dispose this object
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Dispose this object
    /// </summary>
    /// <param name="disposing">Hae we CLR or application initiated Dispose request</param>
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Release managed resources
      }
      else
      {
        // Release unmanaged resources
      }
    }
    #endregion
  }
}
