/*
 * View model for a riser dialog. It holds a bottom and a top end, each given as a level plus an
 * offset in millimetres, and checks that the top end lies at least 3 mm above the bottom end. The
 * offsets are either relative to the chosen level or, when useAbsoluteHeight is set, measured on
 * the levels' Elevation scale; both cases are reduced to ProjectElevation-based heights before
 * comparison. OnWindowLoaded restores the last-used levels, then attaches validation and change
 * handlers, which Dispose removes again. The keep-offset handlers share m_selfChange so that each
 * can clear the other flag without re-entering. A second class keeps reference-level and
 * justification settings in static fields.
 */
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Welvidor;
using Welvidor.BelviLix;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Electrical;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;
using Welvidor.BelviLix.ViewModels;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Autodesk.Revit.ApplicationServices;

#pragma warning disable 1591

namespace Welvidor
{
	namespace BelviLix
	{
      namespace ViewModels
      {

        public partial class CRevRiserToolVM : WPFAPI.ViewModels.WindowVM, IDisposable
        {
            /// <summary>
            /// Command for the OK button; canOkClickedExecute is the matching can-execute check.
            /// </summary>
            public WPFAPI.Utils.RelayCommand okButtonClickedCmd { get; set; }

            /// <summary>
            /// Bottom-level choices, built by getLevelLcv; each item is a SimpleItemVM whose Model
            /// is a Revit Level, and the elevation getters and lookups below cast on that
            /// assumption.
            /// </summary>
            public ListCollectionView bottomLevels { get; set; }

            public ListCollectionView topLevels { get; set; }

            /// <summary>
            /// Bottom offset in mm; relative to the bottom level, or on the Elevation scale when
            /// useAbsoluteHeight is true.
            /// </summary>
            [WPFAPI.ViewModels.Utils.RestorableProperty]
            public virtual WPFAPI.ViewModels.InputFieldVM<double> bottomOffset
            {
                get { return PropertyValue<WPFAPI.ViewModels.InputFieldVM<double>>("bottomOffset"); }
                set { SetPropertyValue<WPFAPI.ViewModels.InputFieldVM<double>>("bottomOffset", value); }
            }

            [WPFAPI.ViewModels.Utils.RestorableProperty]
            public virtual WPFAPI.ViewModels.InputFieldVM<double> topOffset
            {
                get { return PropertyValue<WPFAPI.ViewModels.InputFieldVM<double>>("topOffset"); }
                set { SetPropertyValue<WPFAPI.ViewModels.InputFieldVM<double>>("topOffset", value); }
            }

            [WPFAPI.ViewModels.Utils.RestorableProperty]
            public virtual bool splitByLevel
            {
                get { return PropertyValue<bool>("splitByLevel"); }
                set { SetPropertyValue<bool>("splitByLevel", value); }
            }

            /// <summary>
            /// Setting this converts both offsets between relative and absolute form; the value is
            /// stored first, so useAbsoluteHeightChanged already sees the new mode.
            /// </summary>
            [WPFAPI.ViewModels.Utils.RestorableProperty]
            public virtual bool useAbsoluteHeight
            {
                get { return PropertyValue<bool>("useAbsoluteHeight"); }
                set
                {
                    SetPropertyValue<bool>("useAbsoluteHeight", value);
                    useAbsoluteHeightChanged();
                }
            }

            [WPFAPI.ViewModels.Utils.RestorableProperty]
            public virtual bool capBottomEnd
            {
                get { return PropertyValue<bool>("capBottomEnd"); }
                set { SetPropertyValue<bool>("capBottomEnd", value); }
            }

            [WPFAPI.ViewModels.Utils.RestorableProperty]
            public virtual bool capTopEnd
            {
                get { return PropertyValue<bool>("capTopEnd"); }
                set { SetPropertyValue<bool>("capTopEnd", value); }
            }

            /// <summary>
            /// Enabled flags for the cap checkboxes; they are changed only when both m_allowCap and
            /// m_connectPreviouslyCreatedCurve are true.
            /// </summary>
            public virtual bool capTopEndEnabled
            {
                get { return PropertyValue<bool>("capTopEndEnabled"); }
                set { SetPropertyValue<bool>("capTopEndEnabled", value); }
            }

