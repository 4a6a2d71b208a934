using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevPipeType
    {
        /// <summary>
        /// The BelviLix flexible pipe series of a flexible pipe type: (nominal size [mm],
        /// length [mm], length tolerance [mm]) for each hose the catalogue has; empty when none.
        /// </summary>
        public static List<Tuple<int, float, float>> seriesInternalFlexPipeTypes(MEPCurveType flexPipeType)
        {
            return global::Module1.flexPipeSeries(flexPipeType.Name);
        }

        /// <summary>
        /// How much a flexible pipe of the type may differ from its length [mm]: the largest
        /// tolerance of its series, 0 without a series.
        /// </summary>
        public static double toleranceForFlexPipeLength(MEPCurveType flexPipeType)
        {
            List<Tuple<int, float, float>> series = seriesInternalFlexPipeTypes(flexPipeType);
            return series.Count == 0 ? 0.0 : series.Max(s => s.Item3);
        }

        /// <summary>The nominal sizes [mm] of the type's flexible pipe series, ascending.</summary>
        public static List<int> flexPipeSizes(MEPCurveType flexPipeType)
        {
            return seriesInternalFlexPipeTypes(flexPipeType).Select(s => s.Item1).Distinct().OrderBy(s => s).ToList();
        }

        /// <summary>The lengths [mm] the series has for the size, ascending.</summary>
        public static List<float> flexPipeLengths(MEPCurveType flexPipeType, double size)
        {
            return seriesInternalFlexPipeTypes(flexPipeType).Where(s => s.Item1 == size).Select(s => s.Item2).Distinct().OrderBy(l => l).ToList();
        }

        /// <summary>
        /// The nominal sizes [mm] of the segments the pipe type's routing preferences name,
        /// ascending.
        /// </summary>
        public static List<double> segmentNominalSizes(MEPCurveType pipeType)
        {
            var sizes = new SortedSet<double>();
            RoutingPreferenceManager manager = pipeType.RoutingPreferenceManager;
            int count = manager.GetNumberOfRules(RoutingPreferenceRuleGroupType.Segments);
            for (int i = 0; i < count; i++)
            {
                if (pipeType.Document.GetElement(manager.GetRule(RoutingPreferenceRuleGroupType.Segments, i).MEPPartId) is Segment segment)
                {
                    foreach (MEPSize size in segment.GetSizes())
                        sizes.Add(UnitUtils.ConvertFromInternalUnits(size.NominalDiameter, UnitTypeId.Millimeters));
                }
            }
            return sizes.ToList();
        }
    }
}
