using Autodesk.Revit.Exceptions;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization.Selection;
/// <summary>
/// Base for selection documents; adds nothing to the root attributes.
/// </summary>
public class SelectionBase : SerializeXmlBase
{
    public SelectionBase()
    {
        // Empty constructor needed for deserializing external libraries/data sources
    }
    public SelectionBase(string app, string version) : base(app, version)
    {
    }
}
