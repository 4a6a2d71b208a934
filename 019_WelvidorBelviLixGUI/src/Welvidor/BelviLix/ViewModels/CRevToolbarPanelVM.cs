using System;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// A panel of a tool bar window (ToolPanels of an IRevToolPanelsSource): its view is found by
    /// OptionTemplateName (CRevTemplateKeySelector), its buttons report their ids to ButtonClicked.
    /// </summary>
    public abstract class CRevToolbarPanelVM : VMBase
    {
        public Action<int> ButtonClicked { get; set; }

        public abstract string OptionTemplateName();
    }
}
