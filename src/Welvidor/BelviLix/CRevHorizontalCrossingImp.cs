namespace Welvidor.BelviLix
{
  using System;
  using System.Diagnostics.CodeAnalysis;
  using System.Runtime.ExceptionServices;
  using Autodesk.Revit.DB;
  using Autodesk.Revit.DB.Plumbing;
  using Autodesk.Revit.DB.Structure;
  using Autodesk.Revit.UI;
  using Welvidor.BelviLix.Common.Element;
  using Welvidor.BelviLix.GUI.Views;
  using Welvidor.BelviLix.ViewModels;
  using Welvidor.RevitAPI.Element;
  using Welvidor.RevitCommonUtils;

  /// <summary>
  /// Class to manage crossing creation of horizontal crossings
  /// </summary>
  public partial class CRevHorizontalCrossingImp : CRevCrossingImp
  {
    #region Members

    /// <summary>
    /// Member variable holding viewmodel for dialog
    /// </summary>
    protected CRevCrossingVM m_crossingVm = null;

    /// <summary>
    /// Member veriable for dialog
    /// </summary>
    protected CrossingWindow m_crossingWnd = null;

    /// <summary>
    /// Preview controller
    /// </summary>
    protected CRevPreviewControl m_previewController;
    #endregion

    /// <summary>
    /// Member variable holding actual VM id
    /// </summary>
    protected static string m_VmId;

    #region Constructor

    /// <summary>
    /// Static constructor
    /// </summary>
    static CRevHorizontalCrossingImp()
    {
      // Get unique id for VM in order to get correct settings
      Guid id = Guid.NewGuid();
      // A fresh id for each process load keeps this command's view-model settings separate from
      // other crossing commands.
      m_VmId = id.ToString();
    }


    /// <summary>
    /// Initializes a new instance of the CRevHorizontalCrossingImp class.
    /// </summary>
    /// <param name="uiDoc">UIDocument</param>
    public CRevHorizontalCrossingImp(UIDocument uiDoc)
      : base(uiDoc)
    {
    }

    #endregion

    /// <summary>
    /// Finalize and release resources
    /// </summary>
    /// <param name="disposing">Have we CLR or application initiated GC request.</param>
    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        try
        {
          if ((m_crossingVm != null) && (m_crossingVm.previewVm != null))
          {
            // The handler is unsubscribed before the preview is disposed, so view changes can no
            // longer reach a disposed controller.
            m_crossingVm.previewVm.ViewChanged -= this.onViewChanged;
          }

          if (m_previewController != null)
          {
            m_previewController.Dispose();
            m_previewController = null;
          }
        }
        finally
        {
          // Base disposal runs in finally, so it still happens if the cleanup above throws.
          base.Dispose(true);
        }
      }
      else
      {
        base.Dispose(false);
      }
    }

    /// <summary>
    /// Initialize operation
    /// </summary>
    public override void init()
    {
      m_crossingWnd = null;
      base.init();
    }

    /// <summary>
    /// The crossing settings come from the dialog; the engine goes on unless it was closed or
    /// cancelled.
    /// </summary>
    public override unsafe bool askSettings(CRouteSettings* settings)
    {
      return !m_closeRequested && !cancelOperation;
    }

    public override unsafe bool drawRoute(CRouteArray* route, bool* confChanged)
    {
      return routeRoundResult(confChanged);
    }

    /// <summary>
    /// Finish operation and do some cleanup 
    /// </summary>
    public override void finishCommand()
    {
      // Delete last temporary view if exist
      if (m_previewController != null)
      {
        // The temporary preview view is removed on finish, so it does not remain in the model
        // after the command.
        m_previewController.deleteTemporary3DView();
      }

      this.deleteClickPointCircle(true);
    }
    /// <summary>
    /// Called when an error occurs in CrossingCid and message needs to be shown for the user.
    /// </summary>
    /// <param name="msg">The error message to be shown</param>
    public override void setErrorMessage(string msg)
    {
      // This depends on the view model already existing; it is not created here.
      m_crossingVm.setErrorMessage(msg);
      GC.KeepAlive(this);
    }
  }
}
