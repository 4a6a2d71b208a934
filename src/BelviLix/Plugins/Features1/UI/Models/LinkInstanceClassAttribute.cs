using System;
using Autodesk.Revit.DB;

namespace BelviLix.Plugins.Features1.UI.Models
{
    /// <summary>
    /// Tells which category of linked elements a BaseData class takes over, with its window's and
    /// grid's titles and the grid's style key.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class LinkInstanceClassAttribute : Attribute
    {
        public BuiltInCategory Catecgory { get; set; }

        public string Title { get; set; }

        public string GridTitle { get; set; }

        public string StyleName { get; set; }
    }
}