            public virtual bool capBottomEndEnabled
            {
                get { return PropertyValue<bool>("capBottomEndEnabled"); }
                set { SetPropertyValue<bool>("capBottomEndEnabled", value); }
            }

            /// <summary>
            /// When true, the bottom end is pinned to m_currentLevel and m_currentOffset and its
            /// inputs are locked; it is mutually exclusive with keepTopOffset.
            /// </summary>
            [WPFAPI.ViewModels.Utils.RestorableProperty]
            public virtual bool keepBottomOffset
            {
                get { return PropertyValue<bool>("keepBottomOffset"); }
                set
                {
                    SetPropertyValue<bool>("keepBottomOffset", value);
                    keepBottomOffsetChanged();
                }
            }

            [WPFAPI.ViewModels.Utils.RestorableProperty]
            public virtual bool keepTopOffset
            {
                get { return PropertyValue<bool>("keepTopOffset"); }
                set
                {
                    SetPropertyValue<bool>("keepTopOffset", value);
                    keepTopOffsetChanged();
                }
            }

            public virtual bool bottomLevelIsEnabled
            {
                get { return PropertyValue<bool>("bottomLevelIsEnabled"); }
                set { SetPropertyValue<bool>("bottomLevelIsEnabled", value); }
            }

            public virtual bool bottomOffsetIsEnabled
            {
                get { return PropertyValue<bool>("bottomOffsetIsEnabled"); }
                set { SetPropertyValue<bool>("bottomOffsetIsEnabled", value); }
            }

            public virtual bool topOffsetIsEnabled
            {
                get { return PropertyValue<bool>("topOffsetIsEnabled"); }
                set { SetPropertyValue<bool>("topOffsetIsEnabled", value); }
            }

            public virtual bool topLevelIsEnabled
            {
                get { return PropertyValue<bool>("topLevelIsEnabled"); }
                set { SetPropertyValue<bool>("topLevelIsEnabled", value); }
            }

            public virtual bool keepCurrentOffsetIsEnabled
            {
                get { return PropertyValue<bool>("keepCurrentOffsetIsEnabled"); }
                set { SetPropertyValue<bool>("keepCurrentOffsetIsEnabled", value); }
            }

            /// <summary>
            /// One id for all instances, generated by the static constructor.
            /// </summary>
            private static string m_VmId;
            private Document m_document;
            /// <summary>
            /// Level and offset in mm that a kept end is pinned to; both must be set before
            /// setCurrentBottomOffset or setCurrentTopOffset runs, because m_currentLevel is
            /// dereferenced without a null check.
            /// </summary>
            private Level m_currentLevel;
            private double m_currentOffset;
            /// <summary>
            /// Re-entrancy guard: the keep-offset handlers set the opposite keep flag, and this
            /// stops that flag's handler from running its own logic in turn.
            /// </summary>
            private bool m_selfChange;
            /// <summary>
            /// Together with m_connectPreviouslyCreatedCurve, gates every change to the cap
            /// properties and their enabled flags.
            /// </summary>
            private bool m_allowCap;
            private bool m_connectPreviouslyCreatedCurve;

            /// <summary>
            /// Remembered level ids; OnWindowLoaded reselects them, and an id missing from the list
            /// leaves the selection as it was.
            /// </summary>
            [WPFAPI.ViewModels.Utils.RestorableProperty]
            public virtual long lastUsedBottomLevelId
            {
                get { return PropertyValue<long>("lastUsedBottomLevelId"); }
                set { SetPropertyValue<long>("lastUsedBottomLevelId", value); }
            }

            [WPFAPI.ViewModels.Utils.RestorableProperty]
            public virtual long lastUsedTopLevelId
            {
                get { return PropertyValue<long>("lastUsedTopLevelId"); }
                set { SetPropertyValue<long>("lastUsedTopLevelId", value); }
            }

