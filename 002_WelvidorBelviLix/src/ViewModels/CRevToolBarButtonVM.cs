using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// A tool bar button with an id; clicking it presses it (StaticState) and runs its command
	/// with the button as parameter.
	/// </summary>
	public class CRevToolBarButtonVM : VMBase
	{
		private readonly RelayCommand m_command;

		public CRevToolBarButtonVM(int id, RelayCommand command)
		{
			Id = id;
			m_command = command;
			IsEnabled = true;
			ClickCommand = new RelayCommand(click, dmy => IsEnabled);
		}

		public int Id { get; private set; }

		public RelayCommand ClickCommand { get; private set; }

		public virtual bool IsEnabled
		{
			get { return PropertyValue<bool>("IsEnabled"); }
			set { SetPropertyValue<bool>("IsEnabled", value); }
		}

		/// <summary>
		/// True while the button is the pressed one of its tool bar.
		/// </summary>
		public virtual bool StaticState
		{
			get { return PropertyValue<bool>("StaticState"); }
			set { SetPropertyValue<bool>("StaticState", value); }
		}

		private void click(object dmy)
		{
			StaticState = true;
			if (m_command != null)
			{
				m_command.Execute(this);
			}
		}
	}
}
