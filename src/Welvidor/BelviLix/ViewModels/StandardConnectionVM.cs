/*
 * Backs a WPF dialog where the user picks a junction type (tee or tap) and an angle pair. The
 * angle pair comes from a primary list and, when the chosen primary item has them, from a
 * secondary list that depends on it. On window load, Init turns the model data's angle pairs into
 * item view models and wraps them in ListCollectionViews. It also restores the remembered
 * selection and only then subscribes to CurrentChanged. UpdateAngleList later refills the same
 * backing lists in place and keeps a matching selection. The initDone flag and the base class's
 * InUse gate the change handlers, so building or rebuilding the lists does not raise AngleChanged
 * through them. AngleIndex reports the route index of the effective selection, and confirming with
 * OK stores the current selections in restorable properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Features.Common.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;
using System.Windows.Data;
using Welvidor.BelviLix.Common.Data;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Confirming with OK stores the current angle selections before closing; cancel is always
    /// accepted and stores nothing.
    /// </summary>
    public class StandardConnectionVM : ModelessWindowVM, Welvidor.WPFAPI.ViewModels.Interfaces.IConfirmOnExitVM
    {
        /// <summary>
        /// Supplied at construction and first read by Init when the window loads. UpdateAngleList
        /// replaces its Angles with the newly sorted list, and while this field is null
        /// UpdateAngleList does nothing.
        /// </summary>
        private StandardConnectionModelData modelData;

        /// <summary>
        /// Raised only through SendConfChanged, after the junction type changes once init is done.
        /// It is invoked directly, so a handler must be attached before then.
        /// </summary>
        public event EventHandler ConfChanged;
        /// <summary>
        /// Raised when the primary selection changes, after the secondary list has been rebuilt. It
        /// is also raised when the secondary selection changes on its own, and when turning on the
        /// filter leaves the primary list empty.
        /// </summary>
        public event EventHandler AngleChanged;

        /// <summary>
        /// The secondary selection takes precedence while a secondary list is shown. For example,
        /// with primary route 2 and secondary route 5 selected this returns 5; with no secondary
        /// list it returns 2.
        /// </summary>
        public int AngleIndex
        {
            get
            {
                // Return angle index of secondary angle (if there is one)
                if (HasSecondAngleList && SecondaryAngles != null && SecondaryAngles.CurrentItem != null)
                {
                    AnglePairItemVM item = (AnglePairItemVM)SecondaryAngles.CurrentItem;
                    return item.RouteIndex;
                }

                // Return angle index of primary angle
                if (PrimaryAngles != null && PrimaryAngles.CurrentItem != null)
                {
                    AnglePairItemVM item = (AnglePairItemVM)PrimaryAngles.CurrentItem;
                    return item.RouteIndex;
                }

                // This should only happen with one angle option
                return -1;

            }
        }
        /// <summary>
        /// Written by SaveLastUsedAngles and matched with Equals in CreateAngleLists, so the next
        /// dialog opens on the same angle when that angle still exists and passes the filter.
        /// </summary>
        [RestorableProperty(IsNested = false)]
        public AnglePairItemVM LastUsedPrimaryAngle
        {
            get { return PropertyValue(() => LastUsedPrimaryAngle); }
            set { SetPropertyValue(() => LastUsedPrimaryAngle, value); }
        }
        [RestorableProperty(IsNested = false)]
        public AnglePairItemVM LastUsedSecondaryAngle
        {
            get { return PropertyValue(() => LastUsedSecondaryAngle); }
            set { SetPropertyValue(() => LastUsedSecondaryAngle, value); }
        }

        /// <summary>
        /// False while lists are being built or rebuilt, so CurrentChanged events caused by Refresh
        /// and MoveCurrentTo, and the JunctionType assignment in Init, are ignored by the handlers.
        /// </summary>
        private bool initDone = false;
        /// <summary>
        /// True only while AnglePairChanged rebuilds the secondary list, so the secondary
        /// CurrentChanged from that rebuild does not raise AngleChanged a second time.
        /// </summary>
        private bool primaryAngleChanged = false;

        /// <summary>
        /// Backing lists wrapped by PrimaryAngles and SecondaryAngles. They are cleared and
        /// refilled in place, followed by Refresh, rather than replaced, so the views keep pointing
        /// at them.
        /// </summary>
        private List<AnglePairItemVM> anglePrimaryItems = new List<AnglePairItemVM>();
        private List<AnglePairItemVM> angleSecondaryItems = new List<AnglePairItemVM>();

        [RestorableProperty(IsNested = true)]
        public CRevViewSelectorVM PreviewVm { get; private set; }
        public ListCollectionView PrimaryAngles
        {
            get { return PropertyValue(() => PrimaryAngles); }
            set { SetPropertyValue(() => PrimaryAngles, value); }
        }
        public ListCollectionView SecondaryAngles
        {
            get { return PropertyValue(() => SecondaryAngles); }
            set { SetPropertyValue(() => SecondaryAngles, value); }
        }
        /// <summary>
        /// Integer form of JunctionTypeEnum for binding. The setter forwards the value to
        /// JunctionTypeChanged, which updates SelectedJunctionType and raises ConfChanged once init
        /// is done.
        /// </summary>
        public int JunctionType
        {
            get { return PropertyValue(() => JunctionType); }
            set { SetPropertyValue(() => JunctionType, value); JunctionTypeChanged((JunctionTypeEnum)value); }
        }
        /// <summary>
        /// Set true whenever the current primary item has secondary angles. Besides showing the
        /// list, it decides whether AngleIndex reads the secondary selection.
        /// </summary>
        public bool HasSecondAngleList
        {
            get { return PropertyValue(() => HasSecondAngleList); }
            set { SetPropertyValue(() => HasSecondAngleList, value); }
        }
        public bool TapIsEnabled
        {
            get { return PropertyValue(() =>TapIsEnabled); }
            set { SetPropertyValue(() =>TapIsEnabled, value); }
        }
        public bool TeeIsEnabled
        {
            get { return PropertyValue(() =>TeeIsEnabled); }
            set { SetPropertyValue(() =>TeeIsEnabled, value); }
        }
        [RestorableProperty(IsNested = false)]
        public bool IsExpanded
        {
            get { return PropertyValue(() => IsExpanded); }
            set { SetPropertyValue(() => IsExpanded, value); }
        }
        public bool IsMultiStandardConnection
        {
            get { return PropertyValue(() => IsMultiStandardConnection); }
            set { SetPropertyValue(() => IsMultiStandardConnection, value); }
        }

        [RestorableProperty(IsNested = false)]
        public bool ShowOnlySolutionsForAll
        {
            get { return PropertyValue(() => ShowOnlySolutionsForAll); }
            // Setting this applies or removes the visibility filter on both views immediately.
            set { SetPropertyValue(() => ShowOnlySolutionsForAll, value); SetFilters(); }
        }

        public bool HasError
        {
            get { return PropertyValue(() => HasError); }
            set { SetPropertyValue(() => HasError, value);}
        }
        public bool HasErrorOrWarning
        {
            get { return PropertyValue(() => HasErrorOrWarning); }
            set { SetPropertyValue(() => HasErrorOrWarning, value);}
        }

        /// <summary>
        /// A non-empty message sets both flags. An empty or null one clears HasError, and clears
        /// HasErrorOrWarning only when WarningMsg is also empty.
        /// </summary>
        public string ErrorMsg
        {
            get { return PropertyValue(() => ErrorMsg); }
            set
            {
                SetPropertyValue(() => ErrorMsg, value);

                if (!string.IsNullOrEmpty(value))
                {
                    HasError = true;
                    HasErrorOrWarning = true;
                }
                else
                {
                    HasError = false;
                }
                if (string.IsNullOrEmpty(value) && string.IsNullOrEmpty(WarningMsg))
                {
                    HasErrorOrWarning = false;
                }
            }
        }
        /// <summary>
        /// A non-empty warning sets HasErrorOrWarning. Clearing it resets the flag only if ErrorMsg
        /// is empty too, so an existing error keeps the flag set.
        /// </summary>
        public string WarningMsg
        {
            get { return PropertyValue(() => WarningMsg); }
            set {
                
                SetPropertyValue(() => WarningMsg, value);

                if (!string.IsNullOrEmpty(value))
                {
                    HasErrorOrWarning = true;
                }
                if (string.IsNullOrEmpty(value) && string.IsNullOrEmpty(ErrorMsg))
                {
                    HasErrorOrWarning = false;
                }
            }
        }

        /// <summary>
        /// Starts from the model data in Init and then follows the radio buttons through
        /// JunctionTypeChanged.
        /// </summary>
        public PreferredJunctionType SelectedJunctionType { get; set; }

        ~StandardConnectionVM()
        {
            if (PrimaryAngles != null)
                PrimaryAngles.CurrentChanged -= new EventHandler(AnglePairChanged);
            if (SecondaryAngles != null)
                SecondaryAngles.CurrentChanged -= new EventHandler(AnglePairSecondChanged);
        }
        /// <summary>
        /// Only stores the data. The angle lists are built later in OnWindowLoaded, so
        /// PrimaryAngles is null until then and UpdateAngleList returns early.
        /// </summary>
        public StandardConnectionVM(StandardConnectionModelData data) : base()
        {
            IsExpanded = false;
            this.primaryAngleChanged = false;
            HasSecondAngleList = false;
            PreviewVm = new CRevViewSelectorVM();
            IsMultiStandardConnection = data.IsMultiStandardConnection;
            modelData = data;
            HasError = false;
        }
        public override void OnWindowLoaded()
        {
            // Lists must exist before the base load logic runs.
            Init(modelData);
            base.OnWindowLoaded();
        }
        public virtual bool ConfirmOnOK()
        {
            SaveLastUsedAngles();
            return true;
        }
        public virtual bool ConfirmOnCancel()
        {
            return true;
        }
        /// <summary>
        /// A null view or a view with no current item leaves the previously remembered value in
        /// place.
        /// </summary>
        public void SaveLastUsedAngles()
        {
            if (PrimaryAngles != null && PrimaryAngles.CurrentItem != null)
                LastUsedPrimaryAngle = (AnglePairItemVM)PrimaryAngles.CurrentItem;

            if (SecondaryAngles != null && SecondaryAngles.CurrentItem != null)
                LastUsedSecondaryAngle = (AnglePairItemVM)SecondaryAngles.CurrentItem;
        }
        /// <summary>
        /// Rebuilds the primary items from new pairs, sorting the caller's list in place. The
        /// selection is kept by matching the old current item's Text1 and Text2; otherwise the
        /// first qualifying item is chosen, and otherwise the view's first item.
        /// </summary>
        public void UpdateAngleList(List<AnglePair> pairs) {
            initDone = false;

            // Before the window has loaded there is no view to update, and the new pairs are not
            // stored.
            if (PrimaryAngles == null) return;

            // If data is null, this Vm is not used for a dialog
            if (modelData == null) return;

            // Record selections before update
            AnglePairItemVM oldSelectedPrimary = null;
            if (PrimaryAngles != null && PrimaryAngles.CurrentItem != null)
                oldSelectedPrimary = (AnglePairItemVM)PrimaryAngles.CurrentItem;
            AnglePairItemVM oldSelectedSecondary = null;
            if (SecondaryAngles != null && SecondaryAngles.CurrentItem != null)
                oldSelectedSecondary = (AnglePairItemVM)SecondaryAngles.CurrentItem;

            // Sort pairs

            pairs.Sort();
            
            modelData.Angles = pairs;

            // Clear lists and refresh the button list

            anglePrimaryItems.Clear();
            // Refreshing after the clear keeps the view from holding items that are no longer in
            // the backing list.
            PrimaryAngles.Refresh();

            // Create VMs for the button lists

            AnglePairItemVM previouslySelectedPrimary = null;
            AnglePairItemVM firstVisiblePrimary = null;
            int index = 0;
            foreach (AnglePair pair in pairs)
            {
                AnglePairItemVM ivm = new AnglePairItemVM(pair.Angle1,pair.Angle2, pair.RouteIndex, pair.IsSolutionForAll);

                // Record first item in the list
                if (firstVisiblePrimary == null)
                {
                    // With the filter on, only an item whose IsVisible is true qualifies; with it
                    // off, the first item does. Example: filter on, items A (not visible) and B
                    // (visible) gives B.
                    if ((ShowOnlySolutionsForAll && ivm.IsVisible) || !ShowOnlySolutionsForAll)
                    {
                        firstVisiblePrimary = ivm;
                    }
                }

                // New item objects are created on every update, so the old selection is recognised
                // by its two display texts.
                if (oldSelectedPrimary != null && oldSelectedPrimary.Text1 == ivm.Text1 && oldSelectedPrimary.Text2 == ivm.Text2)
                {
                    if ((ShowOnlySolutionsForAll && ivm.IsVisible) || !ShowOnlySolutionsForAll)
                    {
                        previouslySelectedPrimary = ivm;
                    }                    
                }

                // Create secondary VMs
                foreach (AnglePair secondPair in pair.SecondaryList)
                {
                    AnglePairItemVM ssvm = new AnglePairItemVM(secondPair.Angle1,secondPair.Angle2, secondPair.RouteIndex, secondPair.IsSolutionForAll);
                    ivm.SecondaryAngleList.Add(ssvm);
                }

                anglePrimaryItems.Add(ivm);
                index++;
            }

            // Set the current item and select it.

            AnglePairItemVM selectedItem = null;

            // The view must see the newly added items before MoveCurrentTo can find one.
            PrimaryAngles.Refresh();

            if (previouslySelectedPrimary != null)
            {
                previouslySelectedPrimary.IsSelected = true;
                selectedItem = previouslySelectedPrimary;
            }
            else if (firstVisiblePrimary != null)
            {
                firstVisiblePrimary.IsSelected = true;
                selectedItem = firstVisiblePrimary;
            }
            if (selectedItem != null)
            {
                PrimaryAngles.MoveCurrentTo(selectedItem);
            }
            else
            {
                // Reached when nothing qualified. For an empty list CurrentItem stays null and
                // selectedItem stays null.
                PrimaryAngles.MoveCurrentToFirst();
                if (PrimaryAngles.CurrentItem != null)
                    selectedItem = (AnglePairItemVM)PrimaryAngles.CurrentItem;
            }

            PrimaryAngles.Refresh();

            // Clear secondary angle list
            if (angleSecondaryItems != null && SecondaryAngles != null)
            {
                // Cleared before refilling, so a primary item without secondary angles leaves the
                // secondary list empty.
                angleSecondaryItems.Clear();
                SecondaryAngles.Refresh();
            }

            // Update secondary angle list when the selected angle has secondary angles
            if (selectedItem != null && selectedItem.SecondaryAngleList.Count > 0)
            {
                // Creates the secondary view on first use; otherwise it refills the existing one.
                this.HasSecondAngleList = true;
                UpdateSecondAngleList(selectedItem.SecondaryAngleList);
            }

            // Handlers respond to user selection changes only from here on.
            this.initDone = true;
        }

        /// <summary>
        /// Appends messages separated by newlines and skips empty text and text already contained
        /// in WarningMsg. Example: "A" plus "B" gives "A\nB"; adding "A" again changes nothing.
        /// </summary>
        public void AddWarningMessage(string msg)
        {
            if (string.IsNullOrEmpty(msg))
                return;
            // A null WarningMsg is treated as holding no messages.
            if (WarningMsg != null && WarningMsg.Contains(msg))
                return;
            
            if (!string.IsNullOrEmpty(WarningMsg))
                WarningMsg += "\n";
            WarningMsg += msg;
        }

        protected void SendConfChanged()
        {
            ConfChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Refills the secondary list with the given items, which are the primary item's own
        /// instances and are reused each time that item is chosen. The previous current item is
        /// kept when an equal, visible item is present; otherwise the view moves to its first item.
        /// </summary>
        private void UpdateSecondAngleList(List<AnglePairItemVM> items)
        {
            if (SecondaryAngles == null)
            {
                // Created lazily, on the first primary item that has secondary angles. The view
                // wraps angleSecondaryItems once; later calls refill angleSecondaryItems.
                SecondaryAngles = new ListCollectionView(angleSecondaryItems);

                SetFilters();

                SecondaryAngles.CurrentChanged += new EventHandler(AnglePairSecondChanged);
            }

            // Try to keep old selection
            AnglePairItemVM previouslySelected = null;
            AnglePairItemVM firstVisible = null;
            if (SecondaryAngles.CurrentItem != null)
                previouslySelected = (AnglePairItemVM)SecondaryAngles.CurrentItem;

            // The previous selection was captured above because clearing and refreshing can change
            // CurrentItem.
            angleSecondaryItems.Clear();
            SecondaryAngles.Refresh();

            // Add new items to list
            foreach (AnglePairItemVM ivm in items)
                ivm.IsSelected = false;

            // IsSelected was reset on the incoming items, so only the item reselected below is
            // marked.
            angleSecondaryItems.AddRange(items);
            angleSecondaryItems.Sort();
          
            SecondaryAngles.Refresh();

            bool foundChosenSecond = false;
            foreach (AnglePairItemVM apvm in angleSecondaryItems)
            {
                // Equality, not reference identity, decides the match; previouslySelected may be
                // null, in which case nothing matches.
                if (apvm.Equals(previouslySelected) && apvm.IsVisible)
                {
                    apvm.IsSelected = true;
                    SecondaryAngles.MoveCurrentTo(apvm);
                    foundChosenSecond = true;
                    break;
                }
            }
            if (!foundChosenSecond)
            {
                SecondaryAngles.MoveCurrentToFirst();
            }
            
        }


        /// <summary>
        /// Init the viewmodel.
        /// </summary>
        /// <param name="data"></param>
        private void Init(StandardConnectionModelData data) {

            // Kept false so the JunctionType assignment below does not raise ConfChanged.
            initDone = false;

            CreateAngleLists();

            // Both options start enabled; the data flags below can then disable either one.
            TapIsEnabled = true;
            TeeIsEnabled = true;

            // Init junction taps: Chosen type determined the buttons to be used
            if (data.JunctionType == PreferredJunctionType.Tap)
                JunctionType = (int)JunctionTypeEnum.tap;
            else
                JunctionType = (int)JunctionTypeEnum.tee;

            // Set the selected junction type, can be either Tee or Tap
            SelectedJunctionType = data.JunctionType;


            // Disable tap or tee radiobutton if set in the data
            if (data.DisableTap)
            {
                TapIsEnabled = false;
            }
            if (data.DisableTee)
            {
                TeeIsEnabled = false;
            }

            initDone = true;

        }
        /// <summary>
        /// Sets primaryAngleChanged, rebuilds or hides the secondary list, raises AngleChanged and
        /// clears the flag. This order lets listeners read AngleIndex with the new secondary
        /// selection already in place.
        /// </summary>
        private void AnglePairChanged(object sender, EventArgs e)
        {
            // Only update angle lists while in use
            if (!InUse) return;

            // Only react to index changed events after init
            if (!initDone) return;

            AnglePairItemVM selectedItem = null;
            if (PrimaryAngles.CurrentItem != null)
                selectedItem = (AnglePairItemVM)PrimaryAngles.CurrentItem;

            if (selectedItem != null)
            {
                primaryAngleChanged = true;    
                
                // Update second angle list
                if (selectedItem.SecondaryAngleList.Count > 0)
                {
                    HasSecondAngleList = true;
                    UpdateSecondAngleList(selectedItem.SecondaryAngleList);
                }
                else
                {
                    HasSecondAngleList = false;
                }

                AngleChanged(this, EventArgs.Empty);
                primaryAngleChanged = false;
            }
            
        }
        private void AnglePairSecondChanged(object sender, EventArgs e)
        {
            // Only update angle lists while in use
            if (!InUse)  return;

            // Only react to index changed events after init
            if (!initDone) return;

            AnglePairItemVM selectedItem = null;
            if (SecondaryAngles.CurrentItem != null)
                selectedItem = (AnglePairItemVM)SecondaryAngles.CurrentItem;

            // Skipped while the primary handler is rebuilding the list, because that handler
            // raises AngleChanged itself.
            if (selectedItem != null && !primaryAngleChanged)
            {
                AngleChanged(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Ignored before init and while not in use, so programmatic assignments in Init do not
        /// reach listeners.
        /// </summary>
        private void JunctionTypeChanged(JunctionTypeEnum junction)
        {
            // Only update while in use
            if (!InUse) return;

            // Only react to changed events after init
            if (!initDone) return;

            if (junction == JunctionTypeEnum.tap)
                SelectedJunctionType = PreferredJunctionType.Tap;
            else
                SelectedJunctionType = PreferredJunctionType.Tee;

            SendConfChanged();
        }

        /// <summary>
        /// Sorts modelData.Angles in place and builds one item per pair, each with its secondary
        /// items. It selects the remembered primary angle if an equal item qualifies, otherwise the
        /// first qualifying item. It then builds the secondary view and subscribes to
        /// CurrentChanged only after the initial positioning.
        /// </summary>
        private void CreateAngleLists()
        {
            modelData.Angles.Sort();

            // Record the first item
            AnglePairItemVM firstVisiblePrimary = null;
            AnglePairItemVM selectedPrimary = null;

            // Create VMs for the button lists
            foreach (AnglePair pair in modelData.Angles)
            {
                AnglePairItemVM ivm = new AnglePairItemVM(pair.Angle1,pair.Angle2, pair.RouteIndex, pair.IsSolutionForAll);

                // Record first item in the list
                if (firstVisiblePrimary == null)
                {
                    if ((ShowOnlySolutionsForAll && ivm.IsVisible) || !ShowOnlySolutionsForAll)
                    {
                        firstVisiblePrimary = ivm;
                    }
                }

                // Record last used angle if defined
                if (LastUsedPrimaryAngle != null && ivm.Equals(LastUsedPrimaryAngle))
                {
                    if ((ShowOnlySolutionsForAll && ivm.IsVisible) || !ShowOnlySolutionsForAll)
                    {
                        selectedPrimary = ivm;
                    }
                }

                // Create secondary VMs
                foreach (AnglePair secondPair in pair.SecondaryList)
                {
                    AnglePairItemVM ssvm = new AnglePairItemVM(secondPair.Angle1,secondPair.Angle2, secondPair.RouteIndex, secondPair.IsSolutionForAll);
                    ivm.SecondaryAngleList.Add(ssvm);
                }

                anglePrimaryItems.Add(ivm);
            }

            // The view is created only after all items are in the backing list.
            PrimaryAngles = new ListCollectionView(anglePrimaryItems);

            // With the filter on, this can raise AngleChanged immediately if no primary item is
            // visible.
            SetFilters();

            AnglePairItemVM selectedItem = null;

            // Test if last primary angle was found
            if (selectedPrimary != null)
            {
                selectedItem = selectedPrimary;

            }
            // If not selectedItem was found,select first
            else if (firstVisiblePrimary != null)
            {
                selectedItem = firstVisiblePrimary;
            }
            if (selectedItem != null)
            {
                ((AnglePairItemVM)selectedItem).IsSelected = true;
                PrimaryAngles.MoveCurrentTo(selectedItem);
            }
            else
            {
                PrimaryAngles.MoveCurrentToFirst();
                if (PrimaryAngles.CurrentItem != null)
                    selectedItem = (AnglePairItemVM)PrimaryAngles.CurrentItem;
            }

            PrimaryAngles.Refresh();
            // Subscribed after positioning, so the initial MoveCurrentTo does not reach the
            // handler.
            PrimaryAngles.CurrentChanged += new EventHandler(AnglePairChanged);


            // Create secondary angle lists
            if (selectedItem != null && selectedItem.SecondaryAngleList.Count > 0)
            {
                this.HasSecondAngleList = true;

                angleSecondaryItems.AddRange(selectedItem.SecondaryAngleList);
                angleSecondaryItems.Sort();
              
                SecondaryAngles = new ListCollectionView(angleSecondaryItems);

                SetFilters();

                // The remembered secondary angle is used only when the remembered primary angle
                // was restored; otherwise its secondary list may not contain it.
                if (selectedPrimary == null || LastUsedSecondaryAngle == null)
                {
                    SecondaryAngles.MoveCurrentToFirst();
                }
                else
                {
                    bool foundRemembered = false;
                    foreach (AnglePairItemVM apvm in angleSecondaryItems)
                    {
                        if (apvm.Equals(LastUsedSecondaryAngle))
                        {
                            if ((ShowOnlySolutionsForAll && apvm.IsVisible) || !ShowOnlySolutionsForAll)
                            {
                                apvm.IsSelected = true;
                                SecondaryAngles.MoveCurrentTo(apvm);
                                foundRemembered = true;
                                break;
                            }
                        }
                    }
                    if (!foundRemembered)
                    {
                        SecondaryAngles.MoveCurrentToFirst();
                    }
                }


                SecondaryAngles.CurrentChanged += new EventHandler(AnglePairSecondChanged);
            }
        }

        /// <summary>
        /// Turning on applies the visibility predicate once per view, only when no filter is set
        /// yet. If the filtered primary list is empty, AngleChanged tells listeners there is no
        /// angle; a view with no current item moves to its first item. Turning off removes both
        /// filters and repositions the same way.
        /// </summary>
        private void SetFilters()
        {
            if (ShowOnlySolutionsForAll)
            {
                if (PrimaryAngles != null && PrimaryAngles.Filter == null)
                {

                    PrimaryAngles.Filter = SimpleItemVM.IsItemVisible;
                    if (PrimaryAngles.IsEmpty)
                    {
                        AngleChanged(this, EventArgs.Empty);
                    }
                    else if (PrimaryAngles.CurrentItem == null)
                    {
                        PrimaryAngles.MoveCurrentToFirst();
                    }
                }
                if (SecondaryAngles != null && SecondaryAngles.Filter == null)
                {
                    SecondaryAngles.Filter = SimpleItemVM.IsItemVisible;
                    if (SecondaryAngles.CurrentItem == null)
                    {
                        SecondaryAngles.MoveCurrentToFirst();
                    }
                }
            }
            else
            {
                if (PrimaryAngles != null)
                {
                    PrimaryAngles.Filter = null;
                    if (PrimaryAngles.CurrentItem == null)
                    {
                        PrimaryAngles.MoveCurrentToFirst();
                    }
                }
                if (SecondaryAngles != null)
                {
                    // Removing the filter can bring back items, so an unset current item is moved
                    // to the first one.
                    SecondaryAngles.Filter = null;
                    if (SecondaryAngles.CurrentItem == null)
                    {
                        SecondaryAngles.MoveCurrentToFirst();
                    }
                }
            }
        }
    }
}
