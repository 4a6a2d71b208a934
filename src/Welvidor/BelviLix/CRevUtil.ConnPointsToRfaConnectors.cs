using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public partial class CRevUtil
    {
        /// <summary>
        /// Adds a family connector for each connection point of the coil: its supply (inlet) and
        /// its return (outlet), numbered on from the connectors already in the list, with the
        /// coil's connection size and nominal flow. clearList empties the list first.
        /// </summary>
        public static unsafe void connPointsToRfaConnectors(CMrvDeviceCoil* coil, ref List<CRevFamilyConnector> connectors, bool clearList)
        {
            if (connectors == null)
                connectors = new List<CRevFamilyConnector>();
            if (clearList)
                connectors.Clear();
            if (coil == null)
                return;
            foreach (FlowDirectionType direction in new[] { FlowDirectionType.In, FlowDirectionType.Out })
            {
                connectors.Add(new CRevFamilyConnector
                {
                    id = connectors.Count + 1,
                    diameter_mm = coil->connectionSize,
                    flow_lps = coil->nominalFlow(),
                    direction = direction
                });
            }
        }
    }
}