            /// <summary>
            /// Bottom end as a ProjectElevation-based height in mm. In absolute mode the gap
            /// between the level's Elevation and ProjectElevation is subtracted: Elevation 3000,
            /// ProjectElevation 2500, offset 3200 gives 3200 - 500 = 2700. In relative mode, offset
            /// 200 + 2500 gives the same 2700, so both modes compare alike.
            /// </summary>
            public double bottomElevation_mm
            {
                get
                {
                    if (useAbsoluteHeight == true)
                    {
                        double relativeValue = currentBottomLevelElevationAbs_mm - currentBottomLevelElevation_mm;
                        return bottomOffset.Value - relativeValue;
                    }
                    else
                    {
                        return bottomOffset.Value + currentBottomLevelElevation_mm;
                    }
                }
            }

            /// <summary>
            /// Same computation as bottomElevation_mm, using the top level and topOffset.
            /// </summary>
            public double topElevation_mm
            {
                get
                {
                    if (useAbsoluteHeight == true)
                    {
                        double relativeValue = currentTopLevelElevationAbs_mm - currentTopLevelElevation_mm;
                        return topOffset.Value - relativeValue;
                    }
                    else
                    {
                        return topOffset.Value + currentTopLevelElevation_mm;
                    }
                }
            }

            /// <summary>
            /// ProjectElevation of the selected bottom level in mm; 0 when nothing is selected,
            /// which makes the derived height equal the offset alone.
            /// </summary>
            public double currentBottomLevelElevation_mm
            {
                get
                {
                    Autodesk.Revit.DB.Level level = null;
                    WPFAPI.ViewModels.SimpleItemVM item = null;
                    double returnValue = 0;
                    if (bottomLevels.CurrentItem != null)
                    {
                        item = (WPFAPI.ViewModels.SimpleItemVM)bottomLevels.CurrentItem;
                        level = (Autodesk.Revit.DB.Level)item.Model;
                        returnValue = UnitUtils.ConvertFromInternalUnits(level.ProjectElevation, UnitTypeId.Millimeters);
                    }
                    return returnValue;
                }
            }
            public double currentTopLevelElevation_mm
            {
                get
                {
                    Autodesk.Revit.DB.Level level = null;
                    WPFAPI.ViewModels.SimpleItemVM item = null;
                    double returnValue = 0;
                    if (topLevels.CurrentItem != null)
                    {
                        item = (WPFAPI.ViewModels.SimpleItemVM)topLevels.CurrentItem;
                        level = (Autodesk.Revit.DB.Level)item.Model;
                        returnValue = UnitUtils.ConvertFromInternalUnits(level.ProjectElevation, UnitTypeId.Millimeters);
                    }
                    return returnValue;
                }
            }

            /// <summary>
            /// Uses Level.Elevation, not ProjectElevation; this is the reference that absolute
            /// offsets are measured from.
            /// </summary>
            public double currentBottomLevelElevationAbs_mm
            {
                get
                {
                    Autodesk.Revit.DB.Level level = null;
                    WPFAPI.ViewModels.SimpleItemVM item = null;
                    double returnValue = 0;
                    if (bottomLevels.CurrentItem != null)
                    {
                        item = (WPFAPI.ViewModels.SimpleItemVM)bottomLevels.CurrentItem;
                        level = (Autodesk.Revit.DB.Level)item.Model;
                        returnValue = UnitUtils.ConvertFromInternalUnits(level.Elevation, UnitTypeId.Millimeters);
                    }
                    return returnValue;
                }
            }

            public double currentTopLevelElevationAbs_mm
            {
                get
                {
                    Autodesk.Revit.DB.Level level = null;
                    WPFAPI.ViewModels.SimpleItemVM item = null;
                    double returnValue = 0;
                    if (topLevels.CurrentItem != null)
                    {
                        item = (WPFAPI.ViewModels.SimpleItemVM)topLevels.CurrentItem;
                        level = (Autodesk.Revit.DB.Level)item.Model;
                        returnValue = UnitUtils.ConvertFromInternalUnits(level.Elevation, UnitTypeId.Millimeters);
                    }
                    return returnValue;
                }
            }

