/*
 * Enumerates three cable tray shapes as the numeric values zero to two.
 */
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Utility.IO;
using Welvidor.RevitCommonUtils;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    public enum CRevCableTrayShape
    {
        Ladder = 0,
        Tray = 1,
        Box = 2,
    }
}
