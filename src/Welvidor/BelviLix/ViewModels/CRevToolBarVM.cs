using System.Collections.ObjectModel;
using System.Linq;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// View model of a floating tool bar (ToolWindow): a row of toggle buttons, one of which is the
    /// selected one, and a close button. The view is chosen by TemplateName.
    /// </summary>
    public class CRevToolBarVM : VMBase
    {
        public CRevToolBarVM(string title, string templateName)
        {
            Title = title;
            TemplateName = templateName;
        }

        public string Title { get; }

        /// <summary>Key of the view template (see CRevTemplateKeySelector).</summary>
        public string TemplateName { get; }

        public ObservableCollection<CRevToolBarButtonVM> Buttons { get; } = new ObservableCollection<CRevToolBarButtonVM>();

        public CRevToolBarButtonVM CloseButton
        {
            get => PropertyValue<CRevToolBarButtonVM>();
            set => SetPropertyValue(value);
        }

        public void AddButton(CRevToolBarButtonVM button)
        {
            Buttons.Add(button);
        }

        public CRevToolBarButtonVM ButtonById(int id)
        {
            return Buttons.FirstOrDefault(b => b.Id == id);
        }

        /// <summary>Id of the button that is down, -1 when none is.</summary>
        public int SelectedButtonId()
        {
            return Buttons.FirstOrDefault(b => b.StaticState)?.Id ?? -1;
        }

        /// <summary>Id of the button that is down among the ids first..last, -1 when none is.</summary>
        public int SelectedButtonId(int first, int last)
        {
            return Buttons.FirstOrDefault(b => b.StaticState && b.Id >= first && b.Id <= last)?.Id ?? -1;
        }
    }
}