            private bool m_isValid;
            /// <summary>
            /// Set by checkOffset on each validation that runs while InUse is true.
            /// </summary>
            public bool isValid { get { return m_isValid; } set { m_isValid = value; } }

            public override void OnWindowLoaded()
            {
                // Restore the remembered levels before the handlers are attached below, so these
                // selection moves do not trigger levelChanged.
                if (!Interrupted)
                {
                    setCurrentLevel(lastUsedBottomLevelId, bottomLevels);
                    setCurrentLevel(lastUsedTopLevelId, topLevels);
                }

                base.OnWindowLoaded();
                // Both fields share one validator, which ignores the value passed in and rechecks
                // the pair as a whole.
                bottomOffset.ValueValidation = checkOffset;
                topOffset.ValueValidation = checkOffset;

                bottomOffset.ValueChanged += offsetUpdated;
                topOffset.ValueChanged += offsetUpdated;
                bottomLevels.CurrentChanged += levelChanged;
                topLevels.CurrentChanged += levelChanged;

                // Validates the stored values once, because no change event has fired for them
                // yet.
                topOffset.ForceValidation();
                bottomOffset.ForceValidation();
                // Keep-bottom takes precedence; if both flags were restored as true, only the
                // bottom end is pinned here.
                if (keepBottomOffset)
                {
                    setCurrentBottomOffset();
                }
                else if (keepTopOffset)
                {
                    setCurrentTopOffset();
                }

                // In absolute mode the level selectors stay disabled, matching what
                // useAbsoluteHeightChanged does on a switch.
                if (useAbsoluteHeight == true)
                {
                    bottomLevelIsEnabled = false;
                    topLevelIsEnabled = false;
                }
            }

            /// <summary>
            /// Wraps each level in a SimpleItemVM carrying its name, numeric id and the Level as
            /// Model. The active view's GenLevel, which is null for views without a level, is
            /// preselected when it appears in the list.
            /// </summary>
            public ListCollectionView getLevelLcv(List<Autodesk.Revit.DB.Level> levels)
            {
                Autodesk.Revit.DB.Level currentLevel = m_document.ActiveView.GenLevel;
                Autodesk.Revit.DB.Level level = null;
                WPFAPI.ViewModels.SimpleItemVM item = null;

                List<WPFAPI.ViewModels.SimpleItemVM> items = new List<WPFAPI.ViewModels.SimpleItemVM>();
                WPFAPI.ViewModels.SimpleItemVM currentItem = null;
                ListCollectionView lcv = null;

                foreach (Autodesk.Revit.DB.Level l in levels)
                {
                    level = l;
                    item = new WPFAPI.ViewModels.SimpleItemVM(level.Name, level.Id.GetValue());
                    if (currentLevel != null && level.Id == currentLevel.Id)
                    {
                        currentItem = item;
                    }
                    item.Model = level;
                    items.Add(item);
                }

                lcv = new ListCollectionView(items);
                if (currentItem != null)
                {
                    lcv.MoveCurrentTo(currentItem);
                }

                return lcv;
            }

            /// <summary>
            /// In absolute mode the level is not selected; its Elevation is only added to the
            /// offset, so 200 mm above a level at Elevation 3000 becomes 3200. levelId must be in
            /// topLevels, because foundItem is dereferenced without a check. In relative mode the
            /// level is selected if found, and the offset is stored unchanged.
            /// </summary>
            public void setTopOffset(long levelId, double offset_mm)
            {
                if (useAbsoluteHeight == true)
                {
                    WPFAPI.ViewModels.SimpleItemVM foundItem = null;
                    foreach (WPFAPI.ViewModels.SimpleItemVM item in topLevels)
                    {
                        if (item.Id == levelId)
                        {
                            foundItem = item;
                            break;
                        }
                    }
                    Autodesk.Revit.DB.Level topLevel = (Autodesk.Revit.DB.Level)foundItem.Model;
                    topOffset.Value = offset_mm + UnitUtils.ConvertFromInternalUnits(topLevel.Elevation, UnitTypeId.Millimeters);
                }
                else
                {
                    setCurrentLevel(levelId, topLevels);
                    topOffset.Value = offset_mm;
                }
            }

