/*
 * Sprinkler branch connection tool built on the pipe connection base. It accepts only devices in
 * wet fire protection systems, takes the pipe size and MEP system from device connectors, and
 * records every element it creates in dictionaries keyed by element id. Those records let it hide
 * untouched network elements in the preview, join a created flex curve to a pipe, and recognise
 * already-connected pipes by their saved open connector positions. Messages from the operation
 * result go to the smart connection view model, which has to exist first. Dispose frees the native
 * settings and the preview, then the base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.ApplicationServices;
using Welvidor.BelviLix;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.WPFAPI.Views.Utils;
using Welvidor.BelviLix.ViewModels.Sprinkler;
using Autodesk.Revit.UI.Selection;
using Binding = System.Windows.Data.Binding;
using System.Windows.Data;
using System.Windows;
using Welvidor.RevitAPI.Common;

namespace Welvidor.BelviLix
{

  public partial class CRevSprinklerConnectionImp : CRevPipeConnImp
  {

    protected unsafe CNetworkRouteWizard* m_networkRouteWizard;
    protected Int64 m_branchPipeId;
    /// <summary>
    /// Every element this tool created, keyed by numeric element id; hideElements leaves these
    /// visible.
    /// </summary>
    protected Dictionary<long, Element> m_allCreatedElements;
    /// <summary>
    /// Created MEP curves keyed by Id64, where the first entry for an id wins; connectFlexPipeTo
    /// searches these for a flex curve.
    /// </summary>
    protected Dictionary<long, CRevCurveElement> m_createdCurves;
    protected CRevOperationResult m_results;
    static string m_VmId;

    private unsafe CRouteSettings* m_settings;
    private CommandEvents m_eventId;

    private bool m_closeRequested;
    private bool m_okRequested;
    private SmartConnectionWindow m_smartWnd;

    private CRevPreviewControl m_previewController;
    private PreviewControl m_previewCtrl;
    private bool m_executeStatus;

    bool m_isSetBasicSettings;

    CRevCurveType selectedFlexPipeType;
    CRevSmartConnectionVM m_smartVm;

    private List<XYZ> m_openConnectorsLoc; // saved open connectors locations for flex curve checking

    private SprinklerConnectionType m_branchConnectionType;

    /// <summary>
    /// Runs once per process, so all instances share the same m_VmId.
    /// </summary>
    static CRevSprinklerConnectionImp()
    {
      Guid _id;

      _id = Guid.NewGuid();
      m_VmId = _id.ToString();
    }

    public unsafe CRevSprinklerConnectionImp(UIDocument uiDdoc)
        : base(uiDdoc)
    {
      // If any assignment throws, constructed stays false and the base is disposed before the
      // exception propagates; m_openConnectorsLoc has to exist before saveOpenConnectionsLocation
      // runs.
      bool constructed = false;
      try
      {
        m_networkRouteWizard = null;
        m_isSetBasicSettings = false;
        m_openConnectorsLoc = new List<XYZ>();
        constructed = true;
      }
      finally
      {
        if (!constructed)
          base.Dispose(true);
      }
    }

    /// <summary>
    /// Always returns a null wizard.
    /// </summary>
    public override unsafe CRouteWizard* createRouteWizard()
    {
      CRouteWizard* rw = null;

      return rw;
    }

    protected void setErrorMessage()
    {

      StringBuilder errors = null;

      errors = null;
      // For a Failed result, each message goes on its own line, so messages "A" and "B" become
      // "A\nB\n"; any other result clears the shown text with an empty string.
      if (m_results.overAllResult == CRevOperationResult.OperationResultCode.Failed)
      {
        errors = new StringBuilder();
        using (IEnumerator<CRevResultMessage> iterator = m_results.GetEnumerator())
        {
          while (iterator.MoveNext())
          {
            CRevResultMessage msg = null;

            msg = iterator.Current;

            errors.AppendLine(msg.message);
          }
        }
        setErrorMessage(errors.ToString());
      }
      else
      {
        setErrorMessage(string.Empty);
      }


    }
    public void setErrorMessage(string errorText)
    {

      // Dereferences m_smartVm with no null check, so both overloads need the view model to be
      // set.
      m_smartVm.setErrorMessage(errorText);
      GC.KeepAlive(this);
    }


    /// <summary>
    ///  Gets the list of allowed system classifications for system devices (MEP system)
    /// </summary>
    /// <returns>List of system classifications</returns>
    public override List<MEPSystemClassification> allowedDeviceSystemClassifications()
    {
      List<MEPSystemClassification> _result = null;

      _result = new List<MEPSystemClassification>();

      // Only wet fire protection is allowed, and a new list is built on each call.
      _result.Add(MEPSystemClassification.FireProtectWet);


      GC.KeepAlive(this);
      return _result;
    }

    public static bool allowedElement(Element element)
    {
      // The wrapper is disposed when the switch returns; part types 6, 8, 21 and 22 are rejected
      // and every other part type is allowed.
      using (CRevElement revElement = new CRevElement(element))
      {
        CRevDetailedElement detailedElement = CRevElementFactory.instance.createDetailedElement(revElement.element);

        switch (detailedElement.partType)
        {
          case 6:
          case 8:
          case 21:
          case 22:
            return false;
        }
        return true;
      }
    }

    public static List<Element> getCurveElements(List<Element> elements)
    {
      // Keeps only MEPCurve instances, in input order, typed back as Element.
      return elements.OfType<MEPCurve>().OfType<Element>().ToList();
    }

    protected bool updeteToFlexPipes()
    {

      CRevRigidToFlex network = null;

      network = null;
      // Returns false with no changes when flex pipes are off or no flex type is chosen; otherwise
      // it returns true even if no device produced a network.
      if (!m_smartVm.useFlexPipe || m_smartVm.getSelectedFlexPipeType() == null)
      {
        GC.KeepAlive(this);
        return false;
      }

      foreach (CRevProductElement device in m_devices)
      {
        // Reset for each device, so the network from the previous device is not deleted a second
        // time.
        network = null;

        updeteToFlexPipe(ref network, device);
        if (network != null)
        {
          network.deleteFromDocument();
        }

      }

      GC.KeepAlive(this);
      return true;
    }




    /// <summary>
    ///  Gets pipe data (diameter and mep system) from host devices 
    /// </summary>
    /// <param name="devices">Host devices</param>
    /// <param name="systemClassification">System classification</param>
    /// <param name="pipe_size_mm">Pipe size (in mm)</param>
    /// <param name="system">MEP system</param>
    protected override unsafe void getPipeDataFromDevices(List<CRevProductElement> devices, int systemClassification, double* pipe_size_mm, ref MEPSystem system)
    {
      CRevConnector selectedConnector = null;
      CRevConnector connector = null;
      double selectedSize = 0.0;

      selectedConnector = null;
      connector = null;

      selectedSize = 0.0;

      // The largest connector diameter wins, and the comparison is strict, so for 15, 20 and 20 mm
      // the first 20 mm connector is kept; system is overwritten by each connector that has one,
      // and then by the chosen connector's system.
      foreach (CRevProductElement device in devices)
      {
        // Get connector
        connector = targetConnector(device, systemClassification);

        if ((bool)connector)
        {

          if (connector.size.Diameter > selectedSize)
          {
            selectedSize = connector.size.Diameter;
            selectedConnector = connector;
          }

          // Get MEP system from connector
          if (connector.connector.MEPSystem != null)
          {
            system = connector.connector.MEPSystem;
          }
        }
      }

      *pipe_size_mm = selectedConnector.size.Diameter;

      // Get MEP system from connector
      if (selectedConnector.connector.MEPSystem != null)
      {
        system = selectedConnector.connector.MEPSystem;
      }
      GC.KeepAlive(this);
    }


    // returns max reducer spaces from all device connector diameters and the pipe_size_mm
    protected double getMaxReducerSpaceWithDevices(List<CRevProductElement> devices, int systemClassification, double pipe_size_mm, CRevCurveType curveType)
    {
      double reducerSpaceWithDevice, connDiameter, maxReducerSpaceWithDevice;
      Dictionary<double, double> diameterSizeList = null;
      DimensionData sizeData, deviceConnSizeData = null;
      CRevProductElement device;
      CRevConnector connector;

      device = null;
      connector = null;
      sizeData = null;
      diameterSizeList = new Dictionary<double, double>();
      maxReducerSpaceWithDevice = 0.0;


      // The pipe size is the fixed first side of every reducer lookup.
      deviceConnSizeData = new DimensionData(pipe_size_mm);

      foreach (CRevProductElement device_0 in devices)
      {
        double existingReducerSpace = 0.0;

        device_0.refreshOnDemand();
        connector = targetConnector(device_0, systemClassification);
        if (!(bool)connector)
          continue;
        existingReducerSpace = 0.0;
        // Rounded to four decimals so that near-equal diameters share one dictionary entry and
        // need only one lookup.
        connDiameter = Math.Round(connector.size.Diameter, 4);
        // Diameters equal to the pipe size, or already measured, are skipped. For example, a 32
        // pipe with devices at 20, 20 and 25 looks up 32 to 20 and 32 to 25 once each and returns
        // the larger; if all devices match 32, the result is 0.
        if (pipe_size_mm != connDiameter && !diameterSizeList.TryGetValue(connDiameter, out existingReducerSpace))
        {
          sizeData = new DimensionData(connDiameter);
          reducerSpaceWithDevice = curveType.maxReducerSpace(deviceConnSizeData, sizeData);
          diameterSizeList.Add(connDiameter, reducerSpaceWithDevice);
          if (reducerSpaceWithDevice > maxReducerSpaceWithDevice)
            maxReducerSpaceWithDevice = reducerSpaceWithDevice;

        }
      }
      GC.KeepAlive(this);
      return maxReducerSpaceWithDevice;


    }
    protected void addCurve(CRevCurveElement element)
    {
      CRevCurveElement curveElement = null;

      // Null or invalid curves are ignored, and a later curve with an Id64 already present leaves
      // the first one in place.
      if (element == null || !element.isValid)
      {
        GC.KeepAlive(this);
        return;
      }

      curveElement = null;
      if (!m_createdCurves.TryGetValue(element.Id64, out curveElement))
      {
        m_createdCurves.Add(element.Id64, element);
      }

      GC.KeepAlive(this);
    }
    protected void addElement(Element element)
    {
      Element el = null;

      if (element == null || !element.IsValidObject)
      {
        GC.KeepAlive(this);
        return;
      }

      // MEP curves go into both dictionaries, while other elements go only into
      // m_allCreatedElements; duplicates keep the first element.
      if (element is MEPCurve)
      {
        addCurve(new CRevCurveElement(element));
      }

      el = null;
      if (!m_allCreatedElements.TryGetValue(Welvidor.RevitAPI.Element.ElemId.GetValue(element.Id), out el))
      {
        m_allCreatedElements.Add(Welvidor.RevitAPI.Element.ElemId.GetValue(element.Id), element);
      }
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Each overload unwraps to the Revit element and defers to addElement, so the same validity
    /// filtering and first-wins rule apply.
    /// </summary>
    protected void addElements(List<Element> elements)
    {
      Element element = null;

      foreach (Element element_0 in elements)
      {
        element = element_0;
        addElement(element);
      }
    }
    protected void addElements(List<CRevDetailedElement> elements)
    {
      CRevDetailedElement element = null;

      foreach (CRevDetailedElement element_0 in elements)
      {
        element = element_0;
        addElement(element.element);
      }
      GC.KeepAlive(this);
    }
    protected void addElements(List<CRevCurveElement> elements)
    {
      CRevCurveElement element = null;

      foreach (CRevCurveElement element_0 in elements)
      {
        element = element_0;
        addElement(element.element);
      }
      GC.KeepAlive(this);
    }
    protected void onViewChanged(object param, EventArgs e)
    {
      // Records the event, then focuses Revit and sends Esc so the current Revit selection ends.
      m_eventId = CommandEvents.viewChanged;

      CRevUtil.setFocusToRevit();
      CRevUtil.sendEscToRevit();
      GC.KeepAlive(this);
    }
    /// <summary>
    /// Returns a new settings object with all six bounds at their default of 0.
    /// </summary>
    private CRevSmartConnectionSettings caculateSetings()
    {
      CRevSmartConnectionSettings cRevSmartConnectionSettings = null;

      cRevSmartConnectionSettings = new Welvidor.BelviLix.CRevSmartConnectionSettings();

      return cRevSmartConnectionSettings;

    }
    /// <summary>
    /// Temporarily hides every network element not in m_allCreatedElements, first in the preview's
    /// selected 3D view and then in the active view; it returns early if the network is null or the
    /// selected view id is invalid or not found.
    /// </summary>
    private void hideElements(CRevRigidToFlex network)
    {
      List<ElementId> ids;
      Autodesk.Revit.DB.Element element;
      View3D view;
      Element ativeViewElement;
      ElementId activeViewId = null;

      ativeViewElement = null;
      view = null;
      ids = null;
      element = null;

      if (network == null)
      {
        return;
      }

      activeViewId = Welvidor.RevitAPI.Element.ElemId.Create(m_smartVm.previewVm.SelectedViewId);
      if (activeViewId == ElementId.InvalidElementId)
      {
        GC.KeepAlive(this);
        return;
      }
      ativeViewElement = m_document.GetElement(activeViewId);

      if (ativeViewElement == null)
      {
        GC.KeepAlive(this);
        return;
      }

      view = (View3D)ativeViewElement;
      if (view == null)
      {
        return;
      }

      ids = new List<ElementId>();

      // hide every element except new created magic elements
      foreach (Element i_element in network.elements)
      {
        if (!m_allCreatedElements.ContainsKey(Welvidor.RevitAPI.Element.ElemId.GetValue(i_element.Id)))
        {
          ids.Add(i_element.Id);
        }
      }


      if (ids.Count > 0)
      {
        view.HideElementsTemporary(ids);
      }
      // The active view receives the same id list, even when that list is empty.
      if (m_document.ActiveView != null)
      {
        m_document.ActiveView.HideElementsTemporary(ids);
      }
      GC.KeepAlive(this);
    }
    /// <summary>
    /// Takes the first flex curve among the created curves in dictionary order; it stops if there
    /// is none or if every end connector already has a neighbour.
    /// </summary>
    private void connectFlexPipeTo(CRevCurveElement pipe)
    {
      CRevCurveElement flexElement = null;
      CRevCurveElement curveElement = null;

      flexElement = null;
      foreach (CRevCurveElement curveElement_0 in m_createdCurves.Values)
      {
        curveElement = curveElement_0;
        if (curveElement.isFlexCurve())
        {
          flexElement = curveElement;
          break;
        }
      }
      if (flexElement == null)
      {
        GC.KeepAlive(this);
        return;
      }

      if (flexElement.endConnectors.size == flexElement.endNeighbours.size)
      {
        GC.KeepAlive(this);
        return;
      }

      // Connects through a transition when the flex type's routing preferences have an active
      // transition fitting, and connects directly otherwise.
      if (flexElement.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Transitions) != null)
      {
        flexElement.connectWithTransition(pipe);
      }
      else
      {
        flexElement.connect(pipe);
      }
      GC.KeepAlive(this);

    }


    /// <summary>
    /// Stores the positions of unconnected connectors so isPipeConnectionChekingNeeded can later
    /// recognise this pipe; the list only grows.
    /// </summary>
    private void saveOpenConnectionsLocation(CRevCurveElement pipe)
    {
      foreach (CRevConnector conn in pipe.connectors)
      {
        if (!conn.connector.IsConnected)
        {
          m_openConnectorsLoc.Add(conn.connector.Origin); // save open connector loc of curves
        }
      }
      GC.KeepAlive(this);
    }
    private bool isPipeConnectionChekingNeeded(CRevDetailedElement pipe)
    {

      // Only elements of this category can be excused: one with an unconnected connector within 1
      // mm of a saved open location returns false, and every other case returns true.
      if (pipe.category64 == -2008044)
      {
        // check if this pipe is an already existing autoconnected pipe/flex curve
        foreach (XYZ originalOpenConnectorLoc in m_openConnectorsLoc)
        {          
          foreach (CRevConnector conn in pipe.connectors)
          {
            if (!conn.connector.IsConnected && conn.connector.Origin.DistanceTo(originalOpenConnectorLoc) < UnitUtils.ConvertToInternalUnits(1, UnitTypeId.Millimeters))
            {
              GC.KeepAlive(this);
              return false;
            }
          }
        }
      }
      GC.KeepAlive(this);
      return true;
    }

    /// <summary>
    /// Each native pointer and the preview are released once and cleared, so a second call does
    /// nothing.
    /// </summary>
    private unsafe void cleanMemory()
    {
      if (m_settings != null)
      {
        Module1.badj(m_settings, 1u);
        m_settings = null;
      }
      if (m_previewController != null)
      {
        ((IDisposable)m_previewController).Dispose();
        m_previewController = null;
      }
    }

    /// <summary>
    /// Own cleanup runs first, and the finally block makes sure base disposal happens even if it
    /// throws; the finalizer path passes false straight to the base.
    /// </summary>
    protected override void Dispose(bool disposing)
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
