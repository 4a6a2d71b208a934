using System.Windows.Forms;

namespace Welvidor.BelviLix.Interop.Utils {
    public partial class CRevUIUtils {
        public static bool yesNoMsg(int textId, string message) {
            return MessageBox.Show(msgText(textId, message), "BelviLix", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        public static void errMsg(int textId, string message) {
            MessageBox.Show(msgText(textId, message), "BelviLix", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Returns the DialogResult of the pressed button (Yes, No or Cancel) as a number.
        /// </summary>
        public static int yesNoCancelMsg(int textId, string message) {
            return (int)MessageBox.Show(msgText(textId, message), "BelviLix", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
        }

        /// <summary>
        /// A positive id names a localised text whose default is the message; otherwise the
        /// message is shown as it is (an error code goes with a text already localised).
        /// </summary>
        private static string msgText(int textId, string message) {
            return textId > 0 ? CRevString.localStr(textId, message) : message;
        }
    }
}
