using System.Collections.Generic;
using System.Linq;

namespace Welvidor.BelviLix.Interop.Calculation
{
    /// <summary>
    /// The flow directions of a part, stored in an element setting as text.
    /// </summary>
    public class CurveFlowDirectionArray
    {
        public List<CurveFlowDirection> FlowDirections { get; } = new List<CurveFlowDirection>();

        /// <summary>
        /// Writes the directions as "in:out" pairs separated by ';', for example "0:1;2:1".
        /// </summary>
        public bool SaveToString(out string text)
        {
            text = string.Join(";", FlowDirections.Select(d => d.InConnector + ":" + d.OutConnector));
            return true;
        }
    }
}
