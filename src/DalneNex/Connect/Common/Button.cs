using System.Drawing;
using Newtonsoft.Json;
using RenriRix.Data;

namespace DalneNex.Connect.Common
{
    /// <summary>
    /// A module's ribbon button as its settings file describes it; feature infos from the
    /// configuration are applied over it (see ButtonUtils).
    /// </summary>
    public class Button
    {
        public string FeatureKey { get; set; }

        public string FeatureGroupKey { get; set; }

        public string FeatureStackKey { get; set; }

        public string ButtonName { get; set; }

        public string ButtonText { get; set; }

        /// <summary>
        /// Full name of the command class the button runs.
        /// </summary>
        public string ClassName { get; set; }

        public bool IsEnabled { get; set; }

        public bool IsVisible { get; set; }

        public bool UseBelviLixDialogs { get; set; }

        public bool HasPlainEndpoint { get; set; }

        public ButtonHelp Help { get; set; }

        public DalneNexConnectionInfo ConnInfo { get; set; } = new DalneNexConnectionInfo();

        [JsonIgnore]
        public Bitmap Image { get; set; }

        [JsonIgnore]
        public Bitmap LargeImage { get; set; }

        [JsonIgnore]
        public Bitmap ToolTipImage { get; set; }
    }
}
