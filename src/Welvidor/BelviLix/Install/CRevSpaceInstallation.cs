/*
 * Installs air terminals into a Revit space. It searches product families from the active product
 * source, shows a floating toolbar for choosing the selection mode, runs a preview control, and
 * writes the space's design air flow. searchProducts sets currentTerminalCount and
 * enableSoundDataFilter before each filteredProducts call, and passes this object as the filter
 * provider; initProductSearchFilters reads those two properties. Revit model changes are wrapped
 * in short transactions on m_document. Dispose frees the native boundary array, unhooks the
 * preview event, and disposes the view model and preview controller.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Interfaces;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Views.Utils;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.WPFAPI.Utils;
using Welvidor.RevitAPI.Geometry;
using Welvidor.RevitAPI.Element;
using QProductBrowse.Common;

namespace Welvidor.BelviLix.Install
{
  using System;
  using System.Windows;

  public class CRevSpaceInstallation :
    IUnitDecimals, IRevProductSearchFilterProvider, IDisposable
  {
    CRevSpace space
    {
      get;
      set;
    }
    /// <summary>
    /// Does nothing unless a space is set and may be edited. The system type starts as supply air
    /// and becomes return or exhaust air when the active product's part class is the return or
    /// extract air terminal class.
    /// </summary>
    void setAirFlowOfSpace()
    {
      if (space != null && ElementBase.PermissionToEditElement(m_document, space.ElemID) == true)
      {
        var systemType = Autodesk.Revit.DB.Mechanical.DuctSystemType.SupplyAir;
        if (m_prManager.activeSource.activeProduct.classification.partClassId == CQpd.partClassId.DM_RETURN_AIR_TERMINAL)
          systemType = Autodesk.Revit.DB.Mechanical.DuctSystemType.ReturnAir;
        else if (m_prManager.activeSource.activeProduct.classification.partClassId == CQpd.partClassId.DM_EXTRACT_AIR_TERMINAL)
          systemType = Autodesk.Revit.DB.Mechanical.DuctSystemType.ExhaustAir;
        // Revit only accepts model changes inside an open transaction.
        using (Transaction t = new Transaction(m_document, "Set design air flow"))
        {
          t.Start();
          space.setDesignAirFlow(systemType, specifiedAirFlow, Autodesk.Revit.DB.UnitTypeId.LitersPerSecond);
          t.Commit();
        }
      }
    }
    /// <summary>
    /// The window is owned by the add-in's main window and placed at the top-left corner of the
    /// active view's scaled rectangle. The three mode buttons share one command, and the close
    /// button has its own.
    /// </summary>
    void showToolbar()
    {
      IntPtr winHwnd = GalbeFenModule.activeAddIn.WindowHandle;
      m_toolWnd = new ToolWindow(winHwnd);
      var rect = CRevView.activeView(m_document).uiView(m_uiDocument).GetWindowRectangle().GetScaledRectangle();
      m_toolWnd.Top = rect.Top;
      m_toolWnd.Left = rect.Left;
      m_toolVM = new CRevToolBarVM(CRevString.localStr(64060, "Selection mode"), "SpaceInstallationTypeTemplate");
      Action<object> closeCmd = new Action<object>(onToolbarUserClose);
      Action<object> modeCmd = new Action<object>(onToolbarSelectionModeChange);
      RelayCommand modeRelayCommand = new RelayCommand(modeCmd);
      RelayCommand closeRelayCommand = new RelayCommand(closeCmd);
      m_toolVM.AddButton(new CRevToolBarButtonVM((int)SpaceInstallationType.space, modeRelayCommand));
      m_toolVM.AddButton(new CRevToolBarButtonVM((int)SpaceInstallationType.directionalNorth, modeRelayCommand));
      m_toolVM.AddButton(new CRevToolBarButtonVM((int)SpaceInstallationType.noDirectional, modeRelayCommand));
      m_toolVM.CloseButton = new CRevToolBarButtonVM(0, closeRelayCommand);
      // Highlights the button for the stored mode, so the toolbar opens showing the last mode
      // chosen.
      m_toolVM.ButtonById((int)m_installationType).StaticState = true;
      WindowManager.Instance.ShowModelessWindow(m_toolWnd, m_toolVM);
    }
    /// <summary>
    /// The flag is true here and false on close, so the two paths that send Escape to Revit can be
    /// told apart.
    /// </summary>
    void onToolbarSelectionModeChange(object param)
    {
      m_toolbarSelChange = true;
      m_installationType = (SpaceInstallationType)m_toolVM.SelectedButtonId();
      CRevUtil.sendEscToRevit();
      CRevUtil.setFocusToRevit();
    }
    void onToolbarUserClose(object param)
    {
      m_toolbarSelChange = false;
      CRevUtil.sendEscToRevit();
    }

    int currentTerminalCount { get; set; }
    bool enableSoundDataFilter { get; set; }

    public virtual bool initProductSearchFilters(IRevProductSearch productSearch)
    {
      // Splits the total air flow evenly across the terminals; for example, 300 over 3 terminals
      // gives 100 each. Any filter the search rejects ends setup with false.
      double airFlow = m_vm.airFlow.Value / (double)currentTerminalCount;
      if (!productSearch.addFilter(4, 21, airFlow))
        return false;
      // Widens the view model range to half the minimum and one and a half times the maximum, so
      // 20 to 40 becomes 10 to 60. The sound filter is added only inside this branch, and only
      // while enableSoundDataFilter is true.
      if (m_vm.pressureDropFilteringEnabled == true)
      {
        if (!productSearch.addFilter(5, 41,
          m_vm.minPressureDrop.Value * 0.5, m_vm.maxPressureDrop.Value * 1.5))
          return false;
        if (m_vm.soundLevelFilteringEnabled == true && enableSoundDataFilter == true)
        {
          if (!productSearch.addFilter(6,
            62, m_vm.maxSoundLevel.Value * 1.5))
            return false;
        }
      }
      return true;
    }

    Autodesk.Revit.DB.Document m_document;
    Autodesk.Revit.UI.UIDocument m_uiDocument;
    CRevProductManager m_prManager;
    CRevAirTerminalToSpaceVM m_vm;

    /// <summary>
    /// Unmanaged point array; dispose frees it when it is non-null.
    /// </summary>
    unsafe CGmPointArray* m_spaceBoundaries;

    Welvidor.RevitAPI.Geometry.CoordinateSystem coordinateSystem
    {
      get;
      set;
    }

    List<Element> m_tempInstances;

    Welvidor.BelviLix.Common.Data.CeilingGridData ceilingGridData
    {
      get;
      set;
    }

    double specifiedAirFlow
    {
      get;
      set;
    }

    /// <summary>
    /// If not all products are requested and the active variant has no pressure drop data, returns
    /// only the active product without searching.
    /// </summary>
    IList<IRevProductFamily> searchProducts(int terminalCount)
    {
      IList<IRevProductFamily> products = null;
      if (!m_vm.showAllProducts)
      {
        CRevAirTerminal airTerminal = m_prManager.activeSource.activeProduct.sizeData.activeVariant as CRevAirTerminal;
        if (!airTerminal.hasPressureDropData)
        {
          IList<IRevProductFamily> productFamilies = new List<IRevProductFamily>();
          productFamilies.Add(m_prManager.activeSource.activeProduct);
          return productFamilies;
        }
      }
      // These must be set before filteredProducts runs, because initProductSearchFilters reads
      // them through this provider.
      currentTerminalCount = terminalCount;
      enableSoundDataFilter = true;
      products = m_prManager.activeSource.filteredProducts(m_prManager.activeSource.activeProduct.classification.partClassId, this);
      // With sound filtering on, a second search runs without the sound filter. Families whose
      // first variant is an air terminal without sound generation data are appended, so they
      // appear alongside those that passed the sound limit.
      if (products != null && m_vm.soundLevelFilteringEnabled == true)
      {
        enableSoundDataFilter = false;
        var airTerminals = m_prManager.activeSource.filteredProducts(m_prManager.activeSource.activeProduct.classification.partClassId, this);
        if (airTerminals != null)
        {
          foreach (var family in airTerminals)
          {
            CRevAirTerminal terminal = family.sizeData.variants.FirstOrDefault() as CRevAirTerminal;
            if (terminal != null)
            {
              if (terminal.hasSoundGenerationData == true)
                continue;
              products.Add(family);
            }
          }
          return products;
        }
      }
      return products;
    }
    /// <summary>
    /// The transaction runs twice. The first pass builds the view list from the active view plus
    /// every 3D view. The temporary 3D view and its section box (the space, offset 500) are then
    /// set up outside a transaction, and the second pass sets the current view.
    /// </summary>
    void initPreviewControl()
    {
      using (Transaction t = new Transaction(m_document, "Init preview"))
      {
        t.Start();
        List<Autodesk.Revit.DB.View> views = new List<Autodesk.Revit.DB.View>();
        views.Add(m_document.ActiveView);
        views.AddRange(ElementIter.ViewInstances(m_document, BuiltInCategory.OST_Views, Autodesk.Revit.DB.ViewType.ThreeD));
        m_previewController.createViewList(views);
        t.Commit();

        m_previewController.createTemporary3DView();
        m_previewController.sectionBoxElements.Clear();
        m_previewController.toleranceOffset = 500;
        List<Element> elements = new List<Element>();
        elements.Add(space.space);
        m_previewController.sectionBoxElements.AddRange(elements);

        t.Start();
        m_previewController.setCurrentView(m_document.ActiveView.Id);
        t.Commit();

        // Hooked last, so view changes are forwarded only after the controller is ready; dispose
        // removes this handler.
        m_vm.previewVm.ViewChanged += new EventHandler(onPreviewChanged);
      }
    }
    /// <summary>
    /// Does nothing once no preview controller exists.
    /// </summary>
    void onPreviewChanged(object param, EventArgs e)
    {
      if (m_previewController != null)
      {
        using (Transaction t = new Transaction(m_document, "Update preview"))
        {
          t.Start();
          m_previewController.onViewChanged(param, e);
          t.Commit();
        }
      }
    }

    static QProductProperties.HostedProductProperties m_propHost = new QProductProperties.HostedProductProperties();
    static string m_VmId;

    CRevPreviewControl m_previewController;
    Autodesk.Revit.UI.PreviewControl m_previewCtrl;

    bool m_toolbarSelChange;
    CRevToolBarVM m_toolVM;
    ToolWindow m_toolWnd;
    /// <summary>
    /// Static, so the chosen mode carries over to later instances; it starts as space mode.
    /// </summary>
    static SpaceInstallationType m_installationType = SpaceInstallationType.space;

    /// <summary>
    /// Every step checks for null, so cleanup also works on a partly initialised instance. The
    /// preview handler is removed before the view model that raises it is disposed.
    /// </summary>
    unsafe void dispose()
    {
      QProductBrowse.Common.CUnits.current.unitDecimals = null;
      if (m_spaceBoundaries != null)
        global::Module1.azca(m_spaceBoundaries, 1u);
      if (m_vm != null)
      {
        if (m_vm.previewVm != null)
          m_vm.previewVm.ViewChanged -= new EventHandler(onPreviewChanged);
        ((IDisposable)m_vm).Dispose();
      }
      if (m_previewController != null)
        ((IDisposable)m_previewController).Dispose();
    }
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
        dispose();
    }
    /// <summary>
    /// Only the disposing path does any cleanup.
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
    /// <summary>
    /// Sets one identifier per process run, shared by every instance.
    /// </summary>
    static CRevSpaceInstallation()
    {
      m_VmId = System.Guid.NewGuid().ToString();
    }
  }
}
