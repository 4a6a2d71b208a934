/*
 * A view model for a titled, expandable group of commands: Text and IsExpanded are kept in
 * VMBase's property store under their own names, while Items is a single collection created in the
 * constructor that callers fill or empty but cannot replace.
 */
using System.Collections.ObjectModel;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// A titled, expandable group of command items.
    /// </summary>
    public class CRevCommandItemExpanderVM : VMBase
    {
        public CRevCommandItemExpanderVM()
        {
            Items = new ObservableCollection<CRevCommandItemVM>();
        }

        public virtual string Text
        {
            get { return PropertyValue<string>("Text"); }
            set { SetPropertyValue<string>("Text", value); }
        }

        public virtual bool IsExpanded
        {
            get { return PropertyValue<bool>("IsExpanded"); }
            set { SetPropertyValue<bool>("IsExpanded", value); }
        }

        public ObservableCollection<CRevCommandItemVM> Items { get; }
    }
}
