/*
 * Models the operation areas drawn around a fixture. OperationAreaOrientation holds the geometry
 * of one area: origin, size in millimetres, angles and shape. OperationAreaArrangement collects
 * orientations for a family instance, kept sorted by radius. When read, it pairs the n-th smallest
 * with the n-th OperationAreaSequenceOrder value and a LineStyle from OperationAreaLineStyle,
 * which is chosen by whether the instance is a sprinkler. The resulting OperationArea objects
 * carry that orientation and style together.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Autodesk.Revit.DB;

using Welvidor.BelviLix.Common.Utility;

using Welvidor.RevitAPI.Geometry;

namespace Welvidor.BelviLix.Common.Geometry.OperationArea
{
    
    public class OperationArea
    {
        public OperationArea(OperationAreaOrientation arrangement, LineStyle ls)
        {
            Orientation = arrangement;
            LineStyle = ls;
        }
        public OperationAreaOrientation Orientation { get; private set; }

        public LineStyle LineStyle { get; private set; }      
    }
    
    public class OperationAreaArrangement
    {
        /// <summary>
        /// Ordered through OperationAreaOrientation.CompareTo, which looks only at the radius. An
        /// orientation with the same radius as one already held is therefore not added, and all
        /// rectangles, whose Radius stays 0, count as one.
        /// </summary>
        private readonly SortedSet<OperationAreaOrientation> operAreas = new SortedSet<OperationAreaOrientation>(Comparer<OperationAreaOrientation>.Default);

        public OperationAreaArrangement(FamilyInstance fi)
        {
            Instance = fi;
        }

        public FamilyInstance Instance { get; private set; }

        public Autodesk.Revit.DB.View TargetView => Instance?.Document?.ActiveView;

        /// <summary>
        /// Rebuilt on every read. The i-th smallest radius gets the i-th sequence order and a line
        /// style for the instance's domain; for a sprinkler, a second area makes
        /// OperationAreaLineStyle throw.
        /// </summary>
        public IEnumerable<OperationArea> OperationAreas
        {
            get
            {
                var childern = new List<OperationArea>(this.operAreas.Count);

                for (var i = 0; i < this.operAreas?.Count; i++)
                {
                    var so = OrderByIndex(i);
                    var de = ElementDomain(Instance);
                    var ls = OperationAreaLineStyle.Create(de, so);
                    var conf = new OperationArea(operAreas.ElementAt(i), ls);

                    childern.Add(conf);
                }

                return childern;
            }
        }

        /// <summary>
        /// Uses the enum values in the order Enum.GetValues returns them; an index past the last
        /// value makes ElementAt throw ArgumentOutOfRangeException.
        /// </summary>
        public static OperationAreaSequenceOrder OrderByIndex(int index)
        {
            return Enum.GetValues(typeof(OperationAreaSequenceOrder))
                .Cast<OperationAreaSequenceOrder>()
                .ElementAt(index);
        }

        /// <summary>
        /// Only the sprinkler category yields Sprinkler; every other category is treated as
        /// Electrical.
        /// </summary>
        public static OperationAreaDomain ElementDomain(FamilyInstance fi)
        {
            if (Welvidor.BelviLix.Common.Element.ElementBase.CategoryOf64(fi) == (long)BuiltInCategory.OST_Sprinklers)
            {
                return OperationAreaDomain.Sprinkler;
            }
            else
            {
                return OperationAreaDomain.Electrical;
            }
        }

        public void AddOperationArea(OperationAreaOrientation oao)
        {
            this.operAreas.Add(oao);
        }

        public void ClearOperationAreas()
        {
            this.operAreas.Clear();
        }
    }

    public static class OperationAreaLineStyle
    {
        /// <summary>
        /// Sprinkler supports only the First order and throws InvalidOperationException for any
        /// other; an unknown domain throws ArgumentOutOfRangeException.
        /// </summary>
        public static LineStyle Create(OperationAreaDomain domain, OperationAreaSequenceOrder order)
        {
            switch (domain)
            {
                case OperationAreaDomain.Electrical:
                    return CreateElectrical(order);

                case OperationAreaDomain.Sprinkler:
                    if (order != OperationAreaSequenceOrder.First)
                    {
                        throw new InvalidOperationException(
                            "Sprinkler doesn't support the given order (" +
                            order.ToString("G") + ").");
                    }
                    return CreateSprinkler();

                default:
                    throw new ArgumentOutOfRangeException("domain", domain, null);
            }
        }

        private static LineStyle CreateElectrical(OperationAreaSequenceOrder order)
        {
            // First and Second pick their own name and colour; any other order falls through to
            // the third.
            var lsName = order == OperationAreaSequenceOrder.First ? ElecName1 : (order == OperationAreaSequenceOrder.Second ? ElecName2 : ElecName3);
            var lsColor = order == OperationAreaSequenceOrder.First ? ElecColor1 : (order == OperationAreaSequenceOrder.Second ? ElecColor2 : ElecColor3);

            var ls = new LineStyle(lsName, lsColor, DefaultWeight, DefaultPattern, GraphicsStyleType.Projection);

            return ls;
        }

        private static LineStyle CreateSprinkler()
        {
            var ls = new LineStyle(SprinklerName, SprinklerColor, DefaultWeight, DefaultPattern, GraphicsStyleType.Projection);

            return ls;
        }

        private static readonly string ElecName1 = "MC Electrical Operation Area 1";
        private static readonly string ElecName2 = "MC Electrical Operation Area 2";
        private static readonly string ElecName3 = "MC Electrical Operation Area 3";
        private static readonly string SprinklerName = "MC Sprinkler Operation Area";

        private static readonly Color ElecColor1 = new Color(255, 0, 0);
        private static readonly Color ElecColor2 = new Color(255, 128, 0);
        private static readonly Color ElecColor3 = new Color(255, 255, 0);
        private static readonly Color SprinklerColor = new Color(0, 0, 255);
        
        /// <summary>
        /// All styles share weight 1 and the Solid pattern, and differ only in name and colour.
        /// </summary>
        private static readonly int DefaultWeight = 1;
        private static readonly string DefaultPattern = "Solid";
    }

    public class OperationAreaOrientation : IComparable<OperationAreaOrientation>
    {
        private OperationAreaOrientation(XYZ origin, double radius_mm, OperationAreaShape shape)
        {
            Radius = radius_mm;
            Origin = origin;
            AreaShape = shape;
        }

        /// <summary>
        /// The rectangle constructor leaves Radius and EndAngle at 0, and the rectangle's rotation
        /// is stored in StartAngle.
        /// </summary>
        private OperationAreaOrientation(XYZ origin, double width_mm, double height_mm)
        {
            RectangleWidth = width_mm;
            RectangleHeight = height_mm;
            Origin = origin;
            AreaShape = OperationAreaShape.Rectangle;
        }

        public double Radius { get; private set; }

        public XYZ Origin { get; private set; }

        public double StartAngle { get; private set; }

        public double EndAngle { get; private set; }

        public double RectangleWidth { get; private set; }

        public double RectangleHeight { get; private set; }

        public OperationAreaShape AreaShape { get; private set; }

        /// <summary>
        /// A circle covers a full turn, from 0 to 2π.
        /// </summary>
        public static OperationAreaOrientation CreateForCircle(XYZ origin, double radius)
        {
            var orientation = new OperationAreaOrientation(origin, radius, OperationAreaShape.Circle)
            {
                StartAngle = 0,
                EndAngle = 2 * Math.PI,
            };

            return orientation;
        }

        public static OperationAreaOrientation CreateForSector(XYZ origin, double radius, double startAng, double endAng)
        {
            var orientation = new OperationAreaOrientation(origin, radius, OperationAreaShape.Sector)
            {
                StartAngle = startAng,
                EndAngle = endAng,
            };

            return orientation;
        }

        /// <summary>
        /// A diamond uses its size as Radius and stores dir as StartAngle, with EndAngle one full
        /// turn later.
        /// </summary>
        public static OperationAreaOrientation CreateForDiamond(XYZ origin, double l, double dir)
        {
            var orientation = new OperationAreaOrientation(origin, l, OperationAreaShape.Diamond)
            {
                StartAngle = dir,
                EndAngle = dir + 2 * Math.PI,
            };

            return orientation;
        }

        public static OperationAreaOrientation CreateForRectangle(XYZ origin, double w, double h, double dir)
        {
            var orientation = new OperationAreaOrientation(origin, w, h)
            {
                StartAngle = dir,
            };

            return orientation;
        }

        /// <summary>
        /// Compares by radius only, so other must not be null.
        /// </summary>
        public int CompareTo(OperationAreaOrientation other)
        {
            return Radius.CompareTo(other.Radius);
        }
    }
 }
