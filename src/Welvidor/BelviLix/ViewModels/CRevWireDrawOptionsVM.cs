using System.Collections.Generic;
using System.Linq;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Options dialog of the wire drawing tool: corner radius, cable packet offset and angle,
    /// snap angle and grid spacing, and the tick mark choice. The values are restored from and
    /// saved to the dialog's configuration; unsaved ones start from the tool's defaults.
    /// </summary>
    public class CRevWireDrawOptionsVM : WindowVM
    {
        public CRevWireDrawOptionsVM(Dictionary<int, string> tickMarksList)
        {
            string formatError = CRevString.localStr(41112, "Invalid format");
            CornerRadius = new InputFieldVM<double>(formatError, 300.0);
            PacketOffset = new InputFieldVM<double>(formatError, 200.0);
            PacketAngle = new InputFieldVM<double>(formatError, 45.0);
            AngleSpacing = new InputFieldVM<double>(formatError, 15.0);
            GridSpacing = new InputFieldVM<double>(formatError, 100.0);
            tickMarksOptions = tickMarksList.Values.ToList();
            selectedTickMarksOption = tickMarksOptions.FirstOrDefault();
        }

        [RestorableProperty]
        public InputFieldVM<double> CornerRadius { get; }

        [RestorableProperty]
        public InputFieldVM<double> PacketOffset { get; }

        [RestorableProperty]
        public InputFieldVM<double> PacketAngle { get; }

        [RestorableProperty]
        public InputFieldVM<double> AngleSpacing { get; }

        [RestorableProperty]
        public InputFieldVM<double> GridSpacing { get; }

        public List<string> tickMarksOptions { get; }

        [RestorableProperty]
        public string selectedTickMarksOption
        {
            get { return PropertyValue<string>("selectedTickMarksOption"); }
            set { SetPropertyValue("selectedTickMarksOption", value); }
        }
    }
}
