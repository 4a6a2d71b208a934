/*
 * Describes one filter entry with a name, a target count and an Allow switch; an entry built with
 * a count of zero starts unavailable, and every entry starts allowed.
 */
using System;
using System.Linq.Expressions;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.GUI.ViewModels // CRevFilterItemVM
{
    public class CRevFilterItemVM : VMBase
    {
        public CRevFilterItemVM(string name, uint count)
        {
            Name = name;
            TargetCount = count;
            IsAvailable = count != 0;
            Allow = true;
        }

        public string Name
        {
            get => PropertyValue(() => Name);
            private set => SetPropertyValue(() => Name, value);
        }

        public bool Allow
        {
            get => PropertyValue(() => Allow);
            set
            {
                // The early return means AllowChanged fires only on a real change.
                if (Allow == value)
                    return;

                SetPropertyValue(() => Allow, value);

                // Raised after the value is stored, so handlers that read Allow see the new value.
                AllowChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler AllowChanged;

        public bool IsAvailable
        {
            get => PropertyValue(() => IsAvailable);
            set => SetPropertyValue(() => IsAvailable, value);
        }

        public uint TargetCount
        {
            get => PropertyValue(() => TargetCount);
            private set => SetPropertyValue(() => TargetCount, value);
        }
    }
}
