using System.Windows.Input;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// One command of a command list (a button with its text), with the texts the list's filter
    /// looks in.
    /// </summary>
    public class CRevCommandItemVM : VMBase
    {
        public virtual string Text
        {
            get { return PropertyValue<string>("Text"); }
            set { SetPropertyValue<string>("Text", value); }
        }

        public virtual ICommand Command
        {
            get { return PropertyValue<ICommand>("Command"); }
            set { SetPropertyValue<ICommand>("Command", value); }
        }

        public virtual string FilteringTexts
        {
            get { return PropertyValue<string>("FilteringTexts") ?? string.Empty; }
            set { SetPropertyValue<string>("FilteringTexts", value); }
        }
    }
}
