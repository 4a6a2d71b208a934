using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Common.Utility
{
    /// <summary>
    /// A named line style: its colour, weight, line pattern and the kind of graphics style it is.
    /// </summary>
    public class LineStyle
    {
        public LineStyle(string name, Color color, int weight, string pattern, GraphicsStyleType styleType)
        {
            Name = name;
            Color = color;
            Weight = weight;
            Pattern = pattern;
            StyleType = styleType;
        }

        public string Name { get; private set; }
        public Color Color { get; private set; }
        public int Weight { get; private set; }
        public string Pattern { get; private set; }
        public GraphicsStyleType StyleType { get; private set; }
    }
}
