using System.Collections.ObjectModel;
using System.Linq;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// View model of a tool window's toolbar: a title, the name of the data template that draws it,
    /// its buttons and a close button. A clicked button stays pressed and is the selected one.
    /// </summary>
    public class CRevToolBarVM : VMBase
    {
        private int m_lastClickedId;
        private bool m_clicked;

        public CRevToolBarVM(string title, string templateName)
        {
            SetPropertyValue("Title", title);
            SetPropertyValue("TemplateName", templateName);
            SetPropertyValue("Buttons", new ObservableCollection<CRevToolBarButtonVM>());
        }

        public string Title
        {
            get { return PropertyValue<string>("Title"); }
        }

        public string TemplateName
        {
            get { return PropertyValue<string>("TemplateName"); }
        }

        public ObservableCollection<CRevToolBarButtonVM> Buttons
        {
            get { return PropertyValue<ObservableCollection<CRevToolBarButtonVM>>("Buttons"); }
        }

        public CRevToolBarButtonVM CloseButton
        {
            get { return PropertyValue<CRevToolBarButtonVM>("CloseButton"); }
            set
            {
                if (value != null)
                    value.toolBar = this;
                SetPropertyValue("CloseButton", value);
            }
        }

        public void AddButton(CRevToolBarButtonVM button)
        {
            button.toolBar = this;
            Buttons.Add(button);
        }

        public CRevToolBarButtonVM ButtonById(int id)
        {
            if (CloseButton != null && CloseButton.Id == id && !Buttons.Any(b => b.Id == id))
                return CloseButton;
            return Buttons.FirstOrDefault(b => b.Id == id);
        }

        /// <summary>
        /// The id of the last clicked button (the close button included); before any click, the
        /// pressed button's, or 0.
        /// </summary>
        public int SelectedButtonId()
        {
            if (m_clicked)
                return m_lastClickedId;
            CRevToolBarButtonVM pressed = Buttons.FirstOrDefault(b => b.StaticState);
            return pressed != null ? pressed.Id : 0;
        }

        /// <summary>
        /// The selected button among those with ids from firstId to lastId: the last clicked one
        /// when it is there, else the pressed one, else firstId.
        /// </summary>
        public int SelectedButtonId(int firstId, int lastId)
        {
            if (m_clicked && m_lastClickedId >= firstId && m_lastClickedId <= lastId)
                return m_lastClickedId;
            CRevToolBarButtonVM pressed = Buttons.FirstOrDefault(b => b.StaticState && b.Id >= firstId && b.Id <= lastId);
            return pressed != null ? pressed.Id : firstId;
        }

        /// <summary>
        /// A click presses the button and releases the other buttons of its group (the buttons
        /// whose commands are the same).
        /// </summary>
        internal void buttonClicked(CRevToolBarButtonVM button)
        {
            m_clicked = true;
            m_lastClickedId = button.Id;
            if (button == CloseButton)
                return;
            foreach (CRevToolBarButtonVM other in Buttons)
            {
                if (other != button && other.innerCommand == button.innerCommand)
                    other.StaticState = false;
            }
            button.StaticState = true;
        }
    }
}
