using System.Collections.Generic;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    /// <summary>
    /// A slot of a cable tray: whether it is used, its width and cable spacing in millimetres and
    /// the system codes whose cables go in it.
    /// </summary>
    public class CableTraySlotItem
    {
        public CableTraySlotItem()
        {
            SelectedSystemCodes = new List<string>();
        }

        public bool SlotInUse { get; set; }

        public double Width { get; set; }

        public double Spacing { get; set; }

        public List<string> SelectedSystemCodes { get; set; }
    }
}
