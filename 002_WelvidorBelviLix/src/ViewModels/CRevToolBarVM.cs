using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// A small tool bar: a title, the template that draws it, its buttons (one of them pressed)
	/// and a close button.
	/// </summary>
	public class CRevToolBarVM : VMBase
	{
		public CRevToolBarVM(string title, string templateName)
		{
			Title = title;
			TemplateName = templateName;
			Buttons = new ObservableCollection<CRevToolBarButtonVM>();
		}

		public virtual string Title
		{
			get { return PropertyValue<string>("Title"); }
			set { SetPropertyValue<string>("Title", value); }
		}

		public virtual string TemplateName
		{
			get { return PropertyValue<string>("TemplateName"); }
			set { SetPropertyValue<string>("TemplateName", value); }
		}

		public ObservableCollection<CRevToolBarButtonVM> Buttons { get; private set; }

		public virtual CRevToolBarButtonVM CloseButton
		{
			get { return PropertyValue<CRevToolBarButtonVM>("CloseButton"); }
			set { SetPropertyValue<CRevToolBarButtonVM>("CloseButton", value); }
		}

		public void AddButton(CRevToolBarButtonVM button)
		{
			button.PropertyChanged += onButtonPropertyChanged;
			Buttons.Add(button);
		}

		public CRevToolBarButtonVM ButtonById(int id)
		{
			return Buttons.FirstOrDefault(button => button.Id == id);
		}

		/// <summary>
		/// The id of the pressed button, or -1 when none is pressed.
		/// </summary>
		public int SelectedButtonId()
		{
			CRevToolBarButtonVM pressed = Buttons.FirstOrDefault(button => button.StaticState);
			return pressed != null ? pressed.Id : -1;
		}

		private void onButtonPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			CRevToolBarButtonVM pressed = (CRevToolBarButtonVM)sender;
			if (e.PropertyName != "StaticState" || !pressed.StaticState)
			{
				return;
			}
			foreach (CRevToolBarButtonVM button in Buttons)
			{
				if (button != pressed)
				{
					button.StaticState = false;
				}
			}
		}
	}
}
