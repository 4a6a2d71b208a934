/*
 * Message overloads turn a CommonTxtId or a CRevResultMessage into the integer-keyed message
 * calls. The DPI helpers report a baseline of 96 and derive the desktop's scale factors relative
 * to that baseline.
 */
using Welvidor.BelviLix;
using System;

namespace Welvidor.BelviLix.Interop.Utils {
    public partial class CRevUIUtils {
        /// <summary>
        /// Index values passed to GetDeviceCaps to read the horizontal and vertical logical pixels
        /// per inch.
        /// </summary>
        private const int LOGPIXELSX = 88;
        private const int LOGPIXELSY = 90;

        public static bool yesNoMsg(CommonTxtId textId, string message) {
            return yesNoMsg((int)textId, message);
        }

        public static void errMsg(CRevResultMessage rm) {
            errMsg(rm.code, rm.message);
        }

        public static void errMsg(CommonTxtId textId, string message) {
            errMsg((int)textId, message);
        }

        public static int yesNoCancelMsg(CommonTxtId textId, string message) {
            return yesNoCancelMsg((int)textId, message);
        }

        /// <summary>
        /// Returns the same fixed 96 that scalingCoefsForCurrentDPI divides by.
        /// </summary>
        public static int processDpi() {
            return 96;
        }

        /// <summary>
        /// Divides the desktop device context's logical DPI by 96; a 144-dpi display, for example,
        /// gives 1.5 on each axis. Both factors start at 1.0 and stay there if the desktop window
        /// or its device context cannot be obtained.
        /// </summary>
        public static void scalingCoefsForCurrentDPI(ref double pCx, ref double pCy) {
            IntPtr pDesktopWindow;
            IntPtr pHdc;
            double cx, cy;

            cx = cy = 1.0;
            pDesktopWindow = Module1.GetDesktopWindow();
            if (pDesktopWindow != IntPtr.Zero) {
                pHdc = Module1.GetDC(pDesktopWindow);
                if (pHdc != IntPtr.Zero) {
                    cx = Module1.GetDeviceCaps(pHdc, LOGPIXELSX) / 96d;
                    cy = Module1.GetDeviceCaps(pHdc, LOGPIXELSY) / 96d;
                }
                Module1.ReleaseDC(pDesktopWindow, pHdc);
            }
            // Both ref outputs are assigned on every path. Callers therefore get either the
            // measured pair or 1.0 and 1.0.
            pCx = cx; pCy = cy;
        }
    }
}
