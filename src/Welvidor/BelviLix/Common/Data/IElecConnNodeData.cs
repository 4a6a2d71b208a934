/*
 * Describes the read-write data of an electrical connection node family: its names, user code,
 * description, default system, Revit category, MEP system classification, and a symbol id with its
 * image.
 */
using Autodesk.Revit.DB;
using System.Drawing;

namespace Welvidor.BelviLix.Common.Data
{
    /// <summary>
    /// Common interface for electrical connection node element family data.
    /// </summary>
    public interface IElecConnNodeData
    {
        string Name { get; set; }

        string RfaName { get; set; }

        string UserCode { get; set; }

        string Description { get; set; }

        string DefaultSystem { get; set; }

        Category Category { get; set; }

        MEPSystemClassification SystemClassification { get; set; }

        string SymbolId { get; set; }

        Image SymbolImage { get; set; }
    }
}
