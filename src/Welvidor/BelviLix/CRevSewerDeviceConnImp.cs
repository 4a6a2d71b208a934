/*
 * Device-to-pipe sewer connection that passes host devices through unchanged and returns a stored
 * terminal wizard as its route wizard. It forwards settings, error text, info text and autosolver
 * results to a view model, but only once createWindow has built that model. createWindow builds
 * the modeless window, its view model and a 3D preview exactly once, wiring their events back to
 * the base handlers that end the pending Revit pick. Dispose frees the native host array, settings
 * and part spacing, unhooks and disposes the preview, and then lets the base release its own
 * resources.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Data;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Common;
using Welvidor.WPFAPI.Views.Utils;
using Binding = System.Windows.Data.Binding;

namespace Welvidor.BelviLix
{
  public partial class CRevSewerDeviceConnImp : CRevSewerConnImp
  {
    /// <summary>
    /// Fields below are shared with subclasses; the native pointers are freed only through
    /// cleanMemory.
    /// </summary>
    protected CRevConnector m_selectedDeviceConnector;
    protected unsafe CSewerPointRouteWizard* m_terminalWizard;
    protected unsafe CRouteSettings* m_settings;
    protected SewerConnectionWindow m_sewerWnd;
    protected CRevSewerDeviceConnectionVM m_sewerVm;
    /// <summary>
    /// A single id for all instances in the process, so every window built by createWindow uses the
    /// same configuration key.
    /// </summary>
    protected static string m_VmId;
    protected CRevPreviewControl m_previewController;
    protected PreviewControl m_previewCtrl;
    protected string m_errorText;


    private unsafe void cleanMemory()
    {
      void* _memPtr;

      if (m_hostArray != null)
      {
        _memPtr = Module1.azlp(m_hostArray, 1u);
        m_hostArray = null;
      }
      if (m_settings != null)
      {
        _memPtr = Module1.badj(m_settings, 1u);
        m_settings = null;
      }
      if (m_partSpace != null)
      {
        _memPtr = Module1.azlo(m_partSpace, 1u);
        m_partSpace = null;
      }
      // Unhooked only while the preview controller still exists, matching createWindow, which
      // subscribes after building the controller.
      if (m_sewerVm != null && m_sewerVm.previewVm != null && m_previewController != null)
      {
        m_sewerVm.previewVm.ViewChanged -= new EventHandler(onViewChanged);
      }
      if (m_previewController != null)
      {
        ((IDisposable)m_previewController).Dispose();
        m_previewController = null;
      }
    }

    /// <summary>
    /// Runs once per process before first use and fixes m_VmId to a new GUID string.
    /// </summary>
    static CRevSewerDeviceConnImp()
    {
      Guid _id;

      _id = Guid.NewGuid();
      m_VmId = _id.ToString();
    }
    /// <summary>
    /// Hosts are returned exactly as given, with no filtering or prompt.
    /// </summary>
    public override unsafe CConnectionHostArray* askHosts(CConnectionHostArray* p0)
    {
      return p0;
    }

    public override unsafe CRouteWizard* createRouteWizard()
    {
      // Returns whatever m_terminalWizard holds, cast to the base wizard type; this is null if
      // nothing assigned it.
      return (CRouteWizard*)m_terminalWizard;
    }

    /// <summary>
    /// The window's choices (once it exists) go into the engine's settings.
    /// </summary>
    public override unsafe bool askSettings(CRouteSettings* settings)
    {
      // Before the window exists, the engine's settings are left untouched and the result reflects
      // only whether the operation was cancelled.
      if (m_sewerVm == null)
        return !cancelOperation;
      return m_sewerVm.getRoutingSettings(settings);
    }

    public override unsafe bool drawRoute(CRouteArray* routes, bool* confChanged)
    {
      // Nothing is drawn here; the base only reports confChanged and whether routing should go on.
      return routeRoundResult(confChanged);
    }

    /// <summary>
    /// Text sent before createWindow has built the view model is dropped.
    /// </summary>
    public override void setErrorText(string errorText)
    {
      if (m_sewerVm != null)
      {
        m_sewerVm.setErrorText(errorText);
      }
      GC.KeepAlive(this);
    }
    public override void setInfoText(string text)
    {
      if (m_sewerVm != null)
      {
        m_sewerVm.setInfoText(text);
      }
      GC.KeepAlive(this);
    }

    // Called when autosolver fails.
    public override unsafe void setAutoSolverSettings(CRouteSettings* settings)
    {
      if (m_settings != null)
      {
        Module1.bemz(m_settings, settings);
      }

      if (m_sewerVm != null)
      {
        m_sewerVm.setAutoSolverSettings(settings);
      }
      GC.KeepAlive(this);
    }
    protected unsafe void createWindow(CRevConnector deviceConn, CRevDetailedElement curvePartElem, CRevConnector fittingConn)
    {
      WindowConfiguration _winConfiguration = null;

      // A second call keeps the existing window and view model untouched.
      if (m_sewerWnd != null)
      {
        GC.KeepAlive(this);
        return;
      }

      m_sewerWnd = new SewerConnectionWindow();
      m_sewerWnd.CancelAction = new Action<object>(OnWindowClosed);
      m_sewerWnd.OkAction = new Action<object>(OnOkClicked);


      // The view model is created before the preview because the preview controller takes its
      // previewVm; init needs m_settings to be set first.
      m_sewerVm = new CRevSewerDeviceConnectionVM(m_document);


      // Handle check box activation events
      m_sewerVm.confChanged += new EventHandler(OnConfChanged);
      m_sewerVm.angleChanged += new EventHandler(OnAngleChanged);

      m_sewerVm.initBranchAngles(branchAngles);

      m_sewerVm.init(m_settings, deviceConn, curvePartElem, fittingConn);


      m_previewController = new CRevPreviewControl(m_document, m_sewerWnd, m_sewerVm.previewVm, true);
      var rvtView3Ds = Welvidor.RevitAPI.Element.ElementIter.ViewInstances(m_document, BuiltInCategory.OST_Views , ViewType.ThreeD);
      m_previewController.createViewList(rvtView3Ds);


      // The preview shows only pipes, pipe fittings, plumbing fixtures and pipe accessories, and
      // no section box elements are kept from before.
      m_previewController.sectionBoxElements.Clear();

      m_previewController.previewCategories = new List<Autodesk.Revit.DB.BuiltInCategory>();
      m_previewController.previewCategories.Add(BuiltInCategory.OST_PipeCurves);
      m_previewController.previewCategories.Add(BuiltInCategory.OST_PipeFitting);
      m_previewController.previewCategories.Add(BuiltInCategory.OST_PlumbingFixtures);
      m_previewController.previewCategories.Add(BuiltInCategory.OST_PipeAccessory);

      WindowConfigurationFLags flags = WindowConfigurationFLags.LeftRightBottomFlag;

      _winConfiguration = WindowConfiguration.Create(m_sewerVm, m_VmId, flags);

      // The window is modeless, so Revit stays interactive while it is open; preview events are
      // hooked only after it is shown.
      WindowManager.Instance.ShowModelessWindow(m_sewerWnd, _winConfiguration);

      m_sewerVm.previewVm.ViewChanged += new EventHandler(onViewChanged);
      m_previewController.delayedPreviewLoaded += onPreviewLoaded;

      m_previewController.initViewForConnectionTool();

      GC.KeepAlive(this);

    }
    /// <summary>
    /// Own cleanup runs first, and the finally block makes sure the base is disposed even if that
    /// cleanup throws; the finalizer path passes false straight to the base.
    /// </summary>
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
        try
        {
          cleanMemory();
        }
        finally
        {
          base.Dispose(true);
        }
      }
      else
      {
        base.Dispose(false);
      }
    }
  }
}
