/*
 * Tree view model carrying a CRevDescription in its model property.
 */
using Welvidor.WPFAPI.ViewModels;
using System.Reflection;

namespace Welvidor.BelviLix.ViewModels
{
    [DefaultMember("Item")]
    public class CRevDescriptionTreeVM : TreeVM
    {
        public CRevDescription model { get; set; }
    }
}
