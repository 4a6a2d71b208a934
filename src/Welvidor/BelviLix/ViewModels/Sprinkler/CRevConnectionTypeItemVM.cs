/*
 * Presents one sprinkler connection type as a list item with two integer inputs, x and h, whose
 * label and enabled state come from the type. The input handlers track a pending edit: the first
 * change records the value before it as a baseline and sets a pending flag, and a later change
 * back to that baseline clears the flag and raises pendingChangeReverted. revertPendingChanges
 * writes the baselines back into the inputs, while clearPendingStates drops the flags so the next
 * change starts a new baseline. Handlers are attached in the constructors and Clone and removed by
 * Dispose.
 */
using Welvidor.BelviLix;
using Welvidor.WPFAPI.ViewModels;
using System;

namespace Welvidor.BelviLix.ViewModels.Sprinkler
{
    internal class CRevConnectionTypeItemVM : SimpleItemVM, IDisposable
    {
        /// <summary>
        /// The connection type serves as both Role and Id. Both inputs start at 0 before their
        /// handlers are attached, so those assignments never mark a change as pending. An unknown
        /// type throws from setText1ByConnectionType before any input is made, and
        /// setInputEnabledByConnectionType comes last because it reads x and h.
        /// </summary>
        public CRevConnectionTypeItemVM(SprinklerConnectionType conType, InputFieldVM<int>.ValidationDelegate validator)
        {
            base.Role = (int)conType;
            base.Id = (long)base.Role;
            clearPendingStates(true, true);
            setText1ByConnectionType(conType);
            x = new InputFieldVM<int>(CRevString.localStr(0xF426, "Invalid value"), validator);
            h = new InputFieldVM<int>(CRevString.localStr(0xF426, "Invalid value"), validator);
            x.Value = 0;
            h.Value = 0;
            h.ValueChanged += new EventHandler(this.OnhValueChanged);
            x.ValueChanged += new EventHandler(this.OnxValueChanged);
            setInputEnabledByConnectionType(conType);
        }

        /// <summary>
        /// Same steps as the other constructor, except that the inputs get no validator; Clone
        /// builds its copy through this one.
        /// </summary>
        public CRevConnectionTypeItemVM(SprinklerConnectionType conType)
        {
            base.Role = (int)conType;
            base.Id = (long)base.Role;
            clearPendingStates(true, true);
            setText1ByConnectionType(conType);
            x = new InputFieldVM<int>(CRevString.localStr(0xF426, "Invalid value"));
            h = new InputFieldVM<int>(CRevString.localStr(0xF426, "Invalid value"));
            x.Value = 0;
            h.Value = 0;
            h.ValueChanged += new EventHandler(this.OnhValueChanged);
            x.ValueChanged += new EventHandler(this.OnxValueChanged);
            setInputEnabledByConnectionType(conType);
        }

        /// <summary>
        /// Removal works with new delegate instances because delegates to the same method and
        /// target compare equal. It must run before x or h is replaced, or the handlers stay
        /// attached to the old inputs.
        /// </summary>
        private void detachValueChangedHandlers()
        {
            this.h.ValueChanged -= new EventHandler(this.OnhValueChanged);
            this.x.ValueChanged -= new EventHandler(this.OnxValueChanged);
        }

        /// <summary>
        /// Raised when either input returns to its baseline; the sender is this item, not the input
        /// that changed.
        /// </summary>
        public event EventHandler pendingChangeReverted;

        protected void raise_pendingChangeReverted(object sender, EventArgs e)
        {
            EventHandler handler = this.pendingChangeReverted;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        public virtual InputFieldVM<int> h
        {
            get
            {
                return PropertyValue<InputFieldVM<int>>("h");
            }
            set
            {
                SetPropertyValue<InputFieldVM<int>>("h", value);
            }
        }

        /// <summary>
        /// True from the first h change after a clear until h returns to its baseline or
        /// clearPendingStates resets it.
        /// </summary>
        public bool hChangePending
        {
            get
            {
                return m_hChangePending;
            }
            set
            {
                m_hChangePending = value;
            }
        }

        public virtual InputFieldVM<int> x
        {
            get
            {
                return PropertyValue<InputFieldVM<int>>("x");
            }
            set
            {
                SetPropertyValue<InputFieldVM<int>>("x", value);
            }
        }

        public bool xChangePending
        {
            get
            {
                return m_xChangePending;
            }
            set
            {
                m_xChangePending = value;
            }
        }

        /// <summary>
        /// With a flag off, the next change of that input takes its previous value as a new
        /// baseline. The parameters shadow the properties, which is why the body goes through this.
        /// </summary>
        public void clearPendingStates(bool h, bool x)
        {
            if (h)
            {
                this.hChangePending = false;
            }
            if (x)
            {
                this.xChangePending = false;
            }
        }

        /// <summary>
        /// The copy gets fresh inputs from the constructor, and those are then replaced by clones.
        /// The handlers of the copy are moved to the cloned inputs, so edits to the cloned
        /// inputs are tracked, and the copy has no validator.
        /// </summary>
        public override object Clone()
        {
            CRevConnectionTypeItemVM tvm = new CRevConnectionTypeItemVM((SprinklerConnectionType)base.Role);
            tvm.detachValueChangedHandlers();
            tvm.x = (InputFieldVM<int>)this.x.Clone();
            tvm.h = (InputFieldVM<int>)this.h.Clone();
            tvm.h.ValueChanged += new EventHandler(tvm.OnhValueChanged);
            tvm.x.ValueChanged += new EventHandler(tvm.OnxValueChanged);
            return tvm;
        }

        /// <summary>
        /// Only the managed branch does work: it detaches the handlers so the inputs no longer call
        /// into this item.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.detachValueChangedHandlers();
            }
        }

