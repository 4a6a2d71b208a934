using System;

namespace NorroVan.ViewModels.ViewManager
{
    /// <summary>
    /// Puts a method of a view manager tab on its tool bar: Name is the button's text, Order its
    /// place.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ToolButtonAttrbute : Attribute
    {
        public string Name { get; set; }

        public int Order { get; set; }
    }
}
