/*
 * View model logic for a crossing dialog. A base class manages the tray and conduit bend radius
 * inputs, angle and offset state, and a configuration-changed event; a derived class adds offset,
 * tolerance and the rule for when the dialog may close. Order matters: setDefaultBendRadius
 * decides which radius fields are shown and what they start with, and OnWindowLoaded restores
 * saved values only into fields already marked as shown. OnWindowLoaded then clamps the conduit
 * radius and only afterwards attaches the change handlers and validators. Edits set changed flags,
 * and canUpdateBendRadius and canClose read those flags and each field's validity to enable
 * commands. Disposal runs derived cleanup first, then the base cleanup that detaches the handlers.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;
using Welvidor.WPFAPI.Utils;

namespace Welvidor.BelviLix.ViewModels
{
    [DefaultMember("Item")]
    public partial class CRevCrossingBaseVM : WindowVM, IDisposable
    {
        /// <summary>
        /// Backing delegate for confChanged. Because of MethodImplOptions.Synchronized, add and
        /// remove combine into it under a lock on this instance.
        /// </summary>
        private EventHandler m_confChanged;

        private RelayCommand m_refreshButton;

        private RelayCommand m_refreshBendRadiusButton;

        private CRevViewSelectorVM m_previewVm;

        private double m_minBendRadius;

        protected bool m_noConfChange;

        private bool m_internalAngleChange;

        public event EventHandler confChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_confChanged = (EventHandler)Delegate.Combine(m_confChanged, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_confChanged = (EventHandler)Delegate.Remove(m_confChanged, value);
            }
        }

        /// <summary>
        /// Copies the delegate to a local before the null check, so a handler removed on another
        /// thread between the check and the call can't turn the invocation into a null dereference.
        /// </summary>
        protected void raise_confChanged(object value0, EventArgs value1)
        {
            EventHandler eventHandler;
            eventHandler = m_confChanged;
            if (eventHandler != null)
            {
                eventHandler.Invoke(value0, value1);
            }
        }

        public RelayCommand refreshButton
        {
            get
            {
                return m_refreshButton;
            }
            set
            {
                m_refreshButton = value;
            }
        }

        public RelayCommand refreshBendRadiusButton
        {
            get
            {
                return m_refreshBendRadiusButton;
            }
            set
            {
                m_refreshBendRadiusButton = value;
            }
        }

        [RestorableProperty(IsNested = true)]
        public CRevViewSelectorVM previewVm
        {
            get
            {
                return m_previewVm;
            }
            set
            {
                m_previewVm = value;
            }
        }

        /// <summary>
        /// Each property below reads and writes the base class store through PropertyValue and
        /// SetPropertyValue, using its own name as the key. Renaming a property therefore means
        /// renaming its key string as well.
        /// </summary>
        [RestorableProperty]
        public virtual bool isExpanded
        {
            get
            {
                return PropertyValue<bool>("isExpanded");
            }
            set
            {
                SetPropertyValue("isExpanded", value);
            }
        }

        public virtual bool offsetChanged
        {
            get
            {
                return PropertyValue<bool>("offsetChanged");
            }
            set
            {
                SetPropertyValue("offsetChanged", value);
            }
        }

        /// <summary>
        /// One flag for each suffix from 15 to 90. Nothing in this class reads or writes them.
        /// </summary>
        public virtual bool angleEnabled15
        {
            get
            {
                return PropertyValue<bool>("angleEnabled15");
            }
            set
            {
                SetPropertyValue("angleEnabled15", value);
            }
        }

        public virtual bool angleEnabled30
        {
            get
            {
                return PropertyValue<bool>("angleEnabled30");
            }
            set
            {
                SetPropertyValue("angleEnabled30", value);
            }
        }

        public virtual bool angleEnabled45
        {
            get
            {
                return PropertyValue<bool>("angleEnabled45");
            }
            set
            {
                SetPropertyValue("angleEnabled45", value);
            }
        }

        public virtual bool angleEnabled60
        {
            get
            {
                return PropertyValue<bool>("angleEnabled60");
            }
            set
            {
                SetPropertyValue("angleEnabled60", value);
            }
        }

        public virtual bool angleEnabled75
        {
            get
            {
                return PropertyValue<bool>("angleEnabled75");
            }
            set
            {
                SetPropertyValue("angleEnabled75", value);
            }
        }

        public virtual bool angleEnabled90
        {
            get
            {
                return PropertyValue<bool>("angleEnabled90");
            }
            set
            {
                SetPropertyValue("angleEnabled90", value);
            }
        }

        /// <summary>
        /// canClose refuses to close while this flag is true, and does the same for offsetChanged.
        /// </summary>
        public virtual bool angleChanged
        {
            get
            {
                return PropertyValue<bool>("angleChanged");
            }
            set
            {
                SetPropertyValue("angleChanged", value);
            }
        }

        public virtual InputFieldVM<int> angle
        {
            get
            {
                return PropertyValue<InputFieldVM<int>>("angle");
            }
            set
            {
                SetPropertyValue("angle", value);
            }
        }

        /// <summary>
        /// setDefaultBendRadius and OnWindowLoaded dereference the bend radius inputs without null
        /// checks, so the inputs must be assigned before either runs. Only cleanUp tolerates null.
        /// </summary>
        public virtual InputFieldVM<double> trayBendRadius
        {
            get
            {
                return PropertyValue<InputFieldVM<double>>("trayBendRadius");
            }
            set
            {
                SetPropertyValue("trayBendRadius", value);
            }
        }

        public virtual InputFieldVM<double> conduitBendRadius
        {
            get
            {
                return PropertyValue<InputFieldVM<double>>("conduitBendRadius");
            }
            set
            {
                SetPropertyValue("conduitBendRadius", value);
            }
        }

        /// <summary>
        /// Set to true by the ValueChanged handlers attached in OnWindowLoaded. Nothing in this
        /// class clears them.
        /// </summary>
        public virtual bool conduitBendRadiusChanged
        {
            get
            {
                return PropertyValue<bool>("conduitBendRadiusChanged");
            }
            set
            {
                SetPropertyValue("conduitBendRadiusChanged", value);
            }
        }

        public virtual bool trayBendRadiusChanged
        {
            get
            {
                return PropertyValue<bool>("trayBendRadiusChanged");
            }
            set
            {
                SetPropertyValue("trayBendRadiusChanged", value);
            }
        }

        /// <summary>
        /// Visibility flags that only setDefaultBendRadius sets, and only ever to true. They also
        /// decide which fields OnWindowLoaded restores and which fields canUpdateBendRadius
        /// validates.
        /// </summary>
        public virtual bool showBendRadius
        {
            get
            {
                return PropertyValue<bool>("showBendRadius");
            }
            set
            {
                SetPropertyValue("showBendRadius", value);
            }
        }

        public virtual bool showTrayBendRadius
        {
            get
            {
                return PropertyValue<bool>("showTrayBendRadius");
            }
            set
            {
                SetPropertyValue("showTrayBendRadius", value);
            }
        }

        public virtual bool showConduitBendRadius
        {
            get
            {
                return PropertyValue<bool>("showConduitBendRadius");
            }
            set
            {
                SetPropertyValue("showConduitBendRadius", value);
            }
        }

        /// <summary>
        /// Restored radius values that override the defaults in OnWindowLoaded when they are above
        /// 0.1. Nothing in this class writes them.
        /// </summary>
        [RestorableProperty]
        public virtual double savedCableTrayBendRadius
        {
            get
            {
                return PropertyValue<double>("savedCableTrayBendRadius");
            }
            set
            {
                SetPropertyValue("savedCableTrayBendRadius", value);
            }
        }

        [RestorableProperty]
        public virtual double savedConduitBendRadius
        {
            get
            {
                return PropertyValue<double>("savedConduitBendRadius");
            }
            set
            {
                SetPropertyValue("savedConduitBendRadius", value);
            }
        }

        /// <summary>
        /// In the derived dialog, a non-empty errorMsg blocks canClose.
        /// </summary>
        public virtual string errorMsg
        {
            get
            {
                return PropertyValue<string>("errorMsg");
            }
            set
            {
                SetPropertyValue("errorMsg", value);
            }
        }

        public virtual string infoMsg
        {
            get
            {
                return PropertyValue<string>("infoMsg");
            }
            set
            {
                SetPropertyValue("infoMsg", value);
            }
        }

        /// <summary>
        /// Radii at or below 0.1 count as absent. When both are present, the smaller is raised to
        /// the larger so both fields start equal: tray 50 and conduit 80 give 80 in both. With tray
        /// 50 and conduit 0, only the tray field is shown, with 50, and minBendRadius keeps its old
        /// value. With both at or below 0.1 nothing changes, not even showBendRadius. Flags are set
        /// to true here and never reset.
        /// </summary>
        public void setDefaultBendRadius(double trayRadius, double conduitRadius, double minimumBendRadius)
        {
            if (trayRadius > 0.1 || conduitRadius > 0.1)
            {
                showBendRadius = true;
                if (trayRadius > 0.1 && conduitRadius > 0.1)
                {
                    // Equal radii fall through both branches unchanged.
                    if (trayRadius > conduitRadius)
                    {
                        conduitRadius = trayRadius;
                    }
                    else if (conduitRadius > trayRadius)
                    {
                        trayRadius = conduitRadius;
                    }
                }
                if (trayRadius > 0.1)
                {
                    showTrayBendRadius = true;
                    trayBendRadius.Value = trayRadius;
                }
                if (conduitRadius > 0.1)
                {
                    showConduitBendRadius = true;
                    conduitBendRadius.Value = conduitRadius;
                    // The minimum is stored without comparing it to the conduit radius. A default
                    // below it stays until OnWindowLoaded clamps it.
                    minBendRadius = minimumBendRadius;
                }
            }
        }

        /// <summary>
        /// Runs the base load first, then lays restored values over the defaults. A saved value at
        /// or below 0.1 counts as none, and the default stays.
        /// </summary>
        public override void OnWindowLoaded()
        {
            base.OnWindowLoaded();
            if (showTrayBendRadius && savedCableTrayBendRadius > 0.1)
            {
                trayBendRadius.Value = savedCableTrayBendRadius;
            }
            if (showConduitBendRadius)
            {
                if (savedConduitBendRadius > 0.1)
                {
                    conduitBendRadius.Value = savedConduitBendRadius;
                }
                // The clamp applies to default and restored values alike. Saved 30 with a minimum
                // of 40 gives 40, so the field starts valid under checkConduitBendRadius.
                if (conduitBendRadius.Value < minBendRadius)
                {
                    conduitBendRadius.Value = minBendRadius;
                }
            }
            // Handlers and validators are attached after the values above are written. Those
            // writes therefore never reach trayBendRadiusUpdated or conduitBendRadiusUpdated, and
            // the changed flags keep their values. A second call would attach the handlers a
            // second time.
            trayBendRadius.ValueChanged += trayBendRadiusUpdated;
            trayBendRadius.ValueValidation = checkTrayBendRadius;
            conduitBendRadius.ValueChanged += conduitBendRadiusUpdated;
            conduitBendRadius.ValueValidation = checkConduitBendRadius;
        }

        /// <summary>
        /// An edited radius is marked changed, so the refresh button applies it.
        /// </summary>
        protected void trayBendRadiusUpdated(object sender, EventArgs e)
        {
            trayBendRadiusChanged = true;
        }

        protected void conduitBendRadiusUpdated(object sender, EventArgs e)
        {
            conduitBendRadiusChanged = true;
        }

        protected bool checkTrayBendRadius(double val, ref string err)
        {
            // Zero is accepted. Any negative value fails with a localized message from
            // CRevString.localStr.
            if (val >= 0.0)
                return true;
            err = CRevString.localStr(63484, "Value should be zero or greater than zero");
            return false;
        }

        /// <summary>
        /// A conduit bend radius may not go below the minimum of the conduits crossed.
        /// </summary>
        protected bool checkConduitBendRadius(double val, ref string err)
        {
            // The message joins the double using the current culture's formatting: a minimum of 40
            // gives "Minimum: 40", while 12.5 shows as "Minimum: 12,5" under a comma-decimal
            // culture. If minBendRadius was never set it is 0.0, so any non-negative value passes.
            if (val >= minBendRadius)
                return true;
            err = "Minimum: " + minBendRadius;
            return false;
        }

        /// <summary>
        /// Detaches the bend radius handlers that OnWindowLoaded attached.
        /// </summary>
        protected void cleanUp()
        {
            // The null checks let disposal run even when the input fields were never assigned.
            // Only the ValueChanged handlers are removed; the validation delegates set in
            // OnWindowLoaded stay on the fields.
            if (trayBendRadius != null)
                trayBendRadius.ValueChanged -= trayBendRadiusUpdated;
            if (conduitBendRadius != null)
                conduitBendRadius.ValueChanged -= conduitBendRadiusUpdated;
        }

        /// <summary>
        /// A command gate that mirrors InUse. The parameter is not read.
        /// </summary>
        protected bool canUpdateConfiguration(object dmy)
        {
            bool num;
            if (base.InUse)
            {
                num = true;
            }
            else
            {
                num = false;
            }
            return num;
        }

        protected bool canUpdateBendRadius(object dmy)
        {
            // Enables the bend radius refresh only when every shown field holds a valid value.
            // Both shown needs both valid, one shown needs that one valid, and none shown gives
            // false. Hidden fields are not checked, even when invalid.
            bool num = false;
            if (base.InUse)
            {
                if (showTrayBendRadius && showConduitBendRadius)
                {
                    if (trayBendRadius.IsValueValid && conduitBendRadius.IsValueValid)
                    {
                        num = true;
                    }
                }
                else if (showTrayBendRadius)
                {
                    if (trayBendRadius.IsValueValid)
                    {
                        num = true;
                    }
                }
                else if (showConduitBendRadius && conduitBendRadius.IsValueValid)
                {
                    num = true;
                }
            }
            return num;
        }

        /// <summary>
        /// Lower bound for the conduit radius. It starts at 0.0 and changes only in
        /// setDefaultBendRadius, when a conduit radius above 0.1 is given.
        /// </summary>
        protected double minBendRadius
        {
            get
            {
                return m_minBendRadius;
            }
            set
            {
                m_minBendRadius = value;
            }
        }

        /// <summary>
        /// Only the disposing path does any work. Called with false, it does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                cleanUp();
            }
        }

        /// <summary>
        /// Sealed, so derived classes extend disposal only through Dispose(bool). SuppressFinalize
        /// tells the runtime not to run a finalizer for this object once cleanup is done.
        /// </summary>
        public sealed override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    [DefaultMember("Item")]
    public partial class CRevCrossingVM : CRevCrossingBaseVM
    {
        private RelayCommand m_okCmd;

        private RelayCommand m_alignCmd;

        private bool m_requestAlignment;

        private bool m_internalOffsetChange;

        /// <summary>
        /// These values live in the same keyed store. Of the offset values, only offsetError is
        /// read in this class, by canClose.
        /// </summary>
        public virtual bool offsetError
        {
            get
            {
                return PropertyValue<bool>("offsetError");
            }
            set
            {
                SetPropertyValue("offsetError", value);
            }
        }

        public virtual double maxOffset
        {
            get
            {
                return PropertyValue<double>("maxOffset");
            }
            set
            {
                SetPropertyValue("maxOffset", value);
            }
        }

        public virtual double minOffset
        {
            get
            {
                return PropertyValue<double>("minOffset");
            }
            set
            {
                SetPropertyValue("minOffset", value);
            }
        }

        public virtual double calcOffset
        {
            get
            {
                return PropertyValue<double>("calcOffset");
            }
            set
            {
                SetPropertyValue("calcOffset", value);
            }
        }

        /// <summary>
        /// The restored tolerance, copied into the tolerance input once the window loads.
        /// </summary>
        [RestorableProperty]
        public virtual double toleranceValue
        {
            get
            {
                return PropertyValue<double>("toleranceValue");
            }
            set
            {
                SetPropertyValue("toleranceValue", value);
            }
        }

        public virtual string calcOffsetString
        {
            get
            {
                return PropertyValue<string>("calcOffsetString");
            }
            set
            {
                SetPropertyValue("calcOffsetString", value);
            }
        }

        public virtual InputFieldVM<double> offset
        {
            get
            {
                return PropertyValue<InputFieldVM<double>>("offset");
            }
            set
            {
                SetPropertyValue("offset", value);
            }
        }

        public virtual InputFieldVM<double> tolerance
        {
            get
            {
                return PropertyValue<InputFieldVM<double>>("tolerance");
            }
            set
            {
                SetPropertyValue("tolerance", value);
            }
        }

        public RelayCommand okCmd
        {
            get
            {
                return m_okCmd;
            }
            set
            {
                m_okCmd = value;
            }
        }

        public RelayCommand alignCmd
        {
            get
            {
                return m_alignCmd;
            }
            set
            {
                m_alignCmd = value;
            }
        }

        /// <summary>
        /// A plain field-backed flag with no change notification, unlike the store-backed
        /// properties above.
        /// </summary>
        public bool requestAlignment
        {
            get
            {
                return m_requestAlignment;
            }
            set
            {
                m_requestAlignment = value;
            }
        }

        public override void OnWindowLoaded()
        {
            // After the base load, copies the restored toleranceValue into the tolerance input,
            // which must be non-null by then.
            base.OnWindowLoaded();
            tolerance.Value = toleranceValue;
        }

        private void close(object dmy)
        {
        }

        /// <summary>
        /// The crossing dialog holds nothing of its own to release; the base cleanup follows.
        /// </summary>
        private void cleanUpCrossing()
        {
        }

        private bool canClose(object dmy)
        {
            // Checks run in order, and the first failing check returns false: not in use, a set
            // offsetChanged or angleChanged flag, an invalid offset or angle input, offsetError,
            // or a non-empty errorMsg. For example, with everything valid and unchanged but
            // errorMsg "x", the result is false. Only when all checks pass is it true.
            bool result;
            if (base.InUse)
            {
                if (offsetChanged)
                {
                    result = false;
                }
                else if (angleChanged)
                {
                    result = false;
                }
                else if (!offset.IsValueValid)
                {
                    result = false;
                }
                else if (!angle.IsValueValid)
                {
                    result = false;
                }
                else if (offsetError)
                {
                    result = false;
                }
                else if (!string.IsNullOrEmpty(errorMsg))
                {
                    result = false;
                }
                else
                {
                    result = true;
                }
            }
            else
            {
                result = false;
            }
            return result;
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            // On the disposing path, the return inside try still runs the finally block. So
            // base.Dispose(true) runs exactly once after cleanUpCrossing, even if that call
            // throws. The call after the if is reached only when disposing is false.
            if (disposing)
            {
                try
                {
                    cleanUpCrossing();
                    return;
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
            base.Dispose(disposing);
        }
    }
}
