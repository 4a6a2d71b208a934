using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace SelvaLin
{
    /// <summary>
    /// Helpers of the Generic AHU dialog: flow units, the duct pick that sizes a connection, and
    /// the grid of connection places on the unit's faces.
    /// </summary>
    public static class GAHUUtility
    {
        public static double FlowConvertFromInternalUnits(double flow, FlowUnitEnum unit)
        {
            return UnitUtils.ConvertFromInternalUnits(flow, FlowUnitTypeId(unit));
        }

        public static double FlowConvertToInternalUnits(double flow, FlowUnitEnum unit)
        {
            return UnitUtils.ConvertToInternalUnits(flow, FlowUnitTypeId(unit));
        }

        private static ForgeTypeId FlowUnitTypeId(FlowUnitEnum unit)
        {
            return unit == FlowUnitEnum.M3H ? UnitTypeId.CubicMetersPerHour : UnitTypeId.LitersPerSecond;
        }

        /// <summary>
        /// Lets the user pick a duct of the given system type and reads its size in millimetres,
        /// its air velocity in m/s and its flow in internal units. False when the pick is cancelled.
        /// </summary>
        public static bool PickDuctForGAHU(UIDocument uidoc, string prompt, DuctSystemType systemType,
            ref bool ifRect, ref double widthOrDiameter, ref double height, ref double velocity, ref double flow)
        {
            Duct duct;
            try
            {
                Reference reference = uidoc.Selection.PickObject(ObjectType.Element, new GAHUDuctFilter(systemType), prompt);
                duct = uidoc.Document.GetElement(reference) as Duct;
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return false;
            }
            if (duct == null)
                return false;

            ifRect = false;
            foreach (Connector conn in duct.ConnectorManager.Connectors)
            {
                ifRect = conn.Shape == ConnectorProfileType.Rectangular;
                break;
            }

            double area;
            if (ifRect)
            {
                widthOrDiameter = UnitUtils.ConvertFromInternalUnits(duct.Width, UnitTypeId.Millimeters);
                height = UnitUtils.ConvertFromInternalUnits(duct.Height, UnitTypeId.Millimeters);
                area = duct.Width * duct.Height;
            }
            else
            {
                widthOrDiameter = UnitUtils.ConvertFromInternalUnits(duct.Diameter, UnitTypeId.Millimeters);
                height = 0;
                area = Math.PI * duct.Diameter * duct.Diameter / 4;
            }

            flow = duct.get_Parameter(BuiltInParameter.RBS_DUCT_FLOW_PARAM)?.AsDouble() ?? 0;
            // Feet per second into metres per second.
            velocity = area > 0 ? flow / area * 0.3048 : 0;
            return true;
        }

        /// <summary>
        /// Lets the user pick one air handling unit; null when the pick is cancelled.
        /// </summary>
        public static FamilyInstance PickSingleGAHU(UIDocument uidoc, string prompt)
        {
            try
            {
                Reference reference = uidoc.Selection.PickObject(ObjectType.Element, new GAHUFilter(), prompt);
                return uidoc.Document.GetElement(reference) as FamilyInstance;
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return null;
            }
        }

        /// <summary>
        /// Lets the user pick air handling units; null when the pick is cancelled.
        /// </summary>
        public static List<FamilyInstance> PickGAHUs(UIDocument uidoc, string prompt)
        {
            try
            {
                IList<Reference> references = uidoc.Selection.PickObjects(ObjectType.Element, new GAHUFilter(), prompt);
                return references.Select(r => uidoc.Document.GetElement(r) as FamilyInstance).ToList();
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return null;
            }
        }

        /// <summary>
        /// True when no other instance uses the instance's family type, so the type's size belongs
        /// to this unit alone.
        /// </summary>
        public static bool IsUniqueFamilyInstance(FamilyInstance instance)
        {
            ElementId symbolId = instance.Symbol.Id;
            return new FilteredElementCollector(instance.Document).OfClass(typeof(FamilyInstance))
                .Cast<FamilyInstance>().Count(fi => fi.Symbol?.Id == symbolId) == 1;
        }

        /// <summary>
        /// The place of connection cell (row, column) on one face of a unit of the given length (x),
        /// width (y) and height (z), centred on the origin: the cell's centre on the face, the
        /// in-face direction its rows run along (connectNormal), the face's outward direction
        /// (connectX) and the unit's centre. Side faces have 3 rows of 5 columns, top and bottom 5
        /// rows of 3 columns; row 0 is the top row.
        /// </summary>
        public static void GetGenericAHUSidePosition(AHUSideEnum side, int row, int column, double length, double width, double height,
            ref XYZ connectPos, ref XYZ connectNormal, ref XYZ connectX, ref XYZ ahuPos)
        {
            XYZ outward, rowDir, colDir;
            double depth, rowSize, colSize;
            int rows = 3, cols = 5;
            switch (side)
            {
                case AHUSideEnum.LeftSide:
                    outward = -XYZ.BasisY; rowDir = -XYZ.BasisZ; colDir = XYZ.BasisX;
                    depth = width; rowSize = height; colSize = length;
                    break;
                case AHUSideEnum.RightSide:
                    outward = XYZ.BasisY; rowDir = -XYZ.BasisZ; colDir = -XYZ.BasisX;
                    depth = width; rowSize = height; colSize = length;
                    break;
                case AHUSideEnum.FrontSide:
                    outward = -XYZ.BasisX; rowDir = -XYZ.BasisZ; colDir = -XYZ.BasisY;
                    depth = length; rowSize = height; colSize = width;
                    break;
                case AHUSideEnum.BackSide:
                    outward = XYZ.BasisX; rowDir = -XYZ.BasisZ; colDir = XYZ.BasisY;
                    depth = length; rowSize = height; colSize = width;
                    break;
                case AHUSideEnum.Top:
                    outward = XYZ.BasisZ; rowDir = XYZ.BasisX; colDir = XYZ.BasisY;
                    depth = height; rowSize = length; colSize = width;
                    rows = 5; cols = 3;
                    break;
                default:
                    outward = -XYZ.BasisZ; rowDir = XYZ.BasisX; colDir = -XYZ.BasisY;
                    depth = height; rowSize = length; colSize = width;
                    rows = 5; cols = 3;
                    break;
            }

            ahuPos = XYZ.Zero;
            double alongRows = ((row + 0.5) / rows - 0.5) * rowSize;
            double alongCols = ((column + 0.5) / cols - 0.5) * colSize;
            connectPos = ahuPos + outward * (depth / 2) + rowDir * alongRows + colDir * alongCols;
            connectNormal = rowDir;
            connectX = outward;
        }
    }
}