            /// <summary>
            /// Mirrors setTopOffset for the bottom end, searching bottomLevels.
            /// </summary>
            public void setBottomOffset(long levelId, double offset_mm)
            {
                if (useAbsoluteHeight == true)
                {
                    WPFAPI.ViewModels.SimpleItemVM foundItem = null;
                    foreach (WPFAPI.ViewModels.SimpleItemVM item in bottomLevels)
                    {
                        if (item.Id == levelId)
                        {
                            foundItem = item;
                            break;
                        }
                    }
                    Autodesk.Revit.DB.Level topLevel = (Autodesk.Revit.DB.Level)foundItem.Model;
                    bottomOffset.Value = offset_mm + UnitUtils.ConvertFromInternalUnits(topLevel.Elevation, UnitTypeId.Millimeters);
                }
                else
                {
                    setCurrentLevel(levelId, bottomLevels);
                    bottomOffset.Value = offset_mm;
                }
            }

            /// <summary>
            /// Always executable while InUse is false; otherwise both offsets must currently pass
            /// validation.
            /// </summary>
            protected bool canOkClickedExecute(object dmy)
            {
                if (InUse == false)
                {
                    return true;
                }
                else if (!(topOffset.IsValueValid && bottomOffset.IsValueValid))
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Runs after keepBottomOffset is stored. It clears keepTopOffset and unlocks the top
            /// inputs; the level selector is unlocked only in relative mode. It then pins the
            /// bottom end when the flag is on, or unlocks the bottom inputs when it is off.
            /// </summary>
            protected void keepBottomOffsetChanged()
            {
                if (InUse == false)
                {
                    return;
                }

                if (m_selfChange == true)
                {
                    return;
                }

                // Raised before keepTopOffset is cleared, so keepTopOffsetChanged returns at once
                // instead of re-pinning or unlocking anything.
                m_selfChange = true;
                keepTopOffset = false;
                topOffset.IsEnabled = true;
                topOffsetIsEnabled = true;

                if (useAbsoluteHeight == false)
                {
                    topLevelIsEnabled = true;
                }

                if (m_allowCap == true && m_connectPreviouslyCreatedCurve == true)
                {
                    capTopEndEnabled = true;
                }

                if (keepBottomOffset == true)
                {
                    setCurrentBottomOffset();
                }
                else
                {
                    bottomOffset.IsEnabled = true;
                    bottomOffsetIsEnabled = true;

                    if (useAbsoluteHeight == false)
                    {
                        bottomLevelIsEnabled = true;
                    }

                    if (m_allowCap == true && m_connectPreviouslyCreatedCurve == true)
                    {
                        capBottomEndEnabled = true;
                    }
                }

                // Reset at the end so the next user change is handled normally.
                m_selfChange = false;
            }

            /// <summary>
            /// Mirror of keepBottomOffsetChanged with the roles of the two ends swapped.
            /// </summary>
            protected void keepTopOffsetChanged()
            {
                if (InUse == false)
                {
                    return;
                }

                if (m_selfChange == true)
                {
                    return;
                }

                m_selfChange = true;
                keepBottomOffset = false;
                bottomOffset.IsEnabled = true;
                bottomOffsetIsEnabled = true;

                if (useAbsoluteHeight == false)
                {
                    bottomLevelIsEnabled = true;
                }

                if (m_allowCap == true && m_connectPreviouslyCreatedCurve == true)
                {
                    capBottomEndEnabled = true;
                }

                if (keepTopOffset == true)
                {
                    setCurrentTopOffset();
                }
                else
                {
                    topOffset.IsEnabled = true;
                    topOffsetIsEnabled = true;

                    if (useAbsoluteHeight == false)
                    {
                        topLevelIsEnabled = true;
                    }

                    if (m_allowCap == true && m_connectPreviouslyCreatedCurve == true)
                    {
                        capTopEndEnabled = true;
                    }
                }

                m_selfChange = false;
            }

            /// <summary>
            /// Rewrites both offsets so the physical heights stay the same. For a level at
            /// Elevation 3000, relative 200 becomes absolute 3200 on switching on, and 3200 becomes
            /// 200 on switching back. The elevations are read once beforehand; they come from the
            /// selected levels, which this method does not change.
            /// </summary>
            protected void useAbsoluteHeightChanged()
            {
                if (InUse == false)
                {
                    return;
                }

                // Level.Elevation, not ProjectElevation, because absolute offsets are measured on
                // that scale.
                double currentBottomLevelElevation = currentBottomLevelElevationAbs_mm;
                double currentTopLevelElevation = currentTopLevelElevationAbs_mm;
                if (useAbsoluteHeight == true)
                {
                    double newBottomOffset = currentBottomLevelElevation + bottomOffset.Value;
                    bottomOffset.Value = newBottomOffset;
                    double newTopOffset = currentTopLevelElevation + topOffset.Value;
                    topOffset.Value = newTopOffset;

                    bottomLevelIsEnabled = false;
                    topLevelIsEnabled = false;
                }
                else
                {
                    bottomOffset.Value = bottomOffset.Value - currentBottomLevelElevation;
                    topOffset.Value = topOffset.Value - currentTopLevelElevation;

                    bottomLevelIsEnabled = true;
                    topLevelIsEnabled = true;
                }
            }

            /// <summary>
            /// Moves the selection to the item with a matching id; with no match, the current item
            /// stays as it is.
            /// </summary>
            protected void setCurrentLevel(long levelId, ListCollectionView lcv)
            {
                WPFAPI.ViewModels.SimpleItemVM foundItem = null;
                foreach (WPFAPI.ViewModels.SimpleItemVM item in lcv)
                {
                    if (item.Id == levelId)
                    {
                        foundItem = item;
                        break;
                    }
                }

                if (foundItem != null)
                {
                    lcv.MoveCurrentTo(foundItem);
                }
            }

            /// <summary>
            /// Returns false with a localized message when bottom is above top, or when they are
            /// less than 3 mm apart. For example, heights of 2700 and 2702 differ by 2 and fail.
            /// isValid follows the outcome; while InUse is false it returns true and leaves err and
            /// isValid untouched.
            /// </summary>
            protected bool checkOffset(double val, ref string err)
            {
                if (InUse == false)
                {
                    return true;
                }

                err = string.Empty;
                double bottomElevation = bottomElevation_mm;
                double topElevation = topElevation_mm;
                if (bottomElevation > topElevation)
                {
                    err = CRevString.localStr(73518, "Top offset should be bigger than bottom offset.");
                    isValid = false;
                    return false;
                }
                else if ((topElevation - bottomElevation) < 3)
                {
                    isValid = false;
                    err = CRevString.localStr(73520, "Segment length is too short. Minimum allowed segment length is 3mm.");
                    return false;
                }
                else
                {
                    isValid = true;
                }
                return true;
            }

            /// <summary>
            /// One field's validity depends on the other field, so any edit revalidates both.
            /// Without this, a stale error could remain on the field that was not edited.
            /// </summary>
            /// <summary>
            /// The offsets are checked against the chosen levels, so a level change revalidates both.
            /// </summary>
            protected void levelChanged(object sender, EventArgs e)
            {
                // Both a level change and an offset change need the same revalidation of the pair.
                offsetUpdated(sender, e);
            }

            /// <summary>
            /// Ignored while InUse is false, matching the other handlers.
            /// </summary>
            protected void offsetUpdated(object sender, EventArgs e)
            {
                if (InUse == false)
                {
                    return;
                }

                topOffset.ForceValidation();
                bottomOffset.ForceValidation();
            }

            /// <summary>
            /// Selects m_currentLevel as the bottom level and sets the offset to m_currentOffset,
            /// adding the level's Elevation in absolute mode (for example 200 + 3000 = 3200). It
            /// then locks the bottom inputs. When capping applies, the bottom cap is turned off and
            /// locked.
            /// </summary>
            protected void setCurrentBottomOffset()
            {
                setCurrentLevel(m_currentLevel.Id.GetValue(), bottomLevels);
                if (useAbsoluteHeight == true)
                {
                    bottomOffset.Value = m_currentOffset + (double)UnitUtils.ConvertFromInternalUnits(m_currentLevel.Elevation, UnitTypeId.Millimeters);
                }
                else
                {
                    bottomOffset.Value = m_currentOffset;
                }
                bottomOffset.IsEnabled = false;
                bottomOffsetIsEnabled = false;

                // In absolute mode the level selector is already disabled, so it is only touched
                // in relative mode.
                if (useAbsoluteHeight == false)
                {
                    bottomLevelIsEnabled = false;
                }

                if (m_allowCap == true && m_connectPreviouslyCreatedCurve == true)
                {
                    capBottomEndEnabled = false;
                    capBottomEnd = false;
                }
            }

            /// <summary>
            /// Mirror of setCurrentBottomOffset for the top end.
            /// </summary>
            protected void setCurrentTopOffset()
            {
                setCurrentLevel(m_currentLevel.Id.GetValue(), topLevels);
                if (useAbsoluteHeight == true)
                {
                    topOffset.Value = m_currentOffset + (double)UnitUtils.ConvertFromInternalUnits(m_currentLevel.Elevation, UnitTypeId.Millimeters);
                }
                else
                {
                    topOffset.Value = m_currentOffset;
                }
                topOffset.IsEnabled = false;
                topOffsetIsEnabled = false;

                if (useAbsoluteHeight == false)
                {
                    topLevelIsEnabled = false;
                }

                if (m_allowCap == true && m_connectPreviouslyCreatedCurve == true)
                {
                    capTopEndEnabled = false;
                    capTopEnd = false;
                }
            }

            /// <summary>
            /// Runs once per type load, so all instances share the same m_VmId.
            /// </summary>
            static CRevRiserToolVM()
            {
                Guid guid = Guid.NewGuid();
                m_VmId = guid.ToString();
            }

            /// <summary>
            /// Only the managed path detaches handlers; no unmanaged state is released here.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                if (disposing)
                    unsubscribeEvents();
            }

