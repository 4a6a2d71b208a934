using System;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// A panel of a tool bar window (ToolPanels of an IRevToolPanelsSource): its view is found by
    /// OptionTemplateName (CRevTemplateKeySelector), its buttons report their ids to ButtonClicked.
    /// </summary>
    public abstract partial class CRevToolbarPanelVM : VMBase
    {
        protected CRevToolbarPanelVM()
        {
            IsVisible = true;
            IsEnabled = true;
        }

        public Action<int> ButtonClicked { get; set; }

        /// <summary>Whether the tool bar shows the panel.</summary>
        public bool IsVisible { get { return PropertyValue<bool>(); } set { SetPropertyValue(value); } }

        /// <summary>Whether the panel's buttons can be used.</summary>
        public bool IsEnabled { get { return PropertyValue<bool>(); } set { SetPropertyValue(value); } }

        /// <summary>Tells whether the button of the given id may be used now.</summary>
        public Func<int, bool> IsButtonEnabled { get; set; }

        public abstract string OptionTemplateName();
    }
}
