namespace Welvidor.BelviLix
{
    public partial class CRevConnector
    {
        /// <summary>
        /// Writes the connector's assigned flow (internal units); false when Revit does not let it
        /// be set, as for a connector whose flow is not preset.
        /// </summary>
        public bool setFlow(double flow)
        {
            try
            {
                connector.AssignedFlow = flow;
                return true;
            }
            catch (Autodesk.Revit.Exceptions.InvalidOperationException)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the connector's assigned pressure drop (internal units); false when Revit does not
        /// let it be set.
        /// </summary>
        public bool setPressureDrop(double pressureDrop)
        {
            try
            {
                connector.AssignedPressureDrop = pressureDrop;
                return true;
            }
            catch (Autodesk.Revit.Exceptions.InvalidOperationException)
            {
                return false;
            }
        }
    }
}
