using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevCrossing
    {
        /// <summary>
        /// Joins the taps that sat on the replaced element to the new segment they lie on: each
        /// tap's main connector is connected to that segment's curve connector.
        /// </summary>
        private void handleTaps()
        {
            foreach (Connector tapConnector in m_tapMainConnectors)
            {
                if (!tapConnector.IsValidObject || tapConnector.IsConnected)
                    continue;
                foreach (ConnectorSet segmentConnectors in m_cSetList)
                {
                    Connector curveConnector = null;
                    foreach (Connector c in segmentConnectors)
                    {
                        if (c.IsValidObject && c.ConnectorType == ConnectorType.Curve)
                            curveConnector = c;
                    }
                    if (curveConnector == null)
                        continue;
                    LocationCurve location = curveConnector.Owner.Location as LocationCurve;
                    if (location == null || location.Curve.Distance(tapConnector.Origin) > 0.01)
                        continue;
                    tapConnector.ConnectTo(curveConnector);
                    break;
                }
            }
        }
    }
}
