// Replaces Welvidor.WPFAPI's RestorablePropertyAttribute (maker's WPF library): marks a view-model property whose value is saved when its window closes and restored when it opens again.
using System;

namespace Welvidor.WPFAPI.ViewModels.Utils
{
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public partial class RestorablePropertyAttribute : Attribute
    {
        public RestorablePropertyAttribute()
        {
        }

        public RestorablePropertyAttribute(bool isNested)
        {
            IsNested = isNested;
        }

        /// <summary>The property holds a view model whose own restorable properties are saved as a nested group.</summary>
        public bool IsNested { get; set; }
    }
}
