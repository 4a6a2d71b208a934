using System.Globalization;

namespace Welvidor.BelviLix
{
    public partial class CRevProductSizeData
    {
        /// <summary>
        /// The active size as numbers: the diameter for mode 4, else the width and the height.
        /// </summary>
        private void getActiveDimension(ref short first, ref short second, ref bool hasSecond)
        {
            if (sizingMode == 4)
            {
                short.TryParse(activeDiameter, NumberStyles.Integer, CultureInfo.InvariantCulture, out first);
                hasSecond = false;
            }
            else
            {
                short.TryParse(activeWidth, NumberStyles.Integer, CultureInfo.InvariantCulture, out first);
                short.TryParse(activeheight, NumberStyles.Integer, CultureInfo.InvariantCulture, out second);
                hasSecond = true;
            }
        }
    }
}
