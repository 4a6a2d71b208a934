// Part of the replacement for Welvidor.WPFAPI's restorable properties (maker's WPF library): a field view model
// (InputFieldVM<T>) whose Value, not the field itself, is what gets saved and restored.
using System;

namespace Welvidor.WPFAPI.ViewModels.Utils
{
    public interface IRestorableValueHolder
    {
        Type RestorableValueType { get; }

        object RestorableValue { get; set; }
    }
}