        public sealed override void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Example: with h at 0 and no pending flag, setting 5 stores 0 as the baseline and sets
        /// the flag; setting 7 changes nothing; setting 0 again matches the baseline, so the flag
        /// clears and pendingChangeReverted is raised. The baseline is only taken while no change
        /// is pending.
        /// </summary>
        private void OnhValueChanged(object sender, EventArgs e)
        {
            if (!this.hChangePending)
            {
                this.m_lastUsed_h_Value = this.h.PreviousValue;
                this.hChangePending = true;
            }
            else if (this.m_lastUsed_h_Value == this.h.Value)
            {
                this.hChangePending = false;
                this.raise_pendingChangeReverted(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Same tracking as OnhValueChanged, applied to x with its own flag and baseline.
        /// </summary>
        private void OnxValueChanged(object sender, EventArgs e)
        {
            if (!this.xChangePending)
            {
                this.m_lastUsed_x_Value = this.x.PreviousValue;
                this.xChangePending = true;
            }
            else if (this.m_lastUsed_x_Value == this.x.Value)
            {
                this.xChangePending = false;
                this.raise_pendingChangeReverted(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Only inputs with a pending change are restored, and the flags are not reset in this
        /// method.
        /// </summary>
        public void revertPendingChanges()
        {
            if (this.hChangePending)
            {
                this.h.Value = this.m_lastUsed_h_Value;
            }
            if (this.xChangePending)
            {
                this.x.Value = this.m_lastUsed_x_Value;
            }
        }

        /// <summary>
        /// Disables the inputs a type does not use: x is disabled for all three Branch types and
        /// SprHead_Direct, and h for Branch_ShortestPath, SprHead_Direct and SprHead_ShiftSide.
        /// SprHead_ShiftBoth and the raw value 128 leave both enabled, and any other value throws.
        /// </summary>
        private void setInputEnabledByConnectionType(SprinklerConnectionType conType)
        {
            switch (conType)
            {
                case SprinklerConnectionType.Branch_ShortestPath:
                    this.x.IsEnabled = false;
                    this.h.IsEnabled = false;
                    break;

                case SprinklerConnectionType.Branch_ByConstant:
                    this.x.IsEnabled = false;
                    break;

                case SprinklerConnectionType.Branch_ByLevel:
                    this.x.IsEnabled = false;
                    break;

                case SprinklerConnectionType.SprHead_Direct:
                    this.x.IsEnabled = false;
                    this.h.IsEnabled = false;
                    break;

                case SprinklerConnectionType.SprHead_ShiftSide:
                    this.h.IsEnabled = false;
                    break;

                case SprinklerConnectionType.SprHead_ShiftBoth:
                case (SprinklerConnectionType)128:
                    break;

                default:
                    throw new ArgumentException("Unknown type", "conType");
            }
        }

        /// <summary>
        /// Sets the localized label. The raw value 128 shares the SprHead_ShiftBoth label, and an
        /// unlisted value throws ArgumentException, so no item is built for it.
        /// </summary>
        private void setText1ByConnectionType(SprinklerConnectionType conType)
        {
            switch (conType)
            {
                case SprinklerConnectionType.Branch_ShortestPath:
                    this.Text1 = CRevString.localStr(0xF428, "Shortest path");
                    break;

                case SprinklerConnectionType.Branch_ByConstant:
                    this.Text1 = CRevString.localStr(0xF42A, "By constant");
                    break;

                case SprinklerConnectionType.Branch_ByLevel:
                    this.Text1 = CRevString.localStr(0xF42C, "By level");
                    break;

                case SprinklerConnectionType.SprHead_Direct:
                    this.Text1 = CRevString.localStr(0xF42E, "Direct");
                    break;

                case SprinklerConnectionType.SprHead_ShiftSide:
                    this.Text1 = CRevString.localStr(0xF430, "Offset");
                    break;

                case SprinklerConnectionType.SprHead_ShiftBoth:
                case (SprinklerConnectionType)128:
                    this.Text1 = CRevString.localStr(0xF432, "Offset and height");
                    break;

                default:
                    throw new ArgumentException("Unknown type", "conType");
            }
        }

        // Fields
        private bool m_hChangePending;
        private bool m_xChangePending;
        /// <summary>
        /// Baseline each input is compared with while its flag is set; it has meaning only while
        /// that flag is true.
        /// </summary>
        private int m_lastUsed_h_Value;
        private int m_lastUsed_x_Value;
    }
}
