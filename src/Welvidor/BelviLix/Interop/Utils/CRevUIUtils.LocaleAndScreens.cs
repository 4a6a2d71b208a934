using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Welvidor.BelviLix.Interop.Utils {
    public partial class CRevUIUtils {
        /// <summary>
        /// The name of the user's default locale, such as "fi-FI".
        /// </summary>
        public static string userDefaultLocale() {
            return CultureInfo.CurrentCulture.Name;
        }

        /// <summary>
        /// The bounds of each screen in physical pixels: the screens' bounds scaled by the
        /// desktop's DPI coefficients.
        /// </summary>
        public static List<System.Drawing.Rectangle> physicalScreenBounds() {
            double cx = 1.0, cy = 1.0;
            scalingCoefsForCurrentDPI(ref cx, ref cy);
            return System.Windows.Forms.Screen.AllScreens
                .Select(s => new System.Drawing.Rectangle((int)(s.Bounds.X * cx), (int)(s.Bounds.Y * cy), (int)(s.Bounds.Width * cx), (int)(s.Bounds.Height * cy)))
                .ToList();
        }
    }
}
