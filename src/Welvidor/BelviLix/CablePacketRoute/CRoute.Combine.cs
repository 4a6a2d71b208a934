using System.Collections.Generic;
using System.Linq;
using Welvidor.BelviLix.Interop.Utils;

namespace Welvidor.BelviLix.CablePacketRoute
{
    internal partial class CRoute
    {
        /// <summary>
        /// Joins routes in the given order: from the first route's start connector to the last
        /// route's end connector over all their segments. Null routes are skipped; with none left
        /// the result is null.
        /// </summary>
        public static CRoute combine(IEnumerable<CRoute> routes)
        {
            List<CRoute> list = routes == null ? new List<CRoute>() : routes.Where(r => r != null).ToList();
            if (list.Count == 0)
                return null;
            if (list.Count == 1)
                return list[0];
            List<CRouteSegment> segments = list.SelectMany(r => r.segments).ToList();
            return new CRoute(list[0].fromConnector, list[list.Count - 1].toConnector, segments);
        }

        /// <summary>
        /// Writes the route and its segments to the trace; print2gui also shows it to the user.
        /// </summary>
        public static void trace(CRoute o, bool print2gui)
        {
            string text;
            if (o == null)
            {
                text = "route: null";
            }
            else
            {
                var sb = new System.Text.StringBuilder();
                sb.AppendFormat("route: {0} segments, length {1:0.#} mm, element length {2:0.#} mm", o.segments.Count, o.length_mm, o.elementLength_mm);
                foreach (CRouteSegment seg in o.segments)
                    sb.AppendLine().AppendFormat("  {0} -> {1} ({2:0.#} mm, {3} elements)", seg.startPoint_mm, seg.endPoint_mm, seg.length_mm, seg.elements.Count);
                text = sb.ToString();
            }
            MTrace.WriteLine(text);
            if (print2gui)
                Autodesk.Revit.UI.TaskDialog.Show("Route", text);
        }
    }
}
