using System.Collections.Generic;
using System.Drawing;

namespace Welvidor.BelviLix.GeneralExcelExport
{
    /// <summary>
    /// What a template export writes: each sub-component names a sheet of the template, whose cells
    /// are copied into the result one after the other, with its placeholder texts replaced by
    /// strings and pictures.
    /// </summary>
    public class SheetComponent
    {
        public string SheetName { get; set; }

        public List<SheetComponent> SubSheetComponents { get; } = new List<SheetComponent>();

        public Dictionary<string, string> ReplaceStrList { get; } = new Dictionary<string, string>();

        public Dictionary<string, Image> ReplacePicList { get; } = new Dictionary<string, Image>();
    }
}
