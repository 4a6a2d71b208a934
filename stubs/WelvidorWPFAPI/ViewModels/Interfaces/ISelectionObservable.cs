// Replaces Welvidor.WPFAPI's ISelectionObservable<T> (maker's WPF library): a list whose selected items can be watched.
using System;
using System.Collections.Generic;

namespace Welvidor.WPFAPI.ViewModels.Interfaces
{
    public interface ISelectionObservable<T>
    {
        event EventHandler SelectionChanged;

        IList<T> SelectedItems { get; }
    }
}
