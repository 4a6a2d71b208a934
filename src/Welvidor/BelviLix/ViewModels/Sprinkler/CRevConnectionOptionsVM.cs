/*
 * Holds the choices a view binds to for sprinkler pipe connections: branch and head connection
 * types with their height and offset inputs, a slope list and two head flags. getActiveSettings
 * passes the chosen values to a caller's callback. The connection type items sit in two static
 * lists that the first instance builds and every later instance reuses. Each instance hooks its
 * own handlers onto every shared item and removes them in Dispose, and head values are validated
 * by whichever instance was created last. An edit to an item marks refreshRequired, and the
 * refresh command clears the pending states and raises optionsChanged, but only while InUse is
 * true.
 */
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;
using System;
using System.Collections.Generic;
using System.Windows.Data;

namespace Welvidor.BelviLix.ViewModels.Sprinkler
{
    /// <summary>
    /// Dispose must be called: each instance subscribes handlers on items held in static lists, and
    /// those delegates keep the instance reachable until detachHandlers removes them.
    /// </summary>
    internal class CRevConnectionOptionsVM : VMBase, IDisposable
    {
        //-------------------------------------------------------------------------------------------
        //  Private members.
        //-------------------------------------------------------------------------------------------

        private static List<CRevConnectionTypeItemVM> sm_headConTypeList;
        /// <summary>
        /// Both static lists are shared by all instances, so a pending change, revert or cleared
        /// state on an item is seen by every live instance. This branch list is built once with
        /// three types.
        /// </summary>
        private static List<CRevConnectionTypeItemVM> sm_branchConTypeList;
        /// <summary>
        /// Set by every constructor, so the newest instance validates all head items. While it is
        /// null, checkHeadValue accepts any value.
        /// </summary>
        private static CRevConnectionOptionsVM sm_headValidationOwner;
        /// <summary>
        /// Backing delegate for optionsChanged, which only handleOptionsChanged raises.
        /// </summary>
        private EventHandler m_optionsChanged;
        /// <summary>
        /// The slopes view wraps this list directly, so setSlopeList refills it before building a
        /// new view.
        /// </summary>
        private readonly List<double> m_slopes;
        /// <summary>
        /// Pipe height in millimetres. It becomes the first build's Branch_ByLevel height and, on
        /// every construction, the height of every shared head item.
        /// </summary>
        private int m_pipeH_mm;
        /// <summary>
        /// Consulted by the refreshRequired getter only when no shared item has a pending h or x
        /// change.
        /// </summary>
        private bool m_refreshRequired;
        private RelayCommand m_refreshCmd;

        //-------------------------------------------------------------------------------------------
        //  Constructors.
        //-------------------------------------------------------------------------------------------

        public CRevConnectionOptionsVM(int pipeH_mm)
        {
            // Must exist before createSlopes runs below, which wraps it.
            m_slopes = new List<double>();
            // Keeps handleOptionsChanged inert while the constructor's own setters run, such as
            // HeadConnectionsByLevel below. InUse must become true before option changes clear
            // pending states or raise optionsChanged.
            base.InUse = false;

            // Assigned before the create calls because both list builders read it.
            m_pipeH_mm = pipeH_mm;
            connectionOptions = createConnectionOptions();
            brachConnections = createBranchPipeConnections();              
            // Also makes this instance the head validation owner and overwrites the heights of the
            // shared head items.
            headConnections = createSprPipeConnections();              
            slopes = createSlopes();            
            // While this is true, checkValue accepts every head value, including negative ones.
            HeadConnectionsByLevel = true;

            refreshCmd = new RelayCommand(
              refreshCmdExecute,
              canRefreshCmdExecute );
        }

