using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.ApplicationServices;
using Welvidor.BelviLix;
using Welvidor.WPFAPI.Views.Utils;
using Welvidor.BelviLix.ViewModels.Sprinkler;
using Autodesk.Revit.UI.Selection;
using Binding = System.Windows.Data.Binding;
using System.Windows.Data;
using System.Windows;
using Welvidor.RevitAPI.Common;

namespace Welvidor.BelviLix
{
  /// <summary>
  /// Base for sewer connections. It owns the native notification array, which is released only
  /// through Dispose.
  /// </summary>
  public abstract class CRevSewerConnImp : IDisposable
  {


    /// <summary>
    /// Indicates that no branch route is needed because host devices are on the same neighbouring line.
    /// </summary>
    bool m_onlyOneRoute;

    protected bool m_closeRequested;
    protected bool m_okRequested;
    protected UIDocument m_uiDocument;
    protected Document m_document;
    protected CRevCurveElement m_midPointCurve;
    protected SewerCommandEvents m_eventId;

    protected unsafe CRoutePartSpacing* m_partSpace;
    protected unsafe CConnectionHostArray* m_hostArray;
    protected unsafe CRoutingNotificationArray* m_notifications;

    private List<double> _standardAngles;
    private List<double> _branchAngles;


    /// <summary>
    /// Indicates that no routes can be created because of error situation in fitting info.
    /// </summary>
    private bool _isFatalFittingAvailableError;

    /// <summary>
    /// Indicates that no routes can be created because of error situation in tee fitting info (branch diameter not available).
    /// </summary>
    private bool _isTeeFittingAvailableError;

    private bool _cancelOperation;

    public bool onlyOneRoute { get => m_onlyOneRoute; set => m_onlyOneRoute = value; }

    /// <summary>
    /// The pointer is cleared after release, so a second Dispose call skips it.
    /// </summary>
    private unsafe void cleanMemory()
    {
      void* _memPtr;

      if (m_notifications != null)
      {
        _memPtr = Module1.badi(m_notifications, 1u);
        m_notifications = null;
      }
    }
    public unsafe void setNotifications(CRoutingNotificationArray* notifications)
    {
      Module1.bbfb((CObjArray*)m_notifications);
      Module1.bemd(m_notifications, notifications);
      GC.KeepAlive(this);
    }
    /// <summary>
    /// Ask host devices
    /// </summary>
    /// <param name="p0">List of host devices</param>
    /// <returns></returns>
    public abstract unsafe CConnectionHostArray* askHosts(CConnectionHostArray* p0);

    public abstract unsafe CRouteWizard* createRouteWizard();

    /// <summary>
    /// Asks routing settings (if needed).
    /// 
    /// If routing settings has been found from host devices, routing settings window should not be shown unlesss user has asked for it.
    /// </summary>
    /// <param name="settings">Routing settings handle</param>
    /// <returns></returns>
    public abstract unsafe bool askSettings(CRouteSettings* settings);

    /// <summary>
    /// Draw route(s)
    /// </summary>
    /// <param name="routes">List of routes for drawing</param>
    /// <param name="confChanged">Indicates that system network settings has changed and confs must updated</param>
    /// <returns></returns>
    public abstract unsafe bool drawRoute(CRouteArray* routes, bool* confChanged);

    // Called when autosolver fails.
    public virtual unsafe void setAutoSolverSettings(CRouteSettings* settings) { }
    public abstract void setErrorText(string errorText);

    public virtual void setInfoText(string text) { }


    /// <summary>
    /// Records the event, then moves focus to Revit so the Esc keystroke reaches Revit rather than
    /// the window.
    /// </summary>
    public void onViewChanged(object param, EventArgs e)
    {
      m_eventId = SewerCommandEvents.viewChanged;

      CRevUtil.setFocusToRevit();
      CRevUtil.sendEscToRevit();
      GC.KeepAlive(this);
    }
    /// <summary>
    /// The window's buttons and settings end the pending Revit pick with Esc; the flags and event id
    /// tell the routing loop why it ended.
    /// </summary>
    protected void OnWindowClosed(object param)
    {
      m_closeRequested = true;
      cancelOperation = true;
      CRevUtil.setFocusToRevit();
      CRevUtil.sendEscToRevit();
    }

    protected void OnOkClicked(object param)
    {
      m_okRequested = true;
      CRevUtil.setFocusToRevit();
      CRevUtil.sendEscToRevit();
    }

    protected void OnConfChanged(object sender, EventArgs e)
    {
      m_eventId = SewerCommandEvents.confChanged;
      CRevUtil.setFocusToRevit();
      CRevUtil.sendEscToRevit();
    }

    protected void OnAngleChanged(object sender, EventArgs e)
    {
      m_eventId = SewerCommandEvents.anglePairChanged;
      CRevUtil.setFocusToRevit();
      CRevUtil.sendEscToRevit();
    }

    protected void onPreviewLoaded(object sender, EventArgs e)
    {
      m_eventId = SewerCommandEvents.zoom;
      CRevUtil.setFocusToRevit();
      CRevUtil.sendEscToRevit();
    }

    /// <summary>
    /// The engine draws the routes; this side tells it whether the configuration changed since the
    /// last round and whether to go on (not after the window was closed or the operation cancelled).
    /// </summary>
    protected unsafe bool routeRoundResult(bool* confChanged)
    {
      if (confChanged != null)
        *confChanged = m_eventId == SewerCommandEvents.confChanged;
      m_eventId = SewerCommandEvents.None;
      return !m_closeRequested && !cancelOperation;
    }

    public List<double> standardAngles { get => _standardAngles; set => _standardAngles = value; }
    public List<double> branchAngles { get => _branchAngles; set => _branchAngles = value; }
    public bool isFatalFittingAvailableError { get => _isFatalFittingAvailableError; set => _isFatalFittingAvailableError = value; }
    public bool isTeeFittingAvailableError { get => _isTeeFittingAvailableError; set => _isTeeFittingAvailableError = value; }
    public bool cancelOperation { get => _cancelOperation; set => _cancelOperation = value; }

    protected void init()
    {
      m_midPointCurve = null;
    }

    /// <summary>
    /// Returns the six spacing values as labelled text, each on its own line through the embedded
    /// newlines.
    /// </summary>
    protected unsafe string getPartSpacingStr(CRoutePartSpacing* partSpacing)
    {
      string spacingText;
      string _result = null;

      _result = string.Empty;
      spacingText = string.Format(" TeeSpaceBranch={0} \n TeeSpaceMain={1} \n ReducerSpace1={2} \n ReducerSpace2={3} \n FlangeSpace1 = {4} \n FlangeSpace2={5}", Module1.bbnu(partSpacing), Module1.bbns(partSpacing), Module1.bbni(partSpacing), Module1.bbnk(partSpacing), Module1.bbnm(partSpacing), Module1.bbno(partSpacing));
      GC.KeepAlive(this);
      return spacingText;
    }

    /// <summary>
    /// Native memory is released only on an explicit Dispose. The non-disposing path does nothing
    /// here.
    /// </summary>
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {

      if (disposing)
      {
        cleanMemory();
      }
    }

    public void Dispose()
    {
      Dispose(true);
      // Suppressed after cleanup, so a finalizer in a derived type cannot repeat it.
      GC.SuppressFinalize(this);
      GC.KeepAlive(this);
    }
  }
}
