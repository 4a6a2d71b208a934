/*
 * Acts as the view model for a Revit sewer-connection dialog. It holds four selectable lists:
 * primary angle pairs, secondary angle pairs, branch angles and slopes, each a ListCollectionView
 * over a private List. The init methods refill those lists and pick a current item, detaching
 * their change handlers while they do so. After that, user selection changes raise the
 * angleChanged or confChanged events, but only while InUse is true. Choosing a secondary angle
 * pair rebuilds the slope list from the pair's summed angles. getRoutingSettings then copies the
 * current selections into a native route-settings structure.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Data;

using Autodesk.Revit.DB;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;
using Welvidor.WPFAPI.Utils;
using Welvidor.BelviLix.ViewModels;
using Welvidor.BelviLix.Common.Data;

using BaseViewModel = Welvidor.WPFAPI.ViewModels.WindowVM;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevSewerConnectionVM : BaseViewModel, IDisposable
    {
        /// <summary>
        /// Command exposed through refreshButton; nothing in this class creates or runs it, so
        /// whoever binds the dialog must assign it.
        /// </summary>
        private RelayCommand m_refreshButton;

        /// <summary>
        /// Backing lists for the primary and secondary angle views. The views wrap these same List
        /// instances, so after changing a list directly the matching view must be refreshed before
        /// its CurrentItem can be trusted.
        /// </summary>
        private List<AnglePairItemVM> m_anglePrimaryItems;
        private List<AnglePairItemVM> m_angleSecondaryItems;
        /// <summary>
        /// Preview sub-view-model, restored as a nested property and disposed in Dispose(bool) when
        /// it implements IDisposable.
        /// </summary>
        private CRevViewSelectorVM m_previewVm;
        /// <summary>
        /// Backing lists for the branchAngles and slopes views. They are mutated directly by
        /// initBranchAngles and updateSlopeListByVerticalAngle.
        /// </summary>
        private List<SimpleItemVM> m_branchAngles;
        private List<SimpleItemVM> m_slopeItems;

        /// <summary>
        /// Raw pointer to native route settings, exposed through TheRouteSettings. This class only
        /// stores and returns it and never frees it.
        /// </summary>
        protected unsafe global::CRouteSettings* m_routeSettings;
        protected Document revitDoc;

        /// <summary>
        /// The views must exist before any init method or property getter runs, because those
        /// dereference the views without null checks. branchAngles and slopes have no setters, so
        /// their views are stored through SetPropertyValue under the same keys their getters read.
        /// </summary>
        public CRevSewerConnectionVM(Document document)
        {
            revitDoc = document;
            m_anglePrimaryItems = new List<AnglePairItemVM>();
            m_angleSecondaryItems = new List<AnglePairItemVM>();
            m_branchAngles = new List<SimpleItemVM>();
            m_slopeItems = new List<SimpleItemVM>();
            primaryAngles = new ListCollectionView(m_anglePrimaryItems);
            secondaryAngles = new ListCollectionView(m_angleSecondaryItems);
            SetPropertyValue<ListCollectionView>("branchAngles", new ListCollectionView(m_branchAngles));
            SetPropertyValue<ListCollectionView>("slopes", new ListCollectionView(m_slopeItems));
        }

        /// <summary>
        /// Returns the document passed to the constructor. updateSlopeListByVerticalAngle reads its
        /// units to format added slope entries.
        /// </summary>
        protected Document TheActiveDoc
        {
            get { return revitDoc; }
        }

        protected unsafe global::CRouteSettings* TheRouteSettings
        {
            get { return m_routeSettings; }
            set { m_routeSettings = value; }
        }

        /// <summary>
        /// Writes the chosen route pair, connection type and branch angle into the given settings.
        /// </summary>
        public virtual unsafe bool getRoutingSettings(global::CRouteSettings* settings)
        {
            // A null target is rejected with false and nothing is written; callers must check the
            // result.
            if (settings == null)
                return false;
            // angleIndex is -1 and selectedBranchAngle is 0 when their lists have no current item,
            // so those fallback values are what get written in that case.
            RouteSettingsAccess.setRouteIndex(settings, angleIndex);
            RouteSettingsAccess.setConnectionType(settings, connectionType);
            RouteSettingsAccess.setConnectionToMainPipe(settings, connectionToMainPipe);
            RouteSettingsAccess.setBranchAngle(settings, selectedBranchAngle);
            return true;
        }

        public RelayCommand refreshButton
        {
            get { return m_refreshButton; }
            set { m_refreshButton = value; }
        }

        public virtual ListCollectionView slopes
        {
            get { return this.PropertyValue<ListCollectionView>("slopes"); }
        }

        public virtual ListCollectionView branchAngles
        {
            get { return this.PropertyValue<ListCollectionView>("branchAngles"); }
        }

        /// <summary>
        /// Restored between sessions. OnWindowLoaded reselects the branch angle whose value lies
        /// within 0.01 of this one.
        /// </summary>
        [RestorableProperty]
        public virtual Double saveBranchAngle
        {
            get { return PropertyValue<Double>("saveBranchAngle"); }
            set { SetPropertyValue<Double>("saveBranchAngle", value); }
        }

        /// <summary>
        /// Reads the view's CurrentItem on every call, so the result follows the combobox directly.
        /// Nothing selected yields 0.
        /// </summary>
        public Double selectedBranchAngle
        {
            get
            {
                Double branchAngle;
                SimpleItemVM selectedBranchAngle = null;

                if (branchAngles.CurrentItem != null)
                {
                    selectedBranchAngle = (SimpleItemVM)branchAngles.CurrentItem;
                    branchAngle = selectedBranchAngle.ValueDouble;
                }
                else
                {
                    branchAngle = 0;
                }

                return branchAngle;
            }
        }

        public virtual Boolean showVerticallyFromDevice
        {
            get { return this.PropertyValue<Boolean>("showVerticallyFromDevice"); }
            set { this.SetPropertyValue<Boolean>("showVerticallyFromDevice", value); }
        }

        /// <summary>
        /// Marked nested so the restore mechanism descends into the preview's own restorable
        /// properties.
        /// </summary>
        [RestorableProperty(IsNested = true)]
        public CRevViewSelectorVM previewVm
        {
            get { return m_previewVm; }
            set { m_previewVm = value; }
        }

        /// <summary>
        /// Only a real change stores the value and calls updateConfiguration. Setting the same
        /// string again raises no confChanged.
        /// </summary>
        public string selectedSlope
        {
            get { return this.PropertyValue<string>("selectedSlope"); }
            set
            {
                // Compared as strings, so a value differing only in formatting counts as a change.
                if (value != this.selectedSlope)
                {
                    SetPropertyValue<string>("selectedSlope", value);
                    updateConfiguration(value);
                }
            }
        }

        [RestorableProperty]
        public virtual Double saveSlope
        {
            get { return PropertyValue<Double>("saveSlope"); }
            set { SetPropertyValue<Double>("saveSlope", value); }
        }

        /// <summary>
        /// Unlike the other setters, this one rebuilds the slope list on every assignment, even
        /// when the value is unchanged. While true, the rebuild leaves the current slope selection
        /// alone.
        /// </summary>
        [RestorableProperty]
        public Boolean slopeOverride
        {
            get { return this.PropertyValue<Boolean>("slopeOverride"); }
            set 
            {
                this.SetPropertyValue<Boolean>("slopeOverride", value);
                updateSlopeListByVerticalAngle();
            }
        }

        public virtual Boolean slopeOverrideEnabled
        {
            get { return this.PropertyValue<Boolean>("slopeOverrideEnabled"); }
            set { this.SetPropertyValue<Boolean>("slopeOverrideEnabled", value); }
        }

        /// <summary>
        /// Cleared by updateConfiguration each time it raises confChanged.
        /// </summary>
        public virtual Boolean valueChanged
        {
            get { return this.PropertyValue<Boolean>("valueChanged"); }
            set { this.SetPropertyValue<Boolean>("valueChanged", value); }
        }

        public virtual Boolean showSewerSettings
        {
            get { return this.PropertyValue<Boolean>("showSewerSettings"); }
            set { this.SetPropertyValue<Boolean>("showSewerSettings", value); }
        }

        public virtual Boolean showConnectionSettings
        {
            get { return this.PropertyValue<Boolean>("showConnectionSettings"); }
            set { this.SetPropertyValue<Boolean>("showConnectionSettings", value); }
        }

        public virtual Boolean hasErrors
        {
            get { return this.PropertyValue<Boolean>("hasErrors"); }
            set { this.SetPropertyValue<Boolean>("hasErrors", value); }
        }

        public virtual Boolean hasErrorsWarningsOrInfo
        {
            get { return this.PropertyValue<Boolean>("hasErrorsWarningsOrInfo"); }
            set { this.SetPropertyValue<Boolean>("hasErrorsWarningsOrInfo", value); }
        }

        public virtual String errorText
        {
            get { return this.PropertyValue<string>("errorText"); }
            set { this.SetPropertyValue<string>("errorText", value); }
        }

        public virtual String warningText
        {
            get { return this.PropertyValue<string>("warningText"); }
            set { this.SetPropertyValue<string>("warningText", value); }
        }

        public virtual String infoText
        {
            get { return this.PropertyValue<string>("infoText"); }
            set { this.SetPropertyValue<string>("infoText", value); }
        }

        /// <summary>
        /// Same change-guard pattern as selectedSlope. The stored int is later written into the
        /// route settings by getRoutingSettings.
        /// </summary>
        [RestorableProperty]
        public int connectionType
        {
            get { return this.PropertyValue<int>("connectionType"); }
            set
            {
                if (value != this.connectionType)
                {
                    SetPropertyValue<int>("connectionType", value);
                    updateConfiguration(value);
                }
            }
        }

        /// <summary>
        /// Passed to the native settings through RouteSettingsAccess.setConnectionToMainPipe. A
        /// change only notifies when the value actually differs.
        /// </summary>
        [RestorableProperty]
        public int connectionToMainPipe
        {
            get { return this.PropertyValue<int>("connectionToMainPipe"); }
            set
            {
                if (value != this.connectionToMainPipe)
                {
                    SetPropertyValue<int>("connectionToMainPipe", value);
                    updateConfiguration(value);
                }
            }
        }

        /// <summary>
        /// Get the route pair index from angle combobox.
        /// </summary>
        public int angleIndex
        {
            // The route index comes from the selected primary pair, not from the item's position
            // in the list. -1 means no selection.
            get 
            {
                int routeIndex;
                AnglePairItemVM currentAngles = null;

                if(primaryAngles != null && primaryAngles.CurrentItem != null)
                {
                    currentAngles = (AnglePairItemVM)primaryAngles.CurrentItem;
                    routeIndex = currentAngles.RouteIndex;
                }
                else
                {
                    routeIndex = -1;
                }

                return routeIndex;
            }
        }

        public virtual Boolean connectionTypeIsEnabled
        {
            get { return this.PropertyValue<Boolean>("connectionTypeIsEnabled"); }
            set { this.SetPropertyValue<Boolean>("connectionTypeIsEnabled", value); }
        }

        public virtual Boolean slopeIsEnabled
        {
            get { return this.PropertyValue<Boolean>("slopeIsEnabled"); }
            set { this.SetPropertyValue<Boolean>("slopeIsEnabled", value); }
        }

        public virtual Boolean connectionToMainPipeEnabled
        {
            get { return this.PropertyValue<Boolean>("connectionToMainPipeEnabled"); }
            set { this.SetPropertyValue<Boolean>("connectionToMainPipeEnabled", value); }
        }

        public virtual Boolean hasSecondAngleList
        {
            get { return this.PropertyValue<Boolean>("hasSecondAngleList"); }
            set { this.SetPropertyValue<Boolean>("hasSecondAngleList", value); }
        }

        public virtual Boolean isBranchListVisible
        {
            get { return this.PropertyValue<Boolean>("isBranchListVisible"); }
            set { this.SetPropertyValue<Boolean>("isBranchListVisible", value); }
        }

        /// <summary>
        /// List of angle pairs for device bend and riser (1st bend from device)
        /// </summary>
        public virtual ListCollectionView primaryAngles
        {
            // Backed by m_anglePrimaryItems from the constructor. Assigning a different view here
            // would leave initAngles filling a list the new view does not show.
            get { return this.PropertyValue<ListCollectionView>("primaryAngles"); }
            set { this.SetPropertyValue<ListCollectionView>("primaryAngles", value); }
        }

        /// <summary>
        /// List of angle pairs for riser bend and installation height (2nd bend from device)
        /// </summary>
        public virtual ListCollectionView secondaryAngles
        {
            // Backed by m_angleSecondaryItems. Its current item drives the slope list through
            // updateSlopeListByVerticalAngle.
            get { return this.PropertyValue<ListCollectionView>("secondaryAngles"); }
            set { this.SetPropertyValue<ListCollectionView>("secondaryAngles", value); }
        }

        /// <summary>
        /// A property to remember if the dialog was opened with additional data visible.
        /// </summary>
        [RestorableProperty]
        public virtual Boolean isExpanded
        {
            get { return this.PropertyValue<Boolean>("isExpanded"); }
            set { this.SetPropertyValue<Boolean>("isExpanded", value); }
        }

        /// <summary>
        /// Last used primary angle is saved by the control and restored to primaryAngles comboBox
        /// when the dialog is opened. Also used for default angle selection.
        /// </summary>
        [RestorableProperty]
        public virtual AnglePairItemVM lastUsedPrimaryAngle
        {
            // Written by saveLastUsedAngles and read by initAngles, but only when the view had no
            // selection before the refill.
            get { return this.PropertyValue<AnglePairItemVM>("lastUsedPrimaryAngle"); }
            set { this.SetPropertyValue<AnglePairItemVM>("lastUsedPrimaryAngle", value); }
        }

        /// <summary>
        /// Last used secondary angle is saved by the control and restored to secondaryAngles comboBox
        /// when the dialog is opened. Also used for default angle selection.
        /// </summary>
        [RestorableProperty]
        public virtual AnglePairItemVM lastUsedSecondaryAngle
        {
            // Written by saveLastUsedAngles and used by initVerticalAngles as the preferred
            // selection after every refill.
            get { return this.PropertyValue<AnglePairItemVM>("lastUsedSecondaryAngle"); }
            set { this.SetPropertyValue<AnglePairItemVM>("lastUsedSecondaryAngle", value); }
        }
        
        /// <summary>
        /// Initialize list of available angles
        /// </summary>
        /// <param name="angles">List of angle pairs</param>
        public void initAngles(List<AnglePair> angles)
        {
            AnglePair pair;
            AnglePairItemVM angleVM;
            AnglePairItemVM firstAngle = null;
            AnglePairItemVM foundAngle = null;
            
            // Sorts the caller's list in place using AnglePair's own ordering, so the caller sees
            // the reordering too. That sorted order decides which pair counts as "first".
            angles.Sort();

            // The handler is detached so that clearing the list and moving the current item do not
            // raise angleChanged. It is re-attached as the last step.
            primaryAngles.CurrentChanged -= new EventHandler(this.anglePairChanged);
            
            //Remember current selection
            AnglePairItemVM originalSelection = null;
            // The selection is captured before Clear, because after the refresh below the view no
            // longer holds it.
            if(primaryAngles.CurrentItem != null)
            {
                originalSelection = (AnglePairItemVM)primaryAngles.CurrentItem;
            }

            m_anglePrimaryItems.Clear();
            // Refreshes the view so it sees the empty list before items are added again.
            primaryAngles.Refresh();

            foundAngle = null;
            firstAngle = null;
            foreach (AnglePair tmpPair in angles)
            {
                pair = (AnglePair)tmpPair;
                angleVM = new AnglePairItemVM(pair.Angle1, pair.Angle2, pair.RouteIndex, pair.IsSolutionForAll);
                if (firstAngle == null)
                {
                    firstAngle = angleVM;
                }

                // A previous selection takes precedence over lastUsedPrimaryAngle. When one
                // existed but no new pair equals it, lastUsedPrimaryAngle is not consulted at all
                // and the first pair is chosen. For example, with old selection (30,60), new pairs
                // [(15,75),(45,45)] and last used (45,45), the result is (15,75). If several pairs
                // match, the last one wins.
                if (originalSelection != null)
                {
                    if (angleVM.Equals(originalSelection))
                    {
                        foundAngle = angleVM;
                    }
                }
                else if (lastUsedPrimaryAngle != null && angleVM.Equals(lastUsedPrimaryAngle))
                {
                    foundAngle = angleVM;
                }
                m_anglePrimaryItems.Add(angleVM);
            }

            // Refreshes so the view holds the new items before MoveCurrentTo is called.
            primaryAngles.Refresh();

            // An empty input list leaves no current item, so angleIndex then returns -1.
            if (foundAngle == null)
            {
                if(firstAngle != null)
                {
                    primaryAngles.MoveCurrentTo(firstAngle);
                }
            }
            else
            {
                primaryAngles.MoveCurrentTo(foundAngle);
            }

            primaryAngles.CurrentChanged += new EventHandler(this.anglePairChanged);
        }

        /// <summary>
        /// Initialize list of vertical angles
        /// </summary>
        /// <param name="angles">List of angle pairs</param>
        public void initVerticalAngles(List<AnglePair> angles)
        {
            AnglePair pair;
            AnglePairItemVM angleVM;
            AnglePairItemVM firstAngle = null;
            AnglePairItemVM foundAngle = null;

            // Same refill pattern as initAngles, except there is no fallback to the prior
            // selection: only lastUsedSecondaryAngle is matched, and otherwise the first sorted
            // pair is chosen.
            angles.Sort();

            secondaryAngles.CurrentChanged -= new EventHandler(this.secondaryAnglePairChanged);

            m_angleSecondaryItems.Clear();
            secondaryAngles.Refresh();

            firstAngle = null;
            foundAngle = null;
            foreach (AnglePair tmpPair in angles)
            {
                pair = (AnglePair)tmpPair;
                angleVM = new AnglePairItemVM(pair.Angle1, pair.Angle2, pair.RouteIndex, pair.IsSolutionForAll);
                if (firstAngle == null)
                {
                    firstAngle = angleVM;
                }
                if (lastUsedSecondaryAngle != null && angleVM.Equals(lastUsedSecondaryAngle))
                {
                    foundAngle = angleVM;
                }

                m_angleSecondaryItems.Add(angleVM);
            }

            secondaryAngles.Refresh();
            
            if (foundAngle != null)
            {
                secondaryAngles.MoveCurrentTo(foundAngle);
            }
            else if(firstAngle != null)
            {
                secondaryAngles.MoveCurrentTo(firstAngle);
            }

            // The slope list is rebuilt while the handler is still detached, so no confChanged is
            // raised for this programmatic selection.
            updateSlopeListByVerticalAngle();

            secondaryAngles.CurrentChanged += new EventHandler(this.secondaryAnglePairChanged);
        }
        
        /// <summary>
        /// Initialize list of available branch angles.
        /// </summary>
        public void initBranchAngles(List<double> angles)
        {
            SimpleItemVM itemToSelect = null;
            SimpleItemVM tmpSimpleItemVm = null;

            // Sorted in place, so the smallest angle comes first and is the one selected here. The
            // saved angle is only reapplied later, in OnWindowLoaded.
            angles.Sort();

            this.branchAngles.CurrentChanged -= new EventHandler(this.branchAngleChanged);

            m_branchAngles.Clear();
            branchAngles.Refresh();

            itemToSelect = null;
            foreach(double angle in angles)
            {
                double valueInCurrentUnit = angle;
                // The label is the raw double's ToString in the current culture, without unit
                // formatting, unlike the slope entries.
                tmpSimpleItemVm = new SimpleItemVM(valueInCurrentUnit.ToString());
                tmpSimpleItemVm.ValueDouble = angle;
                
                if (itemToSelect == null)
                {
                    itemToSelect = tmpSimpleItemVm;
                }

                m_branchAngles.Add(tmpSimpleItemVm);
            }

            branchAngles.Refresh();

            if (itemToSelect != null)
            {
                branchAngles.MoveCurrentTo(itemToSelect);
            }

            this.branchAngles.CurrentChanged += new EventHandler(this.branchAngleChanged);
        }

        /// <summary>
        /// Runs before the base handler. The first branch angle within 0.01 of saveBranchAngle
        /// becomes current; if none matches, the first item stays selected. Because the handler is
        /// attached by now, the move can reach branchAngleChanged, which raises confChanged only
        /// while InUse.
        /// </summary>
        public override void OnWindowLoaded()
        {
            // Restore saved branch angle selection
            if (this.branchAngles != null)
            {
                foreach (SimpleItemVM angle in branchAngles)
                {
                    if (Math.Abs(angle.ValueDouble - this.saveBranchAngle) < 0.01)
                    {
                        this.branchAngles.MoveCurrentTo(angle);
                        break;
                    }
                }
            }

            base.OnWindowLoaded();
        }

        /// <summary>
        /// To be called on the user callback function to save last used
        /// angles. Restored to comboBoxes during initialization.
        /// </summary>
        public void saveLastUsedAngles()
        {
            // A list with no current item leaves the earlier stored value untouched instead of
            // clearing it.
            if(primaryAngles != null && primaryAngles.CurrentItem != null)
            {
                this.lastUsedPrimaryAngle = (AnglePairItemVM)primaryAngles.CurrentItem;
            }

            if (secondaryAngles != null && secondaryAngles.CurrentItem != null)
            {
                this.lastUsedSecondaryAngle = (AnglePairItemVM)secondaryAngles.CurrentItem;
            }
        }

        public event EventHandler confChanged;

        /// <summary>
        /// The delegate is copied to a local so the null check and the call use the same handler
        /// list, even if a subscriber unsubscribes in between.
        /// </summary>
        protected void raise_confChanged(object sender, EventArgs e)
        {
            EventHandler handler = confChanged;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        public event EventHandler viewChanged;

        protected void raise_viewChanged(object sender, EventArgs e)
        {
            EventHandler handler = viewChanged;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        public event EventHandler angleChanged;

        protected void raise_angleChanged(object sender, EventArgs e)
        {
            EventHandler handler = angleChanged;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        /// <summary>
        /// The argument is ignored; the setters only pass their new value for form. No event is
        /// raised while the model is not InUse or while settingInitOngoing is true.
        /// </summary>
        public void updateConfiguration(object dmy)
        {
            if (this.InUse == true && this.settingInitOngoing == false)
            {
                raise_confChanged(this, new EventArgs());
                this.valueChanged = false;
                // Called after the event, so subclass overrides run once listeners have handled
                // the change.
                hideAutoSolverBorders();
            }
        }

        /// <summary>
        /// hasErrors follows only the error text, while hasErrorsWarningsOrInfo is recomputed from
        /// all three texts. A null or empty string counts as cleared.
        /// </summary>
        public void setErrorText(string text)
        {
            this.errorText = text;

            if (!String.IsNullOrEmpty(text))
            {
                this.hasErrors = true;
            }
            else
            {
                this.hasErrors = false;
            }

            if (String.IsNullOrEmpty(warningText) && String.IsNullOrEmpty(errorText) && String.IsNullOrEmpty(infoText))
            {
                this.hasErrorsWarningsOrInfo = false;
            }
            else
            {
                this.hasErrorsWarningsOrInfo = true;
            }
        }
        
        /// <summary>
        /// Leaves hasErrors untouched and only recomputes the combined flag from the three current
        /// texts.
        /// </summary>
        public void setWarningText(string text)
        {
            this.warningText = text;

            if (String.IsNullOrEmpty(warningText) && String.IsNullOrEmpty(errorText) && String.IsNullOrEmpty(infoText))
            {
                this.hasErrorsWarningsOrInfo = false;
            }
            else
            {
                this.hasErrorsWarningsOrInfo = true;
            }
        }
        
        /// <summary>
        /// Same as setWarningText, applied to the info text.
        /// </summary>
        public void setInfoText(string text)
        {
            this.infoText = text;

            if (String.IsNullOrEmpty(warningText) && String.IsNullOrEmpty(errorText) && String.IsNullOrEmpty(infoText))
            {
                this.hasErrorsWarningsOrInfo = false;
            }
            else
            {
                this.hasErrorsWarningsOrInfo = true;
            }
        }
        
        /// <summary>
        /// Disables three inputs only; the angle lists, branch list and slopeOverrideEnabled are
        /// not touched.
        /// </summary>
        public virtual void disableSelections()
        {
            this.connectionTypeIsEnabled = false;
            this.connectionToMainPipeEnabled = false;
            this.slopeIsEnabled = false;
        }

        /// <summary>
        /// A primary pair change raises angleChanged, not confChanged, so listeners can tell the
        /// two kinds of change apart.
        /// </summary>
        public void anglePairChanged(object sender, EventArgs e)
        {
            if (!InUse)
            {
                return;
            }
            raise_angleChanged(this, new EventArgs());
         
        }

        public void secondaryAnglePairChanged(object sender, EventArgs e)
        {
            if (!InUse)
            {
                return;
            }

            // The slope list is rebuilt before confChanged fires, so listeners already see the
            // slope that matches the new pair.
            updateSlopeListByVerticalAngle();

            raise_confChanged(this, new EventArgs());           
        }

        public void branchAngleChanged(object sender, EventArgs e)
        {
            if (!InUse)
            {
                return;
            }

            // A branch angle change goes straight to confChanged, with no other state updated.
            raise_confChanged(this, new EventArgs());
        }

        /// <summary>
        /// Updates slopeList items to the available selections for the new vertical
        /// angle. If needed, new item of currently invalid slope is added to the list.
        /// </summary>
        public void updateSlopeListByVerticalAngle()
        {
            SimpleItemVM tmpSimpleItemVm;
            SimpleItemVM itemToSelect = null;

            List<SimpleItemVM> itemsToRemove = null;

            AnglePairItemVM currentAngles = null;

            // Without a selected secondary pair the slope list is left exactly as it is.
            if (secondaryAngles.CurrentItem != null)
            {
                currentAngles = (AnglePairItemVM)secondaryAngles.CurrentItem;

                // Get the possible slope from vertical angle of selected 2nd angle pair
                double requiredSlopePercent = 90 - (currentAngles.Angle1 + currentAngles.Angle2);

                bool selectionFound = false;

                // Pairs without the required slope are added here and removed from the list
                itemsToRemove = new List<SimpleItemVM>();

                // Each item's ValueDouble is read as a percentage and converted by UnitUtils to
                // slope degrees before comparing. Non-matching items with Role 1, the role this
                // method gives its own added entries, are queued for removal; items with any other
                // role stay.
                foreach (SimpleItemVM tmpSimpleItemVmLoop in slopes)
                {
                    tmpSimpleItemVm = (SimpleItemVM)tmpSimpleItemVmLoop;

                    double sourceSlope = tmpSimpleItemVm.ValueDouble;
                    double convertedSlope = UnitUtils.Convert(sourceSlope, 
                        UnitTypeId.Percentage, 
                        UnitTypeId.SlopeDegrees);

                    if(Math.Abs(requiredSlopePercent - convertedSlope) < 0.01)
                    {
                        selectionFound = true;
                        itemToSelect = tmpSimpleItemVm;
                    }
                    else if(tmpSimpleItemVm.Role == 1)
                    {
                        itemsToRemove.Add(tmpSimpleItemVm);
                    }
                }

                // Removal happens after the loop because the loop enumerates the slopes view over
                // this same list.
                foreach (SimpleItemVM removeItem in itemsToRemove)
                {
                    m_slopeItems.Remove(removeItem);
                }
                        slopes.Refresh();

                // No existing item matches, so a new one is built. The value is converted from
                // slope degrees back to a percentage, then to internal units, then formatted with
                // the document's piping-slope units for its label.
                if (!selectionFound)
                {
                        Autodesk.Revit.DB.Units units = revitDoc.GetUnits();
                    double slopePercent = UnitUtils.Convert(requiredSlopePercent, UnitTypeId.SlopeDegrees, UnitTypeId.Percentage);
                    double internalValue = UnitUtils.ConvertToInternalUnits(slopePercent, UnitTypeId.Percentage);
                    // Format the slope value into a string.
                    string slopeString = UnitFormatUtils.Format(units, SpecTypeId.PipingSlope, internalValue, false);

                    tmpSimpleItemVm = new SimpleItemVM(slopeString);
                    // The percentage is stored, not the degrees, so the next rebuild converts it
                    // back and matches the same pair. Role 1 marks it for removal once a different
                    // pair is chosen.
                    tmpSimpleItemVm.ValueDouble = slopePercent;
                    tmpSimpleItemVm.Role = 1;

                    m_slopeItems.Add(tmpSimpleItemVm);
                    // Sorts by SimpleItemVM's own ordering so the new entry lands among the
                    // existing slopes rather than at the end.
                    m_slopeItems.Sort();

                    // With slopeOverride set, the entry is added but the user's chosen slope stays
                    // current.
                    if(!slopeOverride)
                    {
                        slopes.MoveCurrentTo(tmpSimpleItemVm);
                    }
                }
                else if(!slopeOverride)
                {
                    slopes.MoveCurrentTo(itemToSelect);
                }

                // The final refresh makes the view reflect the sort and removals performed on the
                // backing list.
                slopes.Refresh();

            }
        }

        /// <summary>
        /// Empty hook, called by updateConfiguration after each confChanged it raises; subclasses
        /// override it.
        /// </summary>
        public virtual void hideAutoSolverBorders()
        { }

        /// <summary>
        /// While true, updateConfiguration raises no confChanged, regardless of InUse.
        /// </summary>
        protected bool settingInitOngoing { get; set; }

        /// <summary>
        /// Subclasses extend disposal by overriding this method, since the public Dispose is
        /// sealed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only disposes the preview when it actually implements IDisposable; otherwise
                // nothing is released.
                IDisposable disposablePreview = previewVm as IDisposable;
                if (disposablePreview != null)
                {
                    disposablePreview.Dispose();
                }
            }
        }

        /// <summary>
        /// Sealed, so every disposal goes through Dispose(true). Suppressing finalization skips a
        /// finalizer pass for this object.
        /// </summary>
        public sealed override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
