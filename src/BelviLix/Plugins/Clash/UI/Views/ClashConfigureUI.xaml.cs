/*
 * Checks the numeric text boxes of a clash configuration window as the user types. Every
 * TextChanged handler applies the same two steps to its own box: text that IsNumeric rejects is
 * replaced with "0" without a message, and a parsed value outside the allowed range brings up a
 * message box before the box is reset to "0". The clearance, piping, conduit, electrical and
 * combine fields allow 0 to 100000 and share one resource message, while the hard clash tolerance
 * allows only 0 to 12 and shows "0~12mm". Writing "0" raises TextChanged again, but "0" passes
 * both checks, so the handler stops after one extra pass.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace BelviLix.Plugins.Clash.UI.Views
{

    /// <summary>
    /// Clash Plugin, Clash Config
    /// </summary>
    public partial class ClashConfigureUI : Window
    {
        public ClashConfigureUI() { InitializeComponent(); }

        /// <summary>
        /// Returns true when Convert.ToDecimal can parse the text under the current culture; the
        /// empty string and any text that throws, such as whitespace, "-" or "abc", give false.
        /// </summary>
        private bool IsNumeric(string value)
        {
            // The empty check comes first, so a cleared box counts as invalid without reaching the
            // parse.
            if (string.Equals(value, "")) { return false; }
            try { Convert.ToDecimal(value); return true; } catch (Exception) { }
            return false;
        }

        /// <summary>
        /// A rejected edit resets the box to "0" at once, so clearing the box or typing a lone "-"
        /// or "." leaves "0" in it rather than an empty or partial value.
        /// </summary>
        private void CombineToleranceVal_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!IsNumeric(CombineToleranceVal.Text))
            {
                CombineToleranceVal.Text = "0";
                return;
            }
            // Both bounds are inclusive: "100000" is kept, while "100000.5" or a pasted "-1" shows
            // the message and resets the box to "0".
            if (Convert.ToDecimal(CombineToleranceVal.Text) < 0 || Convert.ToDecimal(CombineToleranceVal.Text) > 100000)
            {
                MessageBox.Show(MCClashRes.UI_ValidToleranceTextInput, "BelviLix");
                CombineToleranceVal.Text = "0";
            }
        }

        /// <summary>
        /// Like CombineToleranceVal_TextChanged, this handler and the six after it, up to
        /// ElectricalClearanceZoneC_TextChanged, allow 0 to 100000 and reset to "0".
        /// </summary>
        private void PipingClearanceZoneVal_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!IsNumeric(PipingClearanceZoneVal.Text))
            {
                PipingClearanceZoneVal.Text = "0";
                return;
            }
            if (Convert.ToDecimal(PipingClearanceZoneVal.Text) < 0 || Convert.ToDecimal(PipingClearanceZoneVal.Text) > 100000)
            {
                MessageBox.Show(MCClashRes.UI_ValidToleranceTextInput, "BelviLix");
                PipingClearanceZoneVal.Text = "0";
            }
        }

        private void PipingLessThan_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!IsNumeric(PipingLessThan.Text))
            {
                PipingLessThan.Text = "0";
                return;
            }
            if (Convert.ToDecimal(PipingLessThan.Text) < 0 || Convert.ToDecimal(PipingLessThan.Text) > 100000)
            {
                MessageBox.Show(MCClashRes.UI_ValidToleranceTextInput, "BelviLix");
                PipingLessThan.Text = "0";
            }
        }

        private void ConduitClearanceZoneVal_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!IsNumeric(ConduitClearanceZoneVal.Text))
            {
                ConduitClearanceZoneVal.Text = "0";
                return;
            }
            if (Convert.ToDecimal(ConduitClearanceZoneVal.Text) < 0 || Convert.ToDecimal(ConduitClearanceZoneVal.Text) > 100000)
            {
                MessageBox.Show(MCClashRes.UI_ValidToleranceTextInput, "BelviLix");
                ConduitClearanceZoneVal.Text = "0";
            }
        }

        private void ConduitLessThan_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!IsNumeric(ConduitLessThan.Text))
            {
                ConduitLessThan.Text = "0";
                return;
            }
            if (Convert.ToDecimal(ConduitLessThan.Text) < 0 || Convert.ToDecimal(ConduitLessThan.Text) > 100000)
            {
                MessageBox.Show(MCClashRes.UI_ValidToleranceTextInput, "BelviLix");
                ConduitLessThan.Text = "0";
            }
        }

        private void ElectricalClearanceZoneA_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!IsNumeric(ElectricalClearanceZoneA.Text))
            {
                ElectricalClearanceZoneA.Text = "0";
                return;
            }
            if (Convert.ToDecimal(ElectricalClearanceZoneA.Text) < 0 || Convert.ToDecimal(ElectricalClearanceZoneA.Text) > 100000)
            {
                MessageBox.Show(MCClashRes.UI_ValidToleranceTextInput, "BelviLix");
                ElectricalClearanceZoneA.Text = "0";
            }
        }

        private void ElectricalClearanceZoneB_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!IsNumeric(ElectricalClearanceZoneB.Text))
            {
                ElectricalClearanceZoneB.Text = "0";
                return;
            }
            if (Convert.ToDecimal(ElectricalClearanceZoneB.Text) < 0 || Convert.ToDecimal(ElectricalClearanceZoneB.Text) > 100000)
            {
                MessageBox.Show(MCClashRes.UI_ValidToleranceTextInput, "BelviLix");
                ElectricalClearanceZoneB.Text = "0";
            }
        }

        private void ElectricalClearanceZoneC_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!IsNumeric(ElectricalClearanceZoneC.Text))
            {
                ElectricalClearanceZoneC.Text = "0";
                return;
            }
            if (Convert.ToDecimal(ElectricalClearanceZoneC.Text) < 0 || Convert.ToDecimal(ElectricalClearanceZoneC.Text) > 100000)
            {
                MessageBox.Show(MCClashRes.UI_ValidToleranceTextInput, "BelviLix");
                ElectricalClearanceZoneC.Text = "0";
            }
        }

        private void HardClashToleranceVal_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!IsNumeric(HardClashToleranceVal.Text))
            {
                HardClashToleranceVal.Text = "0";
                return;
            }
            // This field's limit is far narrower: "12" is kept, while "12.01" shows the message
            // and resets the box to "0".
            if (Convert.ToDecimal(HardClashToleranceVal.Text) < 0 || Convert.ToDecimal(HardClashToleranceVal.Text) > 12)
            {
                MessageBox.Show("0~12mm", "BelviLix");
                HardClashToleranceVal.Text = "0";
            }
        }
    }
}
