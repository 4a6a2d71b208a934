using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
  public partial class CRevSprinklerConnectionImp
  {
    /// <summary>Rigid elements walked from a device for its flex pipe.</summary>
    private const int FlexNetworkMaxCount = 10;

    /// <summary>Least evaluation points on each rigid segment the flex pipe follows.</summary>
    private const int FlexMinPointEvaluationRatio = 2;

    /// <summary>One flex pipe point every this many millimetres of rigid pipe.</summary>
    private const double FlexLengthDivider_mm = 100.0;

    /// <summary>
    /// Replaces the rigid pipes joining the device's connected piping connector with a flex pipe
    /// of the selected type and length. network is the rigid network replaced (for the caller
    /// to delete), or null when no flex pipe was drawn.
    /// </summary>
    private void updeteToFlexPipe(ref CRevRigidToFlex network, CRevProductElement device)
    {
      network = null;
      CRevConnector deviceCon = device.endConnectors.connectorsByDomain(Domain.DomainPiping)
        .connectorsByConnectionState(CRevConnectionState.Connected).connectorAt(0);
      CRevRigidToFlex rigid = null;
      if (!(bool)deviceCon || !CRevRigidToFlex.getSplitingNetwork(deviceCon, allowedElement, FlexNetworkMaxCount, ref rigid))
        return;

      CRevOperationResult results = m_results;
      // The elements beyond the flex length come back too; they stay and are no longer in the network.
      bool drawn = false;
      foreach (CRevDetailedElement element in rigid.convertToFlex(m_smartVm.getSelectedFlexPipeType(), FlexMinPointEvaluationRatio,
        FlexLengthDivider_mm, m_smartVm.getSelectedFlexPipeLength(), ref results))
      {
        if (element.isFlexCurve())
        {
          addElement(element.element);
          drawn = true;
        }
      }
      m_results = results;
      if (drawn)
        network = rigid;
    }
  }
}
