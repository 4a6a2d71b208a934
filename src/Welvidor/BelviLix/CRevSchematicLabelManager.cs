/*
 * Declares the internal class CRevSchematicLabelManager, which has only an empty parameterless
 * constructor and no fields or methods.
 */
using System.Xml.Serialization;
#region Autodesk namespaces
using Autodesk.Revit;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI.Selection;
#endregion
using Welvidor.RevitCommonUtils;
using Welvidor.RevitAPI.Geometry;
using mrvNetwork;

namespace Welvidor.BelviLix
{
    class CRevSchematicLabelManager
    {
        public CRevSchematicLabelManager()
        {
        }
    }
}
