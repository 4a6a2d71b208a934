namespace BelviLix.Plugins.RevitEx
{
    public static class RevitUtil
    {
        /// <summary>
        /// Millimetres to Revit's internal unit, feet.
        /// </summary>
        public static double ConvertToInternalUnitsByMillimeters(double millimeters)
        {
            return millimeters / 304.8;
        }
    }
}