            /// <summary>
            /// Sealed, so subclasses customize cleanup through Dispose(bool) instead.
            /// </summary>
            public sealed override void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
                GC.KeepAlive(this);
                return;
            }

            /// <summary>
            /// Removes the four handlers that OnWindowLoaded attached to the offset fields and
            /// level views.
            /// </summary>
            private void unsubscribeEvents()
            {
                topOffset.ValueChanged -= ((EventHandler)(offsetUpdated));
                bottomOffset.ValueChanged -= ((EventHandler)(offsetUpdated));
                topLevels.CurrentChanged -= ((EventHandler)(levelChanged));
                bottomLevels.CurrentChanged -= ((EventHandler)(levelChanged));
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Settings shared through static fields, except the bend radius and alignment value, which
        /// belong to each instance.
        /// </summary>
        public class CRevReferenceLevelData
        {
            /// <summary>
            /// Static, so every construction overwrites it for all users; -1 until the first
            /// instance is built.
            /// </summary>
            public static long m_referenceLevelId = -1;
            public static Welvidor.RevitAPI.Common.HorizontalJustification m_horizontalJustification = Welvidor.RevitAPI.Common.HorizontalJustification.Left;
            public static Welvidor.RevitAPI.Common.VerticalJustification m_verticalJustification = Welvidor.RevitAPI.Common.VerticalJustification.Bottom;
            public double m_bendRadiusOfCableTray;
            public double m_alignmentValue;

            /// <summary>
            /// Records levelId as the shared reference level and starts this instance's bend radius
            /// and alignment at 0.0.
            /// </summary>
            public CRevReferenceLevelData(long levelId)
            {
                m_referenceLevelId = levelId;
                m_bendRadiusOfCableTray = 0.0;
                m_alignmentValue = 0.0;
            }
        }
      }
    }
}