        /// <summary>
        /// Undoes the subscriptions made in the two list builders, one removal per addition. The
        /// shared lists themselves are left in place for other instances.
        /// </summary>
        private void detachHandlers()
        {
            CRevConnectionTypeItemVM typeItemVM = null;

            typeItemVM = null;
            headConnections.CurrentChanged -= OnSprPipeConnectionsChanged;
            // Ownership is released only if it is still ours, so disposing an older instance does
            // not drop the validation of a newer one.
            if (ReferenceEquals(sm_headValidationOwner, this))
            {
                sm_headValidationOwner = null;
            }

            foreach (CRevConnectionTypeItemVM item in sm_headConTypeList)
            {
                item.h.ValueChanged -= OnOptionsChanged;
                item.x.ValueChanged -= OnOptionsChanged;
                item.pendingChangeReverted -= OnOptionsChanged;
            }

            foreach (CRevConnectionTypeItemVM item in sm_branchConTypeList)
            {
                typeItemVM = item;
                typeItemVM.h.ValueChanged -= OnOptionsChanged;
                typeItemVM.x.ValueChanged -= OnOptionsChanged;
                typeItemVM.pendingChangeReverted -= OnOptionsChanged;
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// The explicit accessors combine and remove delegates on the backing field.
        /// </summary>
        public event EventHandler optionsChanged
        {
            add
            {
                m_optionsChanged = (EventHandler)Delegate.Combine(m_optionsChanged, value);
                GC.KeepAlive(this);
            }
            remove
            {
                m_optionsChanged = (EventHandler)Delegate.Remove(m_optionsChanged, value);
                GC.KeepAlive(this);
            }
        }
        protected void raise_optionsChanged(object value0, EventArgs value1)
        {
            // The handler list is copied to a local, so it cannot change between the null check
            // and the call.
            EventHandler eventHandler = null;
            eventHandler = m_optionsChanged;
            if (eventHandler != null)
            {
                eventHandler(value0, value1);
            }
        }

        //-------------------------------------------------------------------------------------------
        //  Public members.
        //-------------------------------------------------------------------------------------------

        public virtual ListCollectionView connectionOptions
        {
            get
            {
                System.Windows.Data.ListCollectionView val;
                val = PropertyValue<ListCollectionView>("connectionOptions");
                return val;
            }
            set
            {
                SetPropertyValue<ListCollectionView>("connectionOptions", value);
            }
        }

        public virtual SimpleItemVM selectedConnectionOption
        {
            get
            {
                SimpleItemVM val;
                val = PropertyValue<SimpleItemVM>("selectedConnectionOption");
                return val;
            }

            set
            {
                SetPropertyValue<SimpleItemVM>("selectedConnectionOption", value);
            }
        }

        public virtual ListCollectionView brachConnections
        {
            get
            {
                System.Windows.Data.ListCollectionView val;
                val = PropertyValue<ListCollectionView>("brachConnections");
                return val;
            }
            set
            {
                SetPropertyValue<ListCollectionView>("brachConnections", value);
            }
        }

        public virtual ListCollectionView headConnections
        {
            get
            {
                System.Windows.Data.ListCollectionView val;
                val = PropertyValue<ListCollectionView>("headConnections");
                return val;
            }
            set
            {
                SetPropertyValue<ListCollectionView>("headConnections", value);
            }
        }
        public virtual ListCollectionView slopes
        {
            get
            {
                System.Windows.Data.ListCollectionView val;
                val = PropertyValue<ListCollectionView>("slopes");
                return val;
            }
            set
            {
                SetPropertyValue<ListCollectionView>("slopes", value);
            }
        }

        [RestorableProperty]
        public CRevConnectionTypeItemVM selectedBranchConnection
        {
            get
            {
                CRevConnectionTypeItemVM val;
                val = PropertyValue<CRevConnectionTypeItemVM>("selectedBranchConnection");
                return val;
            }
            set
            {
                // If an equal item already exists in the list, that list item replaces the value
                // and takes its h and x text. The selection then always refers to a shared,
                // subscribed item.
                getContainedItem(brachConnections, ref value);
                SetPropertyValue<CRevConnectionTypeItemVM>("selectedBranchConnection", value);
                // While InUse, this clears every pending state and raises optionsChanged.
                handleOptionsChanged();
            }
        }

        [RestorableProperty]
        public CRevConnectionTypeItemVM selectedHeadConnection
        {
            get
            {
                CRevConnectionTypeItemVM val;
                val = PropertyValue<CRevConnectionTypeItemVM>("selectedHeadConnection");
                return val;
            }
            set
            {
                // Same swap as for the branch selection, against the head list.
                getContainedItem(headConnections, ref value);
                SetPropertyValue<CRevConnectionTypeItemVM>("selectedHeadConnection", value);
                handleOptionsChanged();
            }
        }

        /// <summary>
        /// Reset to 0.0 by createSlopes when the slope list is empty.
        /// </summary>
        [RestorableProperty]
        public virtual double slope
        {
            get
            {
                return PropertyValue<double>("slope");
            }
            set
            {
                SetPropertyValue<double>("slope", value);
            }
        }

        /// <summary>
        /// Set true by createSlopes when at least one slope is present.
        /// </summary>
        public virtual bool slopesAvailable
        {
            get
            {
                return PropertyValue<bool>("slopesAvailable");
            }
            set
            {
                SetPropertyValue<bool>("slopesAvailable", value);
            }
        }

        /// <summary>
        /// Passed through to the getActiveSettings callback unchanged.
        /// </summary>
        [RestorableProperty]
        public virtual bool useSlopeOnBranches
        {
            get
            {
                return PropertyValue<bool>("useSlopeOnBranches");
            }
            set
            {
                SetPropertyValue<bool>("useSlopeOnBranches", value);
            }
        }

        /// <summary>
        /// False, when head connection calculations are not made per level.
        /// </summary>
        [RestorableProperty]
        public bool HeadConnectionsByLevel
        {
            get
            {
                return PropertyValue<bool>("HeadConnectionsByLevel");
            }// end get
            set
            {
                SetPropertyValue<bool>("HeadConnectionsByLevel", value);
                // Besides notifying listeners, this flips the checkValue outcome for head inputs
                // from accept-all to reject-negatives.
                handleOptionsChanged();
            }// end set
        }// end property HeadConnectionsByLevel

        /// <summary>
        /// Driven by OnSprPipeConnectionsChanged from the role of the current head item. Setting it
        /// does not call handleOptionsChanged.
        /// </summary>
        public virtual bool HeadConnectionsByEnabled
        {
            get
            {
                return PropertyValue<bool>("HeadConnectionsByEnabled");
            }// end get
            set
            {
                SetPropertyValue<bool>("HeadConnectionsByEnabled", value);
            }// end set
        }// end property HeadConnectionsByEnabled

        /// <summary>
        /// Returns true as soon as any shared branch or head item has a pending h or x change, even
        /// if m_refreshRequired is false. For example, a pending h on one head item makes this true
        /// for every instance.
        /// </summary>
        public bool refreshRequired
              {
            get
            {
                bool bRv = false;
                
                foreach (CRevConnectionTypeItemVM item in sm_branchConTypeList)
                {
                    if (item.hChangePending || item.xChangePending)
                    {
                        GC.KeepAlive(this);
                        return true;
                    }
                }
                foreach (CRevConnectionTypeItemVM item in sm_headConTypeList)
                {
                    if (item.hChangePending || item.xChangePending)
                    {
                        GC.KeepAlive(this);
                        return true;
                    }
                }

                bRv = m_refreshRequired;

                return bRv;
            }
            set
            {
                m_refreshRequired = value;
                // Only a true assignment notifies. A false assignment is silent, which is why
                // refreshCmdExecute notifies on its own.
                if (m_refreshRequired)
                {
                    NotifyPropertyChanged("refreshRequired");
                }
            }
        }

        /// <summary>
        /// Assigned in the constructor. Its CanExecute depends on refreshRequired and optionsOK.
        /// </summary>
        public RelayCommand refreshCmd
        {
            get { return m_refreshCmd; }
            set { m_refreshCmd = value; }
        }

        /// <summary>
        /// The callback receives, in this order: branch type, branch height, head type, head cross
        /// height, head height, slope, useSlopeOnBranches and HeadConnectionsByLevel. Both
        /// selections must be set before this is called.
        /// </summary>
        public void getActiveSettings(
          Action<SprinklerConnectionType, int, SprinklerConnectionType, int, int, double, bool, bool> optionSetCallback)
        {
            int headCrossHeight_mm = 0;
            int branchHCh_mm = 0;
            int headHCh_mm = 0;

            // null invokation check.
            if (!string.IsNullOrEmpty(selectedBranchConnection.h.ValueString))
            {
                // An input with empty text contributes 0 instead of its Value. For example, a
                // blank branch h text leaves branchHCh_mm at 0.
                branchHCh_mm = selectedBranchConnection.h.Value;
            }
            if (!string.IsNullOrEmpty(selectedHeadConnection.x.ValueString))
            {
                headCrossHeight_mm = selectedHeadConnection.x.Value;
            }
            if (!string.IsNullOrEmpty(selectedHeadConnection.h.ValueString))
            {
                headHCh_mm = selectedHeadConnection.h.Value;
            }

            // Item roles are stored as integers and are cast back to SprinklerConnectionType here.
            optionSetCallback(
              (SprinklerConnectionType)this.selectedBranchConnection.Role,
              branchHCh_mm,
              (SprinklerConnectionType)this.selectedHeadConnection.Role,
              headCrossHeight_mm,
              headHCh_mm,
              slope,
              useSlopeOnBranches,
              HeadConnectionsByLevel);
            GC.KeepAlive(this);
        }// end method getActiveSettings

        /// <summary>
        /// Reverts all pending changes.
        /// </summary>
        public void revertPendingChanges()
        {
            // Reverts run on the shared items, so they affect what every instance shows. Each
            // item's pendingChangeReverted is hooked to OnOptionsChanged.
            foreach (CRevConnectionTypeItemVM item in sm_branchConTypeList)
            {
                item.revertPendingChanges();
            }
            foreach (CRevConnectionTypeItemVM item in sm_headConTypeList)
            {
                item.revertPendingChanges();
            }
            GC.KeepAlive(this);
        }// end method revertPendingChanges

        public void setSlopeList(IList<double> slopes)
        {
            // Copies the given slopes so later changes to the caller's list are not seen. Any
            // previous slopes are dropped.
            m_slopes.Clear();
            m_slopes.AddRange(slopes);
            // A new view replaces the old one so bindings pick up the new contents. An empty list
            // also resets slope to 0.0.
            this.slopes = createSlopes();
        }// end method setSlopeList

        public void handleOptionsChanged()
        {
            // Nothing happens until InUse is true, so changes made during construction stay
            // silent.
            if (base.InUse)
            {
                // The pending states are cleared on the shared items. After this, refreshRequired
                // falls back to m_refreshRequired alone.
                foreach (CRevConnectionTypeItemVM item in sm_branchConTypeList)
                {
                    item.clearPendingStates(true, true);
                }
                foreach (CRevConnectionTypeItemVM item in sm_headConTypeList)
                {
                    item.clearPendingStates(true, true);
                }

                // Listeners re-read refreshRequired before optionsChanged tells subscribers to
                // apply the settings.
                NotifyPropertyChanged("refreshRequired");
                raise_optionsChanged(this, EventArgs.Empty);
            }
        }// end method handleOptionsChanged

        //-------------------------------------------------------------------------------------------
        //  Private methods.
        //-------------------------------------------------------------------------------------------

        private bool checkValue(int val, ref string err)
        {
            // If connection calculations are made by level, no node property need to be set on pipes.
            if (HeadConnectionsByLevel) 
            { 
                // In by-level mode every value passes; for example, -5 is accepted.
                return true; 
            }// end if
            // When calculations are made by subsystem, head connections at bottom nodes always need to be set.
            else if (val < 0)
            {
                // err is written only on failure. With by-level off, -5 returns false with this
                // message, while 0 passes.
                err = CRevString.localStr(62516, "Negative value not allowed.");
                GC.KeepAlive(this);
                return false;
            }// end if/else-if Check value

            return true;
        }// end method checkValue

        /// <summary>
        /// Static so the delegate stored in the shared head items is not bound to one instance. It
        /// routes each check to the current owner, and with no owner any value passes.
        /// </summary>
        private static bool checkHeadValue(int val, ref string err)
        {
            CRevConnectionOptionsVM owner = sm_headValidationOwner;
            return owner == null || owner.checkValue(val, ref err);
        }// end method checkHeadValue

        /// <summary>
        /// Builds two options with roles 1 and 2. Unlike the connection type lists, this list is
        /// created fresh for each instance.
        /// </summary>
        private ListCollectionView createConnectionOptions()
        {
            SimpleItemVM option = null;
            List<SimpleItemVM> list = null;

            option = null;

            list = new List<SimpleItemVM>();

            option = new SimpleItemVM(
              CRevString.localStr(62518, "Branch connection type"));
            option.Role = 1;
            list.Add(option);

            option = new SimpleItemVM(
              CRevString.localStr(62520, "Sprinkler head connection type"));
            option.Role = 2;
            list.Add(option);

            GC.KeepAlive(this);

            ListCollectionView retList = new ListCollectionView(list);
            return retList;
        }// end method createConnectionOptions

        private ListCollectionView createBranchPipeConnections()
        {
            CRevConnectionTypeItemVM item = null;
            ListCollectionView retList = null;
            item = null;

            // Only the first instance ever builds the branch items. Later instances reuse them
            // with whatever values they hold.
            if (sm_branchConTypeList == null)
            {
                sm_branchConTypeList = new List<CRevConnectionTypeItemVM>();
                sm_branchConTypeList.Add(new CRevConnectionTypeItemVM(SprinklerConnectionType.Branch_ShortestPath));
                sm_branchConTypeList.Add(new CRevConnectionTypeItemVM(SprinklerConnectionType.Branch_ByConstant));

                // Only the by-level branch type receives an initial height, taken from the first
                // instance's pipe height.
                item = new CRevConnectionTypeItemVM(SprinklerConnectionType.Branch_ByLevel);
                item.h.Value = m_pipeH_mm;
                sm_branchConTypeList.Add(item);
            }

            // Each instance adds its own handlers, so a value change notifies every live instance
            // until each one is disposed.
            foreach (CRevConnectionTypeItemVM vm in sm_branchConTypeList)
            {
                vm.h.ValueChanged += OnOptionsChanged;
                vm.x.ValueChanged += OnOptionsChanged;
                vm.pendingChangeReverted += OnOptionsChanged;
            }

            // Each instance gets its own view over the shared list, so the current item differs
            // per instance while the items themselves are shared.
            retList = new ListCollectionView(sm_branchConTypeList);
            GC.KeepAlive(this);
            return retList;
        }// end method createBranchPipeConnections

        private ListCollectionView createSprPipeConnections()
        {
            InputFieldVM<int>.ValidationDelegate validationDelegate = null;

            // Taking ownership on every call means the newest instance's HeadConnectionsByLevel
            // governs validation for all head items.
            sm_headValidationOwner = this;
            validationDelegate = checkHeadValue;

            ListCollectionView retList = null;
            // All four head types use checkValue from the most recently created live instance.
            if (sm_headConTypeList == null)
            {
                sm_headConTypeList = new List<CRevConnectionTypeItemVM>();
                sm_headConTypeList.Add(new CRevConnectionTypeItemVM(SprinklerConnectionType.SprHead_Direct, validationDelegate));
                sm_headConTypeList.Add(new CRevConnectionTypeItemVM(SprinklerConnectionType.SprHead_ShiftSide, validationDelegate));
                sm_headConTypeList.Add(new CRevConnectionTypeItemVM(SprinklerConnectionType.SprHead_ShiftBoth, validationDelegate));
                sm_headConTypeList.Add(new CRevConnectionTypeItemVM(SprinklerConnectionType.SprHead_ShiftBothAway, validationDelegate));
            }

            foreach (CRevConnectionTypeItemVM vm in sm_headConTypeList)
            {
                vm.h.ValueChanged += OnOptionsChanged;
                // Runs for every instance, so a new instance resets the height of all shared head
                // items to its own pipe height, including items another live instance shows.
                vm.h.Value = m_pipeH_mm;
                vm.x.ValueChanged += OnOptionsChanged;
                vm.pendingChangeReverted += OnOptionsChanged;
            }

            retList = new ListCollectionView(sm_headConTypeList);
            // Keeps HeadConnectionsByEnabled in step with the current head item. detachHandlers
            // removes this hook.
            retList.CurrentChanged += OnSprPipeConnectionsChanged;
            GC.KeepAlive(this);
            return retList;
        }// end method createSprPipeConnections

        private ListCollectionView createSlopes()
        {
            // An empty list leaves slopesAvailable unchanged and forces slope back to 0.0.
            if (m_slopes.Count != 0)
            {
                slopesAvailable = true;
            }
            else
            {
                slope = 0.0;
            }

            // The view wraps m_slopes itself rather than a copy.
            ListCollectionView retList = new ListCollectionView(m_slopes);
            return retList;
        }// end method createSlopes

        /// <summary>
        /// If the view is missing or has no current item, HeadConnectionsByEnabled keeps its
        /// previous value. Roles 64 and 128 enable it, and any other role disables it.
        /// </summary>
        private void OnSprPipeConnectionsChanged(object sender, EventArgs e)
        {
            CRevConnectionTypeItemVM typeItemVM = null;
            if (headConnections != null)
            {
                if (headConnections.CurrentItem != null)
                {
                    typeItemVM = (CRevConnectionTypeItemVM)headConnections.CurrentItem;
                    if (typeItemVM.Role == 64 || typeItemVM.Role == 128)
                    {
                        HeadConnectionsByEnabled = true;
                    }
                    else
                    {
                        HeadConnectionsByEnabled = false;
                    }// end if/else connection type "ShiftBoth" or "ShiftBothAway"
                }
            }
        }// end method OnSprPipeConnectionsChanged

        /// <summary>
        /// Only prompts a re-read of refreshRequired. optionsChanged is raised later, when a
        /// refresh or a selection change calls handleOptionsChanged.
        /// </summary>
        private void OnOptionsChanged(object sender, EventArgs e)
        {
            NotifyPropertyChanged("refreshRequired");
        }// end method OnOptionsChanged

        /// <summary>
        /// A null selection counts as valid. Any selected item whose x or h input is invalid blocks
        /// the refresh.
        /// </summary>
        private bool optionsOK()
        {
            if (selectedBranchConnection != null)
            {
                if (!selectedBranchConnection.x.IsValueValid || !selectedBranchConnection.h.IsValueValid)
                {
                    GC.KeepAlive(this);
                    return false;
                }
            }// end if
            if (selectedHeadConnection != null)
            {
                if (!selectedHeadConnection.x.IsValueValid || !selectedHeadConnection.h.IsValueValid)
                {
                    GC.KeepAlive(this);
                    return false;
                }
            }// end if

            return true;
        }// end method optionsOK

        /// <summary>
        /// Refresh is allowed only when something is pending or flagged and the selected inputs
        /// validate.
        /// </summary>
        private bool canRefreshCmdExecute(object dmy)
        {
            if (refreshRequired && optionsOK())
            {
                return true;
            }
            else
            {
                return false;
            }
        }// end method canRefreshCmdExecute

        private void refreshCmdExecute(object dmy)
        {
            // Pending states are cleared first, so the refreshRequired getter then depends on the
            // flag that is set false next.
            handleOptionsChanged();
            refreshRequired = false;
            // This explicit notify is needed because the setter stays silent when set to false.
            NotifyPropertyChanged("refreshRequired");
        }// end method refreshCmdExecute

        /// <summary>
        /// Swaps an item that equals a list entry but is a different object for that entry,
        /// carrying its h and x text over. With no match, or with a null view, the item is left as
        /// given.
        /// </summary>
        private void getContainedItem(ListCollectionView lcv, ref CRevConnectionTypeItemVM item)
        {
            CRevConnectionTypeItemVM currItem = null;
            currItem = null;

            if (lcv == null) { return; }
            foreach (CRevConnectionTypeItemVM lcvItem in lcv)
            {
                currItem = lcvItem;
                // Equals decides the match, so an item rebuilt from restored state can stand in
                // for a list entry without being the same object.
                if (currItem.Equals(item))
                {
                    if (!ReferenceEquals(currItem, item))
                    {
                        currItem.h.ValueString = item.h.ValueString;
                        currItem.x.ValueString = item.x.ValueString;
                        // The incoming duplicate is disposed once its text has been copied, and
                        // the reference now points to the shared list item.
                        item?.Dispose();
                        item = currItem;
                    }// end if resusable connection type.
                }// end if Match.
            }

            GC.KeepAlive(this);
        }// end method getContainedItem

        //-------------------------------------------------------------------------------------------
        //  Dispose methods.
        //-------------------------------------------------------------------------------------------

        protected virtual void Dispose(bool disposing) { if (disposing) { detachHandlers(); } }
        /// <summary>
        /// Detaches all handlers through Dispose(true) and suppresses finalization.
        /// </summary>
        public override sealed void Dispose() { Dispose(true); GC.SuppressFinalize(this); GC.KeepAlive(this); }
    }// end class CRevConnectionOptionsVM
}// end namespace Welvidor.BelviLix.ViewModels.Sprinkler
