/*
 * Holds the editing state for a vertical crossing: the allowed up and down offset ranges, the
 * tolerance, the center offset read from the nested alignment view model, and the error and
 * display flags a view binds to. setMinMaxOffset chooses which of the alignment's top, center or
 * bottom offset editors is enabled and loads the rounded ranges. setMinimumOffset,
 * setMinimumTolerance, setTolerance and the private update handlers change the offset or
 * tolerance, then call updateCalculatedOffset. That method derives the calculated value, picks the
 * up or down side to show it on, and ends in checkOffsetError, which sets the error flags and
 * errorMsg. canClose reads offsetChanged, angleChanged, the angle and errorMsg, so each
 * recalculation also affects whether closing is allowed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Windows.Media;
using System.Reflection;
using System.Windows.Forms;
using Welvidor.BelviLix;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;

namespace Welvidor.BelviLix.ViewModels
{
    [DefaultMember("Item")]
    public partial class CRevVerticalCrossingVM : CRevCrossingBaseVM
    {
        #region membervariables

        private double m_curveHeight = default;

        private double m_curveOffset = default;

        private bool m_useOffset = default;

        private List<CRevCurveElement> m_curveList;

        private RelayCommand m_okCmd;

        private RelayCommand m_alignCmd;

        private bool m_requestAlignment = default;

        private CRevAlignment m_alignmentType;

        /// <summary>
        /// Set once setMinimumTolerance has seeded the tolerance, so later calls reseed only while
        /// an offset error is flagged.
        /// </summary>
        private bool m_toleranceInit = false;
        /// <summary>
        /// These relative fields hold values rounded to whole units. Each matching property setter
        /// also writes a displayed twin (upMaxOffset and so on) that may include the alignment's
        /// elevation, and useAbsoluteHeightLevelsUpdated rebuilds those twins from these fields.
        /// </summary>
        private double m_upMaxOffsetRelative;
        private double m_upMinOffsetRelative;
        private double m_downMaxOffsetRelative;
        private double m_downMinOffsetRelative;
        private double m_calcOffsetRelative;

        #endregion

        #region properties

        public double curveHeight
        {
            get
            {
                return m_curveHeight;
            }
            set
            {
                m_curveHeight = value;
            }
        }

        public double curveOffset
        {
            get
            {
                return m_curveOffset;
            }
            set
            {
                m_curveOffset = value;
            }
        }

        public bool useOffset
        {
            get
            {
                return m_useOffset;
            }
            set
            {
                m_useOffset = value;
            }
        }

        /// <summary>
        /// Distance of the curve offset from the center offset, rounded. Both branches give center
        /// minus curveOffset: center 100 and curveOffset 130.4 give -30.4, which rounds to -30,
        /// while curveOffset 80 gives 20. Math.Round with zero digits rounds midpoints to even, so
        /// -2.5 becomes -2.
        /// </summary>
        public double crossingOffset_mm
        {
            get
            {
                double result = 0.0;
                if (curveOffset > alignmentVm.CenterOffset.ValueRelativeToOffset)
                {
                    result = (curveOffset - alignmentVm.CenterOffset.ValueRelativeToOffset) * -1.0;
                }
                else
                {
                    result = alignmentVm.CenterOffset.ValueRelativeToOffset - curveOffset;
                }

                double result2 = Math.Round(result, 0);
                GC.KeepAlive(this);
                return result2;
            }
        }

        public List<CRevCurveElement> curveList
        {
            get
            {
                return m_curveList;
            }
            set
            {
                m_curveList = value;
            }
        }

        public double upMaxOffsetRelative
        {
            get
            {
                return m_upMaxOffsetRelative;
            }
            set
            {
                // The field keeps the rounded input, but the displayed upMaxOffset is rounded from
                // the unrounded sum. With absolute height levels allowed and switched on and
                // Elevation 1000, a value of 12.4 stores 12 here and shows round(1012.4) = 1012;
                // otherwise it shows 12. The other four relative setters below follow the same
                // pattern.
                m_upMaxOffsetRelative = Math.Round(value, 0);
                if (alignmentVm.IsAbsoluteHeightLevelsAllowed && alignmentVm.UseAbsoluteHeightLevels)
                {
                    upMaxOffset = Math.Round(value + alignmentVm.Elevation, 0);
                }
                else
                {
                    upMaxOffset = Math.Round(value, 0);
                }
                GC.KeepAlive(this);
            }
        }

        public double upMinOffsetRelative
        {
            get
            {
                return m_upMinOffsetRelative;
            }
            set
            {
                m_upMinOffsetRelative = Math.Round(value, 0);
                // Both alignment conditions must hold before the elevation is added; if either is
                // off, the displayed value equals the relative one.
                if (alignmentVm.IsAbsoluteHeightLevelsAllowed && alignmentVm.UseAbsoluteHeightLevels)
                {
                    upMinOffset = Math.Round(value + alignmentVm.Elevation, 0);
                }
                else
                {
                    upMinOffset = Math.Round(value, 0);
                }
                GC.KeepAlive(this);
            }
        }

        public double downMaxOffsetRelative
        {
            get
            {
                return m_downMaxOffsetRelative;
            }
            set
            {
                m_downMaxOffsetRelative = Math.Round(value, 0);
                if (alignmentVm.IsAbsoluteHeightLevelsAllowed && alignmentVm.UseAbsoluteHeightLevels)
                {
                    downMaxOffset = Math.Round(value + alignmentVm.Elevation, 0);
                }
                else
                {
                    downMaxOffset = Math.Round(value, 0);
                }
                GC.KeepAlive(this);
            }
        }

        public double downMinOffsetRelative
        {
            get
            {
                return m_downMinOffsetRelative;
            }
            set
            {
                m_downMinOffsetRelative = Math.Round(value, 0);
                if (alignmentVm.IsAbsoluteHeightLevelsAllowed && alignmentVm.UseAbsoluteHeightLevels)
                {
                    downMinOffset = Math.Round(value + alignmentVm.Elevation, 0);
                }
                else
                {
                    downMinOffset = Math.Round(value, 0);
                }
                GC.KeepAlive(this);
            }
        }

        public double calcOffsetRelative
        {
            get
            {
                return m_calcOffsetRelative;
            }
            set
            {
                // calcOffset is what updateCalculatedOffset turns into calcOffsetString, so the
                // shown text follows the absolute or relative height mode.
                m_calcOffsetRelative = Math.Round(value, 0);
                if (alignmentVm.IsAbsoluteHeightLevelsAllowed && alignmentVm.UseAbsoluteHeightLevels)
                {
                    calcOffset = Math.Round(value + alignmentVm.Elevation, 0);
                }
                else
                {
                    calcOffset = Math.Round(value, 0);
                }
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Each property below reads and writes the base class's named store with a string key
        /// spelled exactly like its own name, so a rename has to change the key as well.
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

        public virtual bool offsetUpUpError
        {
            get
            {
                return PropertyValue<bool>("offsetUpUpError");
            }
            set
            {
                SetPropertyValue("offsetUpUpError", value);
            }
        }

        public virtual bool offsetUpDownError
        {
            get
            {
                return PropertyValue<bool>("offsetUpDownError");
            }
            set
            {
                SetPropertyValue("offsetUpDownError", value);
            }
        }

        public virtual bool offsetDownUpError
        {
            get
            {
                return PropertyValue<bool>("offsetDownUpError");
            }
            set
            {
                SetPropertyValue("offsetDownUpError", value);
            }
        }

        public virtual bool offsetDownDownError
        {
            get
            {
                return PropertyValue<bool>("offsetDownDownError");
            }
            set
            {
                SetPropertyValue("offsetDownDownError", value);
            }
        }

        public virtual double upMaxOffset
        {
            get
            {
                return PropertyValue<double>("upMaxOffset");
            }
            set
            {
                SetPropertyValue("upMaxOffset", value);
            }
        }

        public virtual double upMinOffset
        {
            get
            {
                return PropertyValue<double>("upMinOffset");
            }
            set
            {
                SetPropertyValue("upMinOffset", value);
            }
        }

        public virtual double downMaxOffset
        {
            get
            {
                return PropertyValue<double>("downMaxOffset");
            }
            set
            {
                SetPropertyValue("downMaxOffset", value);
            }
        }

        public virtual double downMinOffset
        {
            get
            {
                return PropertyValue<double>("downMinOffset");
            }
            set
            {
                SetPropertyValue("downMinOffset", value);
            }
        }

        /// <summary>
        /// setMinMaxOffset fills this from the rounded downMin and downMinOffsetProgressBar from
        /// the rounded downMax. checkOffsetError compares downCalcOffset against these two crossed
        /// values rather than the down relative fields.
        /// </summary>
        public virtual double downMaxOffsetProgressBar
        {
            get
            {
                return PropertyValue<double>("downMaxOffsetProgressBar");
            }
            set
            {
                SetPropertyValue("downMaxOffsetProgressBar", value);
            }
        }

        public virtual double downMinOffsetProgressBar
        {
            get
            {
                return PropertyValue<double>("downMinOffsetProgressBar");
            }
            set
            {
                SetPropertyValue("downMinOffsetProgressBar", value);
            }
        }

        /// <summary>
        /// Rounded calculated value for the up side. checkOffsetError tests it against the up
        /// relative limits and, on an up-side error, replaces it with a value one unit below the
        /// lower limit.
        /// </summary>
        public virtual double upCalcOffset
        {
            get
            {
                return PropertyValue<double>("upCalcOffset");
            }
            set
            {
                SetPropertyValue("upCalcOffset", value);
            }
        }

        public virtual double downCalcOffset
        {
            get
            {
                return PropertyValue<double>("downCalcOffset");
            }
            set
            {
                SetPropertyValue("downCalcOffset", value);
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

        public virtual bool showBottomColor
        {
            get
            {
                return PropertyValue<bool>("showBottomColor");
            }
            set
            {
                SetPropertyValue("showBottomColor", value);
            }
        }

        public virtual bool showTopColor
        {
            get
            {
                return PropertyValue<bool>("showTopColor");
            }
            set
            {
                SetPropertyValue("showTopColor", value);
            }
        }

        public virtual bool showCenterColor
        {
            get
            {
                return PropertyValue<bool>("showCenterColor");
            }
            set
            {
                SetPropertyValue("showCenterColor", value);
            }
        }

        public virtual bool showToleranceColor
        {
            get
            {
                return PropertyValue<bool>("showToleranceColor");
            }
            set
            {
                SetPropertyValue("showToleranceColor", value);
            }
        }

        /// <summary>
        /// Supplies the center, top and bottom offset editors, the offset tolerance, the elevation
        /// and the absolute-height switches. Almost every method here and every relative setter
        /// dereferences it, so it must be assigned before any of them run.
        /// </summary>
        [RestorableProperty(IsNested = true)]
        public virtual CRevAlignmentVM alignmentVm
        {
            get
            {
                return PropertyValue<CRevAlignmentVM>("alignmentVm");
            }
            set
            {
                SetPropertyValue("alignmentVm", value);
            }
        }

        /// <summary>
        /// Marked restorable. OnWindowLoaded copies it into alignmentVm.OffsetTolerance, and
        /// offsetUpdated and toleranceUpdated copy it back from there.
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

        public virtual bool useOnlyTolerance
        {
            get
            {
                return PropertyValue<bool>("useOnlyTolerance");
            }
            set
            {
                SetPropertyValue("useOnlyTolerance", value);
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

        public virtual bool showDownOffset
        {
            get
            {
                return PropertyValue<bool>("showDownOffset");
            }
            set
            {
                SetPropertyValue("showDownOffset", value);
            }
        }

        public virtual bool showUpOffset
        {
            get
            {
                return PropertyValue<bool>("showUpOffset");
            }
            set
            {
                SetPropertyValue("showUpOffset", value);
            }
        }

        public virtual Brush foregroundColor
        {
            get
            {
                return PropertyValue<Brush>("foregroundColor");
            }
            set
            {
                SetPropertyValue("foregroundColor", value);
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

        public CRevAlignment alignmentType
        {
            get
            {
                return m_alignmentType;
            }
            set
            {
                m_alignmentType = value;
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// Resets useOffset and all four color flags, then enables exactly one offset editor with
        /// its matching color flag. Top alignment leaves only the bottom editor on, bottom
        /// alignment only the top editor, and any other value only the center editor. The limits go
        /// through the relative setters, so their displayed twins follow the current height mode
        /// before the calculated offset is rebuilt and checked.
        /// </summary>
        public void setMinMaxOffset(double upMin, double upMax, double downMin, double downMax, double offsetMin, double offsetMax)
        {
            useOffset = false;
            showCenterColor = false;
            showTopColor = false;
            showBottomColor = false;
            showToleranceColor = false;
            if (alignmentType == CRevAlignment.topAlignment)
            {
                alignmentVm.TopOffset.IsEnabled = false;
                alignmentVm.CenterOffset.IsEnabled = false;
                alignmentVm.BottomOffset.IsEnabled = true;
                showBottomColor = true;
            }
            else if (alignmentType == CRevAlignment.bottomAlignment)
            {
                alignmentVm.BottomOffset.IsEnabled = false;
                alignmentVm.CenterOffset.IsEnabled = false;
                alignmentVm.TopOffset.IsEnabled = true;
                showTopColor = true;
            }
            else
            {
                alignmentVm.BottomOffset.IsEnabled = false;
                alignmentVm.TopOffset.IsEnabled = false;
                alignmentVm.CenterOffset.IsEnabled = true;
                showCenterColor = true;
            }
            // The limits must be stored before updateCalculatedOffset runs, because both the up or
            // down side choice and checkOffsetError read them.
            upMinOffsetRelative = Math.Round(upMin, 0);
            upMaxOffsetRelative = Math.Round(upMax, 0);
            downMaxOffsetRelative = Math.Round(downMax, 0);
            downMinOffsetRelative = Math.Round(downMin, 0);
            // Example: downMin -40 and downMax -5 give downMaxOffsetProgressBar -40 and
            // downMinOffsetProgressBar -5.
            downMaxOffsetProgressBar = Math.Round(downMin, 0);
            downMinOffsetProgressBar = Math.Round(downMax, 0);
            updateCalculatedOffset();
        }

        public void setMinimumOffset(CRevAlignment alignment)
        {
            // Convert.ToInt32 rounds midpoints to even, but upMinOffsetRelative is already a whole
            // number, so the center offset lands exactly on the lower up limit.
            alignmentVm.CenterOffset.ValueRelativeToOffset = Convert.ToInt32(upMinOffsetRelative);
            updateCalculatedOffset();
            // Cleared after the recalculation so this programmatic move does not make canClose
            // return false; an error message from checkOffsetError still would.
            offsetChanged = false;
        }

        /// <summary>
        /// Seeds the tolerance with upMinOffsetRelative only on the first call while toleranceValue
        /// is still 0, or on any call while an offset error is flagged; otherwise it just
        /// recalculates. Example: upMin 10 and tolerance 0 set OffsetTolerance to 10 on the first
        /// call, and a second call without an error leaves it alone.
        /// </summary>
        public void setMinimumTolerance()
        {
            if ((!m_toleranceInit && toleranceValue == 0.0) || offsetError)
            {
                alignmentVm.OffsetTolerance.Value = Convert.ToInt32(upMinOffsetRelative);
                m_toleranceInit = true;
            }

            updateCalculatedOffset();
            offsetChanged = false;
        }

        /// <summary>
        /// Stores the exact millimetre value in toleranceValue but passes an int to
        /// OffsetTolerance, so 12.5 becomes 12 there (midpoint to even). When only the tolerance is
        /// used, updateCalculatedOffset still works from 12.5.
        /// </summary>
        public void setTolerance(double tolerance_mm)
        {
            toleranceValue = tolerance_mm;
            alignmentVm.OffsetTolerance.Value = Convert.ToInt32((double)tolerance_mm);
            updateCalculatedOffset();
            offsetChanged = false;
        }

        /// <summary>
        /// Runs the base handler first, then pushes the stored, possibly restored, tolerance into
        /// the alignment's editor as an int.
        /// </summary>
        public override void OnWindowLoaded()
        {
            base.OnWindowLoaded();
            alignmentVm.OffsetTolerance.Value = Convert.ToInt32(toleranceValue);
            GC.KeepAlive(this);
        }

        private void close(object dmy)
        {
        }

        /// <summary>
        /// Requires the view model to be in use, then refuses while an offset or angle change is
        /// pending, while the angle value is invalid, or while any error message is set.
        /// checkOffsetError clears errorMsg only when the offset is back in range.
        /// </summary>
        private bool canClose(object dmy)
        {
            if (InUse)
            {
                if (offsetChanged)
                {
                    return false;
                }

                if (angleChanged)
                {
                    return false;
                }

                if (!angle.IsValueValid)
                {
                    GC.KeepAlive(this);
                    return false;
                }

                if (!string.IsNullOrEmpty(errorMsg))
                {
                    GC.KeepAlive(this);
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Marks the offset as edited, which blocks canClose until a set method clears the flag or
        /// checkOffsetError meets an out-of-range value. It then pulls the tolerance from the
        /// alignment and recalculates.
        /// </summary>
        private void offsetUpdated()
        {
            offsetChanged = true;
            toleranceValue = alignmentVm.OffsetTolerance.Value;
            updateCalculatedOffset();
        }

        /// <summary>
        /// Tolerance edits are ignored unless the alignment uses only the tolerance, because
        /// otherwise updateCalculatedOffset takes the center offset and the tolerance would not
        /// change the result.
        /// </summary>
        private void toleranceUpdated()
        {
            if (!alignmentVm.UseOnlyTolerance)
            {
                GC.KeepAlive(this);
                return;
            }

            offsetChanged = true;
            toleranceValue = alignmentVm.OffsetTolerance.Value;
            updateCalculatedOffset();
        }

        /// <summary>
        /// Clears the four direction flags, then tests the up side first; the down test runs only
        /// if the up test passes, so at most one error state is reported. On either error it clears
        /// offsetChanged, sets offsetError and the localized range message, hides both offset
        /// displays, and moves the failing value one unit below its lower bound.
        /// </summary>
        private void checkOffsetError()
        {
            offsetDownUpError = false;
            offsetDownDownError = false;
            offsetUpUpError = false;
            offsetUpDownError = false;
            // Example with upMin 10 and upMax 50: a calculated 60 lies above 10 and above 50, so
            // offsetUpUpError is set and upCalcOffset becomes 9; a calculated 30 passes this test.
            if (upCalcOffset > upMinOffsetRelative && (upCalcOffset < upMinOffsetRelative || upCalcOffset > upMaxOffsetRelative))
            {
                offsetChanged = false;
                offsetError = true;
                if (upCalcOffset > upMaxOffsetRelative)
                {
                    offsetUpUpError = true;
                }
                else
                {
                    offsetUpDownError = true;
                    offsetDownUpError = true;
                }

                errorMsg = CRevString.localStr(65918, "Offset value is out of range.");
                showDownOffset = false;
                showUpOffset = false;
                upCalcOffset = upMinOffsetRelative - 1.0;
            }
            else if ((upCalcOffset < upMinOffsetRelative && downCalcOffset < downMinOffsetProgressBar) || downCalcOffset > downMaxOffsetProgressBar)
            {
                offsetChanged = false;
                offsetError = true;
                errorMsg = CRevString.localStr(65918, "Offset value is out of range.");
                if (downCalcOffset > downMaxOffsetProgressBar)
                {
                    offsetDownUpError = true;
                }
                else
                {
                    offsetUpDownError = true;
                    offsetDownDownError = true;
                }

                showDownOffset = false;
                showUpOffset = false;
                downCalcOffset = downMinOffsetProgressBar - 1.0;
            }
            else
            {
                // Within this class only this branch clears offsetError and errorMsg, so an
                // earlier error keeps canClose refusing until a recalculation lands in range.
                offsetError = false;
                errorMsg = string.Empty;
            }
        }

        /// <summary>
        /// The calculated offset is the tolerance when only the tolerance drives the crossing,
        /// otherwise the center offset; it is shown on the up or down side and then range-checked.
        /// </summary>
        private void updateCalculatedOffset()
        {
            // calcOffsetRelative rounds calc and mirrors it into calcOffset, and the string is
            // built from calcOffset, so it may include the elevation. With calc 12.6 and Elevation
            // 1000 in absolute mode, the string shows 1013.
            double calc = alignmentVm.UseOnlyTolerance ? toleranceValue : alignmentVm.CenterOffset.ValueRelativeToOffset;
            calcOffsetRelative = calc;
            calcOffsetString = calcOffset.ToString();
            upCalcOffset = Math.Round(calc, 0);
            downCalcOffset = Math.Round(calc, 0);
            // The side is chosen against the lower up limit: with upMin 10, a calc of 10 shows on
            // the up side and 9.4 on the down side. Exactly one flag is true until
            // checkOffsetError hides both on an error.
            showUpOffset = calc >= upMinOffsetRelative;
            showDownOffset = !showUpOffset;
            // Runs last because it may overwrite upCalcOffset, downCalcOffset and both show flags
            // set just above.
            checkOffsetError();
        }

        /// <summary>
        /// Reports half the curve height as vertical space and zero width, and returns true.
        /// Convert.ToInt32 rounds midpoints to even, so curveHeight 25 gives 12 and 27 gives 14.
        /// </summary>
        private bool callActiveCurveHeightSpace(ref int hSpace_mm, ref int wSpace_mm)
        {
            hSpace_mm = Convert.ToInt32(curveHeight / 2.0);
            wSpace_mm = 0;
            GC.KeepAlive(this);
            return true;
        }

        /// <summary>
        /// Reassigns each relative value to itself so the setters recompute the displayed twins for
        /// the current absolute or relative mode. The stored values are already whole numbers, so
        /// rounding again leaves them unchanged.
        /// </summary>
        private void useAbsoluteHeightLevelsUpdated()
        {
            upMaxOffsetRelative = m_upMaxOffsetRelative;
            upMinOffsetRelative = m_upMinOffsetRelative;
            downMaxOffsetRelative = m_downMaxOffsetRelative;
            downMinOffsetRelative = m_downMinOffsetRelative;
            calcOffsetRelative = m_calcOffsetRelative;
        }

        #endregion
    }
}
